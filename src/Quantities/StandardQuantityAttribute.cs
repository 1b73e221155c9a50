namespace Lordetro.Em2s.Application.Entities.Quantities;

/// <summary>
/// Names the standard quantity that a scalar time series property is given when its entity is saved.
/// </summary>
[AttributeUsage(AttributeTargets.Property)]
public sealed class StandardQuantityAttribute : Attribute
{
    /// <summary>
    ///     Initializes a new instance of the <see cref="StandardQuantityAttribute" /> class
    /// </summary>
    /// <param name="quantity">Type of the standard quantity</param>
    public StandardQuantityAttribute(string quantity)
    {
        Quantity = quantity;
    }

    /// <summary>
    /// Type of the standard quantity
    /// </summary>
    public string Quantity { get; }
}
