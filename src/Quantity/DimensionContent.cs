using System.Collections.ObjectModel;

namespace Lordetro.Em2s.Application.Entities.Quantity;

/// <summary>
/// YAML shape of one dimension with its units; property names map to YAML keys.
/// </summary>
internal sealed class DimensionContent
{
    /// <summary>
    /// Parameterless constructor lets the deserializer create instances.
    /// </summary>
    public DimensionContent()
    {
    }

    /// <summary>
    ///  Dimension name
    /// </summary>
    public string Name { get; set; }

    /// <summary>
    ///  Dimension mnemonic
    /// </summary>
    public string Mnemonic { get; set; }

    /// <summary>
    ///  Dimension guid
    /// </summary>
    public string Guid { get; set; }

    /// <summary>
    ///  Collection of unit in the dimension
    /// </summary>
    public Collection<UnitContent> Units { get; set; }
}
