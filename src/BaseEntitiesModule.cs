/*
 * Registers the Entities application module. During initialization it adds a scoped quantity
 * service and supplies the configurator, publication, entity-templating and dynamic-report
 * features with the base entity types, attached properties and metadata builders. During pipeline
 * configuration it assigns an icon CSS class to each of six types. The icon step resolves a
 * container from the built application services with GetRequiredService, so it fails unless that
 * container has been registered.
 */
using System.Diagnostics.CodeAnalysis;
using FendaVia.Em2s;
using FendaVia.Em2s.Runtime;
using FendaVia.Em2s.TimeSeries;
using Lordetro.Em2s.Application.BuildingBlocks.Modularity;
using Lordetro.Em2s.Application.Configurator;
using Lordetro.Em2s.Application.Entities.Configuration;
using Lordetro.Em2s.Application.Entities.Quantities;
using Lordetro.Em2s.Application.Entities.Templating;
using Lordetro.Em2s.Application.Publication;
using Lordetro.Em2s.Application.Reporting.Dynamic;
using Lordetro.Em2s.Configuration.Services;
using Microsoft.Extensions.DependencyInjection;


namespace Lordetro.Em2s.Application.Entities
{
	[ApplicationModule("Entities")]
	[ExcludeFromCodeCoverage]
	
	public class BaseEntitiesModule : ModuleBase
	{
		[ExcludeFromCodeCoverage]
		protected override void OnInitialize(RuntimeInitializationContext context)
		{
			base.OnInitialize(context);

			context.Services.AddScoped<IStandardQuantityService, StandardQuantityService>();

			context.Features.Configurator(options =>
			{
				options.RegisterObject<TimeSeriesFolder>();
				
				options.RegisterObject<Equipment>();
				options.RegisterObject<OrganizationalEntity>();
				options.RegisterObject<Site>();

				options.RegisterObject<CustomQuantity>();

				options.RegisterObject<TaskBase>();

				options.RegisterObject<AttachedScalarTimeSeriesMapping>();
				
				// Scalar time series get their own tag property, while EntityTagsAttachedProperty
				// is attached to organizational entities, sites and anything implementing
				// IEquipment.
				options.RegisterAttachedProperty<ScalarTimeSeries, ScalarTimeSeriesTags>();
				options.RegisterAttachedProperty<OrganizationalEntity, EntityTagsAttachedProperty>();
				options.RegisterAttachedProperty<Site, EntityTagsAttachedProperty>();
				options.RegisterAttachedProperty<IEquipment, EntityTagsAttachedProperty>();

				options.RegisterAutoConfigurator<QuantitiesAutoConfigurator>();
				
				options.RegisterConfiguratorTreeBuilder<BaseEntitiesConfigurationTreeServiceBuilder>();
				options.RegisterConfiguratorMassEditTableMetadataBuilder< BaseEntitiesMassEditFormMetadataBuilder>();
				options.RegisterConfiguratorFormMetadataBuilder< BaseEntitiesFormMetadataBuilder>();
			});

			context.Features.Publication(options =>
			{
				options.AddPublicationServiceConfigurator<BaseEntitiesPublicationWebServiceConfigurator>();
			});

			context.Features.Entities(options =>
			{
				options.ConfigureTemplating<IEntityBase>(builder =>
				{
					// These names become templating placeholders. The Id is converted to a string,
					// while the other three values are passed through as read.
					builder.WithProperty("Id", entity => entity.Id!.ToString()!);
					builder.WithProperty("Name", entity => entity.Name);
					builder.WithProperty("Description", entity => entity.Description);
					builder.WithProperty("Mnemonic", entity => entity.Mnemonic);
				});
				options.ConfigureTemplating<ILocalizableEntity>(builder =>
				{
					// Location is optional, so for an entity without one both coordinates resolve
					// to null rather than being dereferenced.
					builder.WithProperty("Longitude", entity => entity.Location?.Longitude);
					builder.WithProperty("Latitude", entity => entity.Location?.Latitude);
				});
			}); 

			context.Features.DynamicReport(options =>
			{
				// Dynamic reports can filter on these three types. Equipment is filtered through
				// the IEquipment interface, not the abstract Equipment class.
				options.AddEntityTypeFilter<OrganizationalEntity>();
				options.AddEntityTypeFilter<Site>();
				options.AddEntityTypeFilter<IEquipment>();
			});
		}

		protected override void OnConfigurePipeline(ApplicationPipelineConfigurationContext context)
		{
			// Icons are registered at this stage because RegisterIconCssClass reads the icon
			// container from the application builder's service provider.
			base.OnConfigurePipeline(context);
			context.ApplicationBuilder.RegisterIconCssClass<Equipment>("fas fa-cog");
			context.ApplicationBuilder.RegisterIconCssClass<OrganizationalEntity>("fas fa-sitemap");
			context.ApplicationBuilder.RegisterIconCssClass<Site>("fas fa-university");
			context.ApplicationBuilder.RegisterIconCssClass<Dimension>("far fa-cube");
			context.ApplicationBuilder.RegisterIconCssClass<FendaVia.Em2s.Quantity>("far fa-thermometer-empty");
			context.ApplicationBuilder.RegisterIconCssClass<TimeSeriesFolder>("fa-regular fa-folder");
		}
	}
}
