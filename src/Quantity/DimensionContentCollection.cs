using System.Collections.ObjectModel;

namespace Lordetro.Em2s.Application.Entities.Quantity;

/// <summary>
/// Root YAML object of a dimensions file; a null Dimensions list makes the load do nothing.
/// </summary>
internal sealed class DimensionContentCollection
{
    public DimensionContentCollection()
    {
    }

    /// <summary>
    ///     Collection of dimensions in the external file
    /// </summary>
    public Collection<DimensionContent> Dimensions { get; set; }
}
