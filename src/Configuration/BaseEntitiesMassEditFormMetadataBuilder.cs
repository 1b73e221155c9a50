/*
 * Configures the mass edit table. It sets how composite values are split into columns, which
 * columns the OrganizationalEntity view has, and which parent types can be used as filters.
 * Location gets latitude and longitude columns, and Location3D adds altitude. The time series
 * source settings and their default value get read-only columns. Configure only registers these
 * settings on the given context, in the order written.
 */
using FendaVia.Em2s;
using FendaVia.Em2s.TimeSeries;

using Lordetro.Em2s.Configuration.Services;

using System.Diagnostics.CodeAnalysis;
namespace Lordetro.Em2s.Application.Entities.Configuration
{
    /// <summary>
    /// Provides default configuration for base entities mass edit form.
    /// </summary>
    [ExcludeFromCodeCoverage]
    public class BaseEntitiesMassEditFormMetadataBuilder : IMassEditTableMetadataBuilder
    {
        /// <summary>
        /// Configures the service with the configuration.
        /// </summary>
        /// <param name="service">Service to configure.</param>
        public void Configure(IMassEditionBuilderContext service)
        {
            service.IsNotNull();

            service.AddObjectColumnConverter<Location>()
                .Add(c => c.Latitude, true)
                .Add(c => c.Longitude, true);

            service.AddObjectColumnConverter<Location3D>()
               .Add(c => c.Latitude, true)
               .Add(c => c.Longitude, true)
               .Add(c => c.Altitude, true);

            service.AddEntityView<OrganizationalEntity>()
                .Add(c => c.Id, false, true)
                .Add(c => c.Name, true, false)
                .Add(c => c.Description)
                .Add(c => c.Mnemonic)
                .Add(c => c.ExternalId)
                .Add(c => c.Parent);

            service.AddObjectColumnConverter<RecurringPeriodConfiguration>();

            service.AddObjectColumnConverter<ScalarTimeSeriesTags>()
                .Add(c => c.Tags, targetType: true);

            service.AddObjectColumnConverter<TimeSeriesSource<double>>()
              .Add(c => c.SourceDefaultValue, editable: false)
              .Add(c => c.SamplingInterval, editable: false)
             ;

            // The default value column takes its title from the TimeSeriesSourceDefaultValue entry
            // of EntitiesResource, looked up by name instead of through a property expression.
            service.AddObjectColumnConverter<TimeSeriesSourceDefaultValue<double>>()
               .Add(c => c.Value, editable: false
                   , title: LocalizableString.FromResource(typeof(EntitiesResource), "TimeSeriesSourceDefaultValue"))
             ;

            // Offers as parent filters the same four container types that the configuration tree
            // hierarchy allows as parents.
            service.AddParentTypeFilter<OrganizationalEntity>();
            service.AddParentTypeFilter<Site>();
            service.AddParentTypeFilter<TimeSeriesFolder>();
            service.AddParentTypeFilter<Equipment>();
        }
    }
}
