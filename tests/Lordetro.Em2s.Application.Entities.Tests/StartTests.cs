/*
 * Checks what starting BaseEntitiesModule registers: the configurator's object types, attached
 * properties per owner type, the auto-configurator and builders, publication and report options,
 * the count of templating properties, and icon classes. Sequence asserts compare in order, so
 * registration order is part of what is checked.
 */
using FendaVia.Em2s;
using FendaVia.Em2s.TimeSeries;
using Lordetro.Em2s.Application.Entities.Configuration;
using Lordetro.Em2s.Application.Entities.Templating;
using Lordetro.Em2s.Application.Publication;
using Lordetro.Em2s.Application.Reporting.Dynamic;
using Lordetro.Em2s.Configuration.Services;
using Microsoft.Extensions.DependencyInjection;

namespace Lordetro.Em2s.Application.Entities.Tests;

public class StartTests
{
    [Fact]
    public void StartRegistersTypesPropertiesBuildersFiltersAndIcons()
    {
        var host = Hosts.Start();
        var configurator = host.Configurator;

        Assert.Equal(
            [typeof(TimeSeriesFolder), typeof(Equipment), typeof(OrganizationalEntity), typeof(Site), typeof(CustomQuantity), typeof(TaskBase), typeof(AttachedScalarTimeSeriesMapping)],
            configurator.Objects);
        // Each pair is an owner type and an attached property type. Entity tags attach to the
        // IEquipment interface, not to the Equipment class.
        Assert.Equal(
            [(typeof(ScalarTimeSeries), typeof(ScalarTimeSeriesTags)), (typeof(OrganizationalEntity), typeof(EntityTagsAttachedProperty)),
             (typeof(Site), typeof(EntityTagsAttachedProperty)), (typeof(IEquipment), typeof(EntityTagsAttachedProperty))],
            configurator.AttachedProperties);
        // Checked by type name, and Single also requires exactly one registration.
        Assert.Equal("QuantitiesAutoConfigurator", Assert.Single(configurator.AutoConfigurators).Name);
        Assert.Equal("BaseEntitiesConfigurationTreeServiceBuilder", Assert.Single(configurator.TreeBuilders).Name);
        Assert.Equal(typeof(BaseEntitiesMassEditFormMetadataBuilder), Assert.Single(configurator.MassEditTableMetadataBuilders));
        Assert.Equal("BaseEntitiesFormMetadataBuilder", Assert.Single(configurator.FormMetadataBuilders).Name);
        Assert.Equal("BaseEntitiesPublicationWebServiceConfigurator",
            Assert.Single(host.Context.Features.Get<PublicationOptions>().Configurators).Name);
        // Only the number of templating properties is checked here.
        Assert.Equal(6, host.Context.Features.Get<EntitiesOptions>().TemplatingProperties.Count);
        Assert.Equal([typeof(OrganizationalEntity), typeof(Site), typeof(IEquipment)],
            host.Context.Features.Get<DynamicReportOptions>().EntityTypeFilters);

        // Cast to the concrete container to read its dictionary. The indexer throws for a missing
        // type, so each line below also checks that the type is present.
        var icons = ((EntitiesIconCssClassContainer)host.Services.GetRequiredService<IEntitiesIconCssClassContainer>()).IconCssClasses;
        Assert.Equal(EntitiesIcons.EquipmentIcon, icons[typeof(Equipment)]);
        Assert.Equal(EntitiesIcons.OrganizationalEntityIcon, icons[typeof(OrganizationalEntity)]);
        Assert.Equal(EntitiesIcons.SiteIcon, icons[typeof(Site)]);
        Assert.Equal(EntitiesIcons.DimensionIcon, icons[typeof(Dimension)]);
        Assert.Equal(EntitiesIcons.QuantityIcon, icons[typeof(FendaVia.Em2s.Quantity)]);
        Assert.Equal(EntitiesIcons.TimeSeriesFolderIcon, icons[typeof(TimeSeriesFolder)]);
    }
}
