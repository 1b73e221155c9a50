/*
 * Builds the entities part of the configuration tree and records which entity types may sit under
 * which. Configure adds an Entities container for OrganizationalEntity plus every registered
 * hierarchy root type. It then looks up the node named System and hangs three folders under it:
 * standard quantities, custom quantities, and a Tasks folder built from TaskBase metadata. The
 * System node must already be in the service when Configure runs. The constructor only stores the
 * metadata and root registrations for the helper methods.
 */
using System.Diagnostics.CodeAnalysis;
using Lordetro.Em2s.Application.BuildingBlocks.Core;
using Lordetro.Em2s.Configuration.Services;
using Lordetro.Em2s.Configuration.Services.ConfigurationTree;
using Lordetro.Em2s.Configuration.Services.ConfigurationTree.Abstraction;
using FendaVia.Em2s;
using FendaVia.Em2s.Metadata;
using FendaVia.Em2s.TimeSeries;
using Lordetro.Em2s.Application.Hierarchy;

namespace Lordetro.Em2s.Application.Entities.Configuration
{
    /// <summary>
    /// Provides base entities configuration tree builder.
    /// </summary>
    [ExcludeFromCodeCoverage]
    internal class BaseEntitiesConfigurationTreeServiceBuilder : IConfigurationTreeServiceBuilder
    {
        private readonly IEnumerable<HierarchyRootEntityRegistration> rootRegistrations;
        private readonly IModelMetadata metadata;

        /// <summary>
        /// Instantiate the configuration tree builder with its dependencies.
        /// </summary>
        /// <param name="metadata">Metadata necessary to acquire model information.</param>
        /// <param name="rootRegistrations">Provides registrations related to hierarchy entities.</param>
        public BaseEntitiesConfigurationTreeServiceBuilder(
            IModelMetadata metadata,
            IEnumerable<HierarchyRootEntityRegistration> rootRegistrations)
        {
            this.metadata = metadata;
            this.rootRegistrations = rootRegistrations;
        }

        /// <summary>
        /// Configures the service with the entities configuration tree.
        /// </summary>
        /// <param name="service">Service to configure.</param>
        public void Configure(IConfigurationTreeService service)
        {
            service.IsNotNull();

            var device = EntityContainerNode.Create<OrganizationalEntity>();

            // Adds each hierarchy root registration's EntityType to the container; it runs on the
            // builder before Build below turns it into the node.
            AddRegisteredRootNodeEntities(device);


            var entitiesNode = device
                .WithChildrenCommandIdentifier("em2s.duplicate-entity-tree")
                .WithDisplayName(LocalizableString.FromResource(() => EntitiesResource.Entities))
                .WithName("Entities").Build();

            // Passes no parent id, unlike the System folders below, which are placed under
            // systemNode.Id.
            service.AddNode(entitiesNode, null, 3);

            // Single throws unless exactly one node is named System, so a missing or duplicated
            // System node makes Configure fail after the Entities node has already been added.
            var systemNode = service.SearchNode<NodeContainerNode>(node => node.Name == "System").Single();

            {
                // standard quantities folder
                var stdQuantitiesNode = EntityContainerNode
                    .Create<StandardQuantity>()
                    .WithDisplayName(LocalizableString.FromResource(() => EntitiesResource.LabelStandardQuantities))
                    .WithName("StandardQuantities")
                    .AllowEntityCreation(false)
                    .AllowEntityDeletion(false)
                    .Build();

                // Entity creation and deletion are turned off here; the custom quantities folder
                // below keeps the builder defaults.
                service.AddNode(stdQuantitiesNode, systemNode.Id);
            }


            {
                // custom quantities folder
                var customQuantitiesNode = EntityContainerNode
                    .Create<CustomQuantity>()
                    .WithDisplayName(LocalizableString.FromResource(() => EntitiesResource.LabelCustomQuantities))
                    .WithName("CustomQuantities")
                    .Build();

                service.AddNode(customQuantitiesNode, systemNode.Id);
            }

            {
                // tasks folder
                var tasksNode = CreateTasksNode();

                service.AddNode(tasksNode, systemNode.Id);
            }


            {
                // hierarchy definition
                service.HierarchyForType<TimeSeriesFolder>()
                    .AddChildInHierarchy<TimeSeriesFolder>()
                    .AddChildInHierarchy<TimeSeriesBase>();

                // Each parent type lists the child types allowed under it. OrganizationalEntity
                // and TimeSeriesFolder list themselves, so both can nest to any depth. Among these
                // rules a Site appears only under an OrganizationalEntity and holds Equipment,
                // while Equipment holds only folders and time series.
                service.HierarchyForType<OrganizationalEntity>()
                    .AddChildInHierarchy<Site>()
                    .AddChildInHierarchy<OrganizationalEntity>()
                    .AddChildInHierarchy<TimeSeriesFolder>()
                    .AddChildInHierarchy<TimeSeriesBase>();

                service.HierarchyForType<Site>()
                    .AddChildInHierarchy<Equipment>()
                    .AddChildInHierarchy<TimeSeriesFolder>()
                    .AddChildInHierarchy<TimeSeriesBase>();


                service.HierarchyForType<Equipment>()
                    .AddChildInHierarchy<TimeSeriesFolder>()
                    .AddChildInHierarchy<TimeSeriesBase>();
            }
        }

        private void AddRegisteredRootNodeEntities(EntityContainerNodeBuilder nodeBuilder)
        {
            var rootEntityTypes = rootRegistrations.Select(r => r.EntityType);
            nodeBuilder.WithEntityTypes(rootEntityTypes);
        }

        private NodeContainerNode CreateTasksNode()
        {
            var taskMetadata = this.metadata.GetTypeMetadata(typeof(TaskBase));

            // Uses the fixed TasksId and adds one entity container per TaskBase derived type known
            // to the metadata. Derived entries that are not TypeMetadata are dropped by OfType.
            // The children are sorted by display text, so task types shown as Report and Alarm
            // come out as Alarm then Report.
            return NodeContainerNode
                .Create()
                .WithId(CoreEntitiesConfigurationTreeNodes.TasksId)
                .WithDisplayName(LocalizableString.FromResource(() => EntitiesResource.Tasks))
                .WithName("Tasks")
                .WithChildren(taskMetadata
                    .DerivedTypes.OfType<TypeMetadata>()
                    .Select((type) =>
                    {
                        return new EntityContainerNodeBuilder(null)
                            .WithEntityType(type.ClrType)
                            .WithName(type.Name)
                            .WithDisplayName(type.DisplayName)
                            .Build();
                    }).OrderBy(n => n.DisplayName.Value))
                .Build();
        }
    }
}
