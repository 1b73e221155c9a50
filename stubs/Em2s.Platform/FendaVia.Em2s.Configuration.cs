// Stands in for the platform that loads the Entities module; the real platform can't be had here.
// Namespace FendaVia.Em2s.Configuration: the configuration version and its auto-configuration.
using FendaVia.Em2s.Execution;

namespace FendaVia.Em2s.Configuration;

/// <summary>Marks a property that is stored with the configuration.</summary>
[AttributeUsage(AttributeTargets.Property)]
public sealed class ConfigurationPersistableAttribute : Attribute
{
}

/// <summary>Adds or updates entities of a configuration version.</summary>
public interface IConfigurationVersionAutoConfigurator
{
    void Configure(IAutoConfigurationVersionContext context);
}

/// <summary>The configuration version as an auto-configurator sees it.</summary>
public interface IAutoConfigurationVersionContext
{
    IEntityStore Entities { get; }

    void AddEntity(EntityBase entity);

    void UpdateEntity(EntityBase entity);
}

/// <summary>One configuration version held in memory, which records what was added and updated.</summary>
public sealed class ConfigurationVersion : IEntityStore, IAutoConfigurationVersionContext
{
    private readonly List<EntityBase> entities = [];
    private readonly List<EntityBase> added = [];
    private readonly List<EntityBase> updated = [];

    public IEntityStore Entities => this;

    public IReadOnlyList<EntityBase> Added => added;

    public IReadOnlyList<EntityBase> Updated => updated;

    public void AddEntity(EntityBase entity)
    {
        entities.Add(entity);
        added.Add(entity);
    }

    public void UpdateEntity(EntityBase entity) => updated.Add(entity);

    public T? TryGet<T>(Guid? id) where T : EntityBase =>
        id is null ? null : entities.OfType<T>().FirstOrDefault(e => e.Id == id);

    public IEnumerable<T> GetAll<T>() => entities.OfType<T>();
}
