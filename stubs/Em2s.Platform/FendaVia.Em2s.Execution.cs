// Stands in for the platform that loads the Entities module; the real platform can't be had here.
// Namespace FendaVia.Em2s.Execution: reading entities.
namespace FendaVia.Em2s.Execution;

/// <summary>The entities of the configuration in use.</summary>
public interface IEntityStore
{
    T? TryGet<T>(Guid? id) where T : EntityBase;

    IEnumerable<T> GetAll<T>();
}
