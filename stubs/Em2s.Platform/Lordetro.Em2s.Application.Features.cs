// Stands in for the platform that loads the Entities module; the real platform can't be had here.
// The platform's feature options that modules register into: configurator, templating, dynamic
// reports, modularity, hierarchy and core tree nodes, one namespace each.
using FendaVia.Em2s.Configuration;
using FendaVia.Em2s.Runtime;

namespace Lordetro.Em2s.Application.Configurator
{
    /// <summary>What a module registers with the configurator.</summary>
    public sealed class ConfiguratorOptions
    {
        public List<Type> Objects { get; } = [];
        public List<(Type Target, Type Property)> AttachedProperties { get; } = [];
        public List<Type> AutoConfigurators { get; } = [];
        public List<Type> TreeBuilders { get; } = [];
        public List<Type> MassEditTableMetadataBuilders { get; } = [];
        public List<Type> FormMetadataBuilders { get; } = [];

        public void RegisterObject<T>() => Objects.Add(typeof(T));

        public void RegisterAttachedProperty<TTarget, TProperty>() => AttachedProperties.Add((typeof(TTarget), typeof(TProperty)));

        public void RegisterAutoConfigurator<T>() where T : IConfigurationVersionAutoConfigurator => AutoConfigurators.Add(typeof(T));

        public void RegisterConfiguratorTreeBuilder<T>() => TreeBuilders.Add(typeof(T));

        public void RegisterConfiguratorMassEditTableMetadataBuilder<T>() => MassEditTableMetadataBuilders.Add(typeof(T));

        public void RegisterConfiguratorFormMetadataBuilder<T>() => FormMetadataBuilders.Add(typeof(T));
    }

    public static class ConfiguratorFeatureExtensions
    {
        public static void Configurator(this RuntimeFeatures features, Action<ConfiguratorOptions> configure) =>
            configure(features.Get<ConfiguratorOptions>());
    }
}

namespace Lordetro.Em2s.Application.Entities.Templating
{
    /// <summary>A named value that templates can read from an entity of type <see cref="EntityType"/>.</summary>
    public sealed record TemplatingProperty(Type EntityType, string Name, Func<object, object?> Value);

    /// <summary>The templating properties that modules registered.</summary>
    public sealed class EntitiesOptions
    {
        public List<TemplatingProperty> TemplatingProperties { get; } = [];

        public void ConfigureTemplating<T>(Action<TemplatingBuilder<T>> configure) => configure(new TemplatingBuilder<T>(TemplatingProperties));
    }

    public sealed class TemplatingBuilder<T>
    {
        private readonly List<TemplatingProperty> properties;

        internal TemplatingBuilder(List<TemplatingProperty> properties) => this.properties = properties;

        public TemplatingBuilder<T> WithProperty(string name, Func<T, object?> value)
        {
            properties.Add(new TemplatingProperty(typeof(T), name, entity => value((T)entity)));
            return this;
        }
    }

    public static class EntitiesFeatureExtensions
    {
        public static void Entities(this RuntimeFeatures features, Action<EntitiesOptions> configure) =>
            configure(features.Get<EntitiesOptions>());
    }
}

namespace Lordetro.Em2s.Application.Reporting.Dynamic
{
    /// <summary>The entity types that dynamic reports can filter on.</summary>
    public sealed class DynamicReportOptions
    {
        public List<Type> EntityTypeFilters { get; } = [];

        public void AddEntityTypeFilter<T>() => EntityTypeFilters.Add(typeof(T));
    }

    public static class DynamicReportFeatureExtensions
    {
        public static void DynamicReport(this RuntimeFeatures features, Action<DynamicReportOptions> configure) =>
            configure(features.Get<DynamicReportOptions>());
    }
}

namespace Lordetro.Em2s.Application.BuildingBlocks.Modularity
{
    /// <summary>Names an application module.</summary>
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ApplicationModuleAttribute : Attribute
    {
        public ApplicationModuleAttribute(string name) => Name = name;

        public string Name { get; }
    }

    /// <summary>Base of application modules: initialised, then given the pipeline.</summary>
    public abstract class ModuleBase
    {
        protected virtual void OnInitialize(RuntimeInitializationContext context)
        {
        }

        protected virtual void OnConfigurePipeline(ApplicationPipelineConfigurationContext context)
        {
        }

        internal void Initialize(RuntimeInitializationContext context) => OnInitialize(context);

        internal void ConfigurePipeline(ApplicationPipelineConfigurationContext context) => OnConfigurePipeline(context);
    }
}

namespace Lordetro.Em2s.Application.Hierarchy
{
    /// <summary>An entity type that can be the root of the hierarchy.</summary>
    public sealed class HierarchyRootEntityRegistration
    {
        public HierarchyRootEntityRegistration(Type entityType) => EntityType = entityType;

        public Type EntityType { get; }
    }
}

namespace Lordetro.Em2s.Application.BuildingBlocks.Core
{
    /// <summary>Ids of the platform's own tree nodes.</summary>
    public static class CoreEntitiesConfigurationTreeNodes
    {
        public static readonly Guid TasksId = new("5b0f6a0e-0c51-4d7e-9a43-7a3d2f4c1b10");
    }
}
