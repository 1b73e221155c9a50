// Stands in for the platform that loads the Entities module; the real platform can't be had here.
// Namespace Em2s.Platform: the host, which starts modules as the platform does and runs their parts on request.
using System.Linq.Expressions;
using FendaVia.Em2s;
using FendaVia.Em2s.Configuration;
using FendaVia.Em2s.Execution;
using FendaVia.Em2s.Metadata;
using FendaVia.Em2s.Runtime;
using FendaVia.Em2s.ServiceModel.Publication;
using Lordetro.Em2s.Application.BuildingBlocks.Modularity;
using Lordetro.Em2s.Application.Configurator;
using Lordetro.Em2s.Application.Entities.Templating;
using Lordetro.Em2s.Application.Publication;
using Lordetro.Em2s.Configuration.Services;
using Lordetro.Em2s.Configuration.Services.ConfigurationTree;
using Lordetro.Em2s.Configuration.Services.ConfigurationTree.Abstraction;
using Microsoft.AspNetCore.Builder;
using Microsoft.Extensions.DependencyInjection;

namespace Em2s.Platform;

/// <summary>
/// Starts modules over a service collection, then runs what they registered: auto-configuration,
/// tree, form and bulk-edit builders, publication, save, validation and templating.
/// </summary>
public sealed class PlatformHost
{
    private readonly List<ModuleBase> modules = [];
    private IServiceProvider? services;

    public PlatformHost() => Context = new RuntimeInitializationContext(new ServiceCollection());

    /// <summary>Where the host and the modules register, before the start.</summary>
    public RuntimeInitializationContext Context { get; }

    /// <summary>The one configuration version, which serves as entity store.</summary>
    public ConfigurationVersion ConfigurationVersion { get; } = new();

    public IReadOnlyList<ModuleBase> Modules => modules;

    /// <summary>The container, once started.</summary>
    public IServiceProvider Services => services ?? throw new InvalidOperationException("The host has not started.");

    public ConfiguratorOptions Configurator => Context.Features.Get<ConfiguratorOptions>();

    /// <summary>Initialises the modules, registers the platform's services, builds the container and configures the pipeline.</summary>
    public PlatformHost Start(params ModuleBase[] startModules)
    {
        foreach (var module in startModules)
        {
            module.Initialize(Context);
            modules.Add(module);
        }

        var collection = Context.Services;
        collection.AddLogging();
        collection.AddSingleton<IRootServiceProvider>(provider => new RootServiceProvider(provider));
        collection.AddSingleton<IEntityStore>(ConfigurationVersion);
        collection.AddSingleton<IAutoConfigurationVersionContext>(ConfigurationVersion);
        collection.AddSingleton<IModelMetadata>(new ModelMetadata(Configurator.Objects));
        collection.AddSingleton<IEntitiesIconCssClassContainer, EntitiesIconCssClassContainer>();
        Configurator.AutoConfigurators.ForEach(type => collection.AddSingleton(type));
        services = collection.BuildServiceProvider();

        var pipeline = new ApplicationPipelineConfigurationContext(new ApplicationBuilder(services));
        modules.ForEach(module => module.ConfigurePipeline(pipeline));
        return this;
    }

    /// <summary>Runs each registered auto-configurator on the configuration version; returns what the run added and updated.</summary>
    public (IReadOnlyList<EntityBase> Added, IReadOnlyList<EntityBase> Updated) RunAutoConfiguration()
    {
        int added = ConfigurationVersion.Added.Count, updated = ConfigurationVersion.Updated.Count;
        foreach (var type in Configurator.AutoConfigurators)
            ((IConfigurationVersionAutoConfigurator)Services.GetRequiredService(type)).Configure(ConfigurationVersion);
        return (ConfigurationVersion.Added.Skip(added).ToList(), ConfigurationVersion.Updated.Skip(updated).ToList());
    }

    /// <summary>Adds the System node, then runs the registered tree builders.</summary>
    public ConfigurationTreeService BuildConfigurationTree()
    {
        var tree = new ConfigurationTreeService();
        tree.AddNode(NodeContainerNode.Create().WithName("System").WithDisplayName(LocalizableString.FromString("System")).Build(), null);
        Configurator.TreeBuilders.ForEach(type => Create<IConfigurationTreeServiceBuilder>(type).Configure(tree));
        return tree;
    }

    public FormMetadataService BuildForms()
    {
        var forms = new FormMetadataService();
        Configurator.FormMetadataBuilders.ForEach(type => Create<IFormMetadataBuilder>(type).Configure(forms));
        return forms;
    }

    public MassEditionBuilderContext BuildMassEdit()
    {
        var massEdit = new MassEditionBuilderContext();
        Configurator.MassEditTableMetadataBuilders.ForEach(type => Create<IMassEditTableMetadataBuilder>(type).Configure(massEdit));
        return massEdit;
    }

    /// <summary>Runs the registered publication configurators on a new web service.</summary>
    public PublicationWebService Publish()
    {
        var webService = new PublicationWebService();
        var context = new PublicationWebServiceBuilderContext(webService);
        Context.Features.Get<PublicationOptions>().Configurators
            .ForEach(type => Create<IPublicationWebServiceConfigurator>(type).Configure(context));
        return webService;
    }

    /// <summary>Adds the entity to the configuration version if it is not there, then saves it.</summary>
    public void Save(EntityBase entity)
    {
        if (!ConfigurationVersion.GetAll<EntityBase>().Contains(entity))
            ConfigurationVersion.AddEntity(entity);
        entity.Save(new SavingContext(Services));
    }

    /// <summary>Validates the entity, then each attached property that can validate; returns the errors.</summary>
    public IReadOnlyList<PropertyObjectValidationError> Validate(EntityBase entity)
    {
        var context = new ValidationContext();
        entity.Validate(context);
        foreach (var property in entity.AttachedProperties.OfType<IContextualValidatableObject>())
            property.Validate(context);
        return context.Errors;
    }

    /// <summary>The values of the templating properties registered for the entity's types.</summary>
    public IDictionary<string, object?> GetTemplatingValues(EntityBase entity) =>
        Context.Features.Get<EntitiesOptions>().TemplatingProperties
            .Where(p => p.EntityType.IsInstanceOfType(entity))
            .ToDictionary(p => p.Name, p => p.Value(entity));

    private T Create<T>(Type type) => (T)ActivatorUtilities.CreateInstance(Services, type);

    private sealed class SavingContext(IServiceProvider services) : IEntitySavingContext
    {
        public T GetService<T>() where T : notnull => services.GetRequiredService<T>();
    }

    private sealed class ValidationContext : IConfigurationVersionObjectValidationContext, IObjectValidationContext
    {
        public List<PropertyObjectValidationError> Errors { get; } = [];

        public void AddPropertyError<T>(Expression<Func<T>> property, string message)
        {
            var name = ReflectionHelper.GetProperty(property).Name;
            Errors.Add(new PropertyObjectValidationError(ObjectValidationErrorType.InvalidInput, message, name, name));
        }

        public void AddError(PropertyObjectValidationError error) => Errors.Add(error);
    }
}
