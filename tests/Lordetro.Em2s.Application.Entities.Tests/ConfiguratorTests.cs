/*
 * Starts a host through Hosts.Start and checks what its registered builders produce: the
 * configuration tree and hierarchy rules, the forms, the bulk-edit table and the publication web
 * service. Each test starts its own host, so no state is shared between tests. Assert.Equal on
 * sequences also compares order, so registration order is part of what these tests check.
 */
using FendaVia.Em2s;
using FendaVia.Em2s.TimeSeries;
using Lordetro.Em2s.Application.BuildingBlocks.Core;
using Lordetro.Em2s.Application.Configurator;
using Lordetro.Em2s.Configuration.Services.ConfigurationTree;

namespace Lordetro.Em2s.Application.Entities.Tests;

/// <summary>
/// Empty task types registered only in the tree test, which expects a task node named after each.
/// </summary>
public class ZetaTask : TaskBase
{
}

public class AlphaTask : TaskBase
{
}

public class ConfiguratorTests
{
    [Fact]
    public void TreeHasTheEntitiesNodeSystemFoldersTaskFoldersAndHierarchyRules()
    {
        // ZetaTask is registered before AlphaTask, so expecting AlphaTask first below checks that
        // the task nodes are not kept in registration order.
        var host = Hosts.Start(h => h.Context.Features.Configurator(options =>
        {
            options.RegisterObject<ZetaTask>();
            options.RegisterObject<AlphaTask>();
        }));

        var tree = host.BuildConfigurationTree();

        var entities = tree.Entries.Single(e => e.Node.Name == "Entities");
        var entitiesNode = (EntityContainerNode)entities.Node;
        // Position 3 matters because ChildrenOf(null) orders root entries by position. The host
        // adds its System node with no position, so that node is sorted as int.MaxValue, after
        // this one.
        Assert.Equal((null, 3), (entities.ParentId, entities.Position));
        Assert.Equal("Entities", entitiesNode.DisplayName.Value);
        Assert.Equal([typeof(OrganizationalEntity)], entitiesNode.EntityTypes);
        Assert.Equal("em2s.duplicate-entity-tree", entitiesNode.ChildrenCommandIdentifier);

        var system = tree.SearchNode<NodeContainerNode>(n => n.Name == "System").Single();
        // ChildrenOf returns System's own children first, then the entries added with System's Id
        // as parent. The host builds System with no children, so these folders are the entries
        // added under it, in the order they were added.
        var folders = tree.ChildrenOf(system).ToList();
        Assert.Equal(["StandardQuantities", "CustomQuantities", "Tasks"], folders.Select(n => n.Name));
        var standard = (EntityContainerNode)folders[0];
        Assert.Equal(("Standard quantities", false, false), (standard.DisplayName.Value, standard.AllowEntityCreation, standard.AllowEntityDeletion));
        Assert.Equal([typeof(CustomQuantity)], ((EntityContainerNode)folders[1]).EntityTypes);
        Assert.Equal(CoreEntitiesConfigurationTreeNodes.TasksId, folders[2].Id);
        // These are the Tasks node's own Children, not entries added under its Id.
        Assert.Equal(["AlphaTask", "ZetaTask"], folders[2].Children.Select(n => n.Name));
        Assert.Equal([typeof(AlphaTask)], ((EntityContainerNode)folders[2].Children[0]).EntityTypes);

        // HierarchyForType keeps one builder per type, so each list holds every child added for
        // that type, in call order.
        Assert.Equal([typeof(TimeSeriesFolder), typeof(TimeSeriesBase)], tree.Hierarchy[typeof(TimeSeriesFolder)].Children);
        Assert.Equal([typeof(Site), typeof(OrganizationalEntity), typeof(TimeSeriesFolder), typeof(TimeSeriesBase)],
            tree.Hierarchy[typeof(OrganizationalEntity)].Children);
        Assert.Equal([typeof(Equipment), typeof(TimeSeriesFolder), typeof(TimeSeriesBase)], tree.Hierarchy[typeof(Site)].Children);
        Assert.Equal([typeof(TimeSeriesFolder), typeof(TimeSeriesBase)], tree.Hierarchy[typeof(Equipment)].Children);
    }

    [Fact]
    public void FormsShowStandardQuantityFieldsAndTheAdvancedContextFlag()
    {
        var forms = Hosts.Start().BuildForms().Forms;

        // ForType replaces any earlier form for the same type, so these are the fields of the last
        // form registered for it. Advanced is true only for a field shown between
        // BeginAdvancedSection and EndAdvancedSection.
        var platformEntity = Assert.Single(forms[typeof(PlatformEntityBase)].Fields);
        Assert.Equal(("IsNotRelevantAsContext", false, true), (platformEntity.Name, platformEntity.ReadOnly, platformEntity.Advanced));
        Assert.Empty(forms[typeof(Site)].Fields);
        var quantityFields = forms[typeof(StandardQuantity)].Fields;
        // ShowReadOnly and Show set the ReadOnly flag, and each filtered list keeps the order of
        // the calls.
        Assert.Equal(["Name", "Description", "Mnemonic", "Parent", "Type", "Unit"], quantityFields.Where(f => f.ReadOnly).Select(f => f.Name));
        Assert.Equal(["Symbol", "ValueNames", "DisplayConfiguration"], quantityFields.Where(f => !f.ReadOnly).Select(f => f.Name));
    }

    [Fact]
    public void BulkEditHasTheOrganizationalEntityViewConvertersAndParentTypeFilters()
    {
        var massEdit = Hosts.Start().BuildMassEdit();

        var view = massEdit.EntityViews[typeof(OrganizationalEntity)];
        // Columns keep call order, and AddEntityView replaces any earlier view for the same type.
        Assert.Equal(["Id", "Name", "Description", "Mnemonic", "ExternalId", "Parent"], view.Select(c => c.Name));
        Assert.Equal((false, true), (view[0].IsRequired, view[0].IsReadOnly));
        Assert.Equal((true, false), (view[1].IsRequired, view[1].IsReadOnly));
        // TargetType and Title are optional arguments of ObjectColumnConverterBuilder.Add, which
        // stay false and null unless passed.
        Assert.True(massEdit.ColumnConverters[typeof(ScalarTimeSeriesTags)].Single().TargetType);
        Assert.Equal("Default value node", massEdit.ColumnConverters[typeof(TimeSeriesSourceDefaultValue<double>)].Single().Title!.Value);
        // ParentTypeFilters is a plain list in call order that keeps duplicates, so this also
        // checks that no type is registered twice.
        Assert.Equal([typeof(OrganizationalEntity), typeof(Site), typeof(TimeSeriesFolder), typeof(Equipment)], massEdit.ParentTypeFilters);
    }

    [Fact]
    public void PublicationListsAndLooksUpOrganizationalEntitiesAndSites()
    {
        var host = Hosts.Start();
        var organization = new OrganizationalEntity { Id = Guid.NewGuid(), Name = "Plant", ExternalId = "P-1" };
        var site = new Site { Id = Guid.NewGuid(), Name = "North", Location = new Location { Latitude = 48.5, Longitude = 7.25 } };
        // The entities go straight into the configuration version, which the host registers as
        // IEntityStore, so they are in the store when Publish runs without being saved first.
        host.ConfigurationVersion.AddEntity(organization);
        host.ConfigurationVersion.AddEntity(site);

        var webService = host.Publish();

        var listed = Assert.Single(webService.List("OrganizationalEntity"));
        Assert.Equal(("Plant", "P-1", (object?)organization.Id), (listed["Name"], listed["ExternalId"], listed["Id"]));
        var found = webService.Find("Site", site.Id!.Value)!;
        Assert.Equal("North", found["Name"]);
        Assert.Equal(48.5, ((IDictionary<string, object?>)found["Location"]!)["Latitude"]);
        // A Guid that was never added must give null.
        Assert.Null(webService.Find("Site", Guid.NewGuid()));

        var siteType = webService.Resources["Site"].ReturnType!;
        Assert.Equal("External Id", siteType.Properties.Single(p => p.Name == "ExternalId").Description!.Value);
        Assert.Equal("Location", siteType.Properties.Single(p => p.Name == "Location").Description!.Value);
        Assert.Equal(["Latitude", "Longitude"], siteType.Properties.Single(p => p.Name == "Location").Nested!.Properties.Select(p => p.Name));
    }
}
