using FendaVia.Em2s;

namespace Lordetro.Em2s.Application.Entities.Quantities;

/// <summary>
/// Finds standard quantities.
/// </summary>
public interface IStandardQuantityService
{
    /// <summary>
    /// Gets the standard quantity of the given type, or null when there is none.
    /// </summary>
    /// <param name="type">Type of the standard quantity</param>
    StandardQuantity? GetStandardQuantity(string type);
}
