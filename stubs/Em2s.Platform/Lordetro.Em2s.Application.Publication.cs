// Stands in for the platform that loads the Entities module; the real platform can't be had here.
// Namespace Lordetro.Em2s.Application.Publication: the publication feature.
using FendaVia.Em2s;
using FendaVia.Em2s.Execution;
using FendaVia.Em2s.Runtime;
using FendaVia.Em2s.ServiceModel.Publication;

namespace Lordetro.Em2s.Application.Publication;

/// <summary>Publishes entities on the web service.</summary>
public interface IPublicationWebServiceConfigurator
{
    void Configure(IPublicationWebServiceBuilderContext context);
}

/// <summary>What a publication configurator is given.</summary>
public interface IPublicationWebServiceBuilderContext
{
    PublicationWebService WebService { get; }
}

internal sealed class PublicationWebServiceBuilderContext : IPublicationWebServiceBuilderContext
{
    public PublicationWebServiceBuilderContext(PublicationWebService webService) => WebService = webService;

    public PublicationWebService WebService { get; }
}

/// <summary>The entities of type <typeparamref name="T"/> in the entity store.</summary>
public sealed class PublicationEntityDataSource<T> where T : EntityBase
{
    private readonly IEntityStore entityStore;

    public PublicationEntityDataSource(IEntityStore entityStore) => this.entityStore = entityStore;

    public IEnumerable<T> GetItems() => entityStore.GetAll<T>();
}

/// <summary>The publication configurators that the modules registered.</summary>
public sealed class PublicationOptions
{
    public List<Type> Configurators { get; } = [];

    public void AddPublicationServiceConfigurator<T>() where T : IPublicationWebServiceConfigurator => Configurators.Add(typeof(T));
}

public static class PublicationFeatureExtensions
{
    public static void Publication(this RuntimeFeatures features, Action<PublicationOptions> configure) =>
        configure(features.Get<PublicationOptions>());
}
