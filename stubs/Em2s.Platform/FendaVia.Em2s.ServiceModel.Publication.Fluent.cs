// Stands in for the platform that loads the Entities module; the real platform can't be had here.
// Namespace FendaVia.Em2s.ServiceModel.Publication.Fluent: descriptions of published types.
namespace FendaVia.Em2s.ServiceModel.Publication.Fluent;

/// <summary>A published type: its properties, each bound to a value of the item.</summary>
public abstract class TypeDescription
{
    protected TypeDescription(string name) => Name = name;

    public string Name { get; }

    public List<PropertyDescription> Properties { get; } = [];

    /// <summary>The item as its bound properties give it, nested descriptions included.</summary>
    public IDictionary<string, object?>? Render(object? item) =>
        item is null
            ? null
            : Properties.Where(p => p.Getter != null).ToDictionary(p => p.Name,
                p => p.Nested is null ? p.Getter!(item) : p.Nested.Render(p.Getter!(item)));
}

/// <summary>A published property.</summary>
public class PropertyDescription
{
    internal PropertyDescription(string name) => Name = name;

    public string Name { get; }

    public LocalizableString? Description { get; internal set; }

    public object? Example { get; internal set; }

    public TypeDescription? Nested { get; internal set; }

    internal Func<object, object?>? Getter { get; set; }
}

/// <summary>Describes the published type <typeparamref name="T"/>.</summary>
public sealed class TypeDescriptionBuilder<T> : TypeDescription
{
    public TypeDescriptionBuilder(string name) : base(name)
    {
    }

    public PropertyDescriptionBuilder<T> Property(string name)
    {
        var property = new PropertyDescriptionBuilder<T>(name);
        Properties.Add(property);
        return property;
    }
}

/// <summary>Describes one property of <typeparamref name="T"/>.</summary>
public sealed class PropertyDescriptionBuilder<T> : PropertyDescription
{
    internal PropertyDescriptionBuilder(string name) : base(name)
    {
    }

    public PropertyDescriptionBuilder<T> WithDescription(LocalizableString description)
    {
        Description = description;
        return this;
    }

    public BoundPropertyBuilder<TProperty> BindTo<TProperty>(Func<T, TProperty> getter)
    {
        Getter = item => getter((T)item);
        return new BoundPropertyBuilder<TProperty>(this);
    }
}

/// <summary>A property bound to a value: an example, or a nested description.</summary>
public sealed class BoundPropertyBuilder<TProperty>
{
    private readonly PropertyDescription property;

    internal BoundPropertyBuilder(PropertyDescription property) => this.property = property;

    public void WithExample(object? example) => property.Example = example;

    public void Returns(Action<TypeDescriptionBuilder<TProperty>> configure)
    {
        var nested = new TypeDescriptionBuilder<TProperty>(typeof(TProperty).Name);
        configure(nested);
        property.Nested = nested;
    }
}
