// Stands in for the platform that loads the Entities module; the real platform can't be had here.
// Namespace FendaVia.Em2s.ServiceModel.Publication: the published web service.
using FendaVia.Em2s.ServiceModel.Publication.Fluent;
using Lordetro.Em2s.Application.Publication;

namespace FendaVia.Em2s.ServiceModel.Publication;

/// <summary>The web service: its published resources, each listed and looked up by id.</summary>
public sealed class PublicationWebService
{
    private readonly Dictionary<string, PublishedResource> resources = [];

    public IReadOnlyDictionary<string, PublishedResource> Resources => resources;

    public TypeDescriptionBuilder<T> TypeFrom<T>(string name) => new(name);

    public PublishedResourceBuilder<T> Publish<T>(PublicationEntityDataSource<T> dataSource, string name) where T : EntityBase
    {
        var resource = new PublishedResourceBuilder<T>(name, dataSource);
        resources[name] = resource;
        return resource;
    }

    /// <summary>Every item of the resource, rendered.</summary>
    public IEnumerable<IDictionary<string, object?>> List(string resource)
    {
        var published = resources[resource];
        return published.Items().Select(item => published.ReturnType!.Render(item)!);
    }

    /// <summary>The item of the resource with that id, rendered; null when there is none.</summary>
    public IDictionary<string, object?>? Find(string resource, object id)
    {
        var published = resources[resource];
        return published.ReturnType!.Render(published.Lookup!(id));
    }
}

/// <summary>A published resource.</summary>
public abstract class PublishedResource
{
    protected PublishedResource(string name) => Name = name;

    public string Name { get; }

    public LocalizableString? Description { get; protected set; }

    public string? IdentifierName { get; protected set; }

    public IdentifiableDataSourceOptions? IdentifiableOptions { get; protected set; }

    public TypeDescription? ReturnType { get; protected set; }

    /// <summary>Finds an item by id in the identifiable data source.</summary>
    internal Func<object, object?>? Lookup { get; set; }

    internal abstract IEnumerable<object> Items();
}

/// <summary>Publishes entities of type <typeparamref name="T"/>.</summary>
public sealed class PublishedResourceBuilder<T> : PublishedResource where T : EntityBase
{
    private readonly PublicationEntityDataSource<T> dataSource;

    internal PublishedResourceBuilder(string name, PublicationEntityDataSource<T> dataSource) : base(name) =>
        this.dataSource = dataSource;

    public PublishedResourceBuilder<T> WithDescription(LocalizableString description)
    {
        Description = description;
        return this;
    }

    public PublishedResourceBuilder<T> WithIdentifiableDataSource<TId>(PublicationEntityDataSource<T> identifiableDataSource,
        string identifierName, Func<T, TId> identifier, Action<IdentifiableDataSourceOptions> options)
    {
        IdentifierName = identifierName;
        Lookup = id => identifiableDataSource.GetItems().FirstOrDefault(item => Equals(identifier(item), id));
        IdentifiableOptions = new IdentifiableDataSourceOptions();
        options(IdentifiableOptions);
        return this;
    }

    public PublishedResourceBuilder<T> Returns(TypeDescriptionBuilder<T> type)
    {
        ReturnType = type;
        return this;
    }

    internal override IEnumerable<object> Items() => dataSource.GetItems();
}

/// <summary>The descriptions of a lookup by id.</summary>
public sealed class IdentifiableDataSourceOptions
{
    public LocalizableString? Summary { get; private set; }

    public LocalizableString? IdentifierDescription { get; private set; }

    public LocalizableString? Description { get; private set; }

    public IdentifiableDataSourceOptions WithSummary(LocalizableString summary)
    {
        Summary = summary;
        return this;
    }

    public IdentifiableDataSourceOptions WithIdentifierDescription(LocalizableString description)
    {
        IdentifierDescription = description;
        return this;
    }

    public IdentifiableDataSourceOptions WithDescription(LocalizableString description)
    {
        Description = description;
        return this;
    }
}
