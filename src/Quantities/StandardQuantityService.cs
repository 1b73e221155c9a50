using FendaVia.Em2s;
using FendaVia.Em2s.Execution;

namespace Lordetro.Em2s.Application.Entities.Quantities;

/// <summary>
/// Finds standard quantities in the entity store.
/// </summary>
internal class StandardQuantityService : IStandardQuantityService
{
    private readonly IEntityStore entityStore;

    /// <summary>
    ///     Initializes a new instance of the <see cref="StandardQuantityService" /> class
    /// </summary>
    /// <param name="entityStore">Store of the configured entities</param>
    public StandardQuantityService(IEntityStore entityStore)
    {
        this.entityStore = entityStore;
    }

    /// <inheritdoc />
    public StandardQuantity? GetStandardQuantity(string type)
    {
        return entityStore.GetAll<StandardQuantity>().FirstOrDefault(quantity => quantity.Type == type);
    }
}
