// Stands in for the platform that loads the Entities module; the real platform can't be had here.
// Namespace FendaVia.Em2s: entities, references, quantities, localization and reflection helpers.
using System.Collections;
using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis;
using System.Linq.Expressions;
using System.Reflection;
using System.Runtime.Serialization;

namespace FendaVia.Em2s;

/// <summary>Argument checks.</summary>
public static class ValidationHelper
{
    /// <summary>Throws when the value is null.</summary>
    public static void IsNotNull<T>(this T value, string? name = null) where T : class
    {
        if (value is null) throw new ArgumentNullException(name);
    }
}

/// <summary>Collection helpers.</summary>
public static class CollectionExtensions
{
    /// <summary>Runs the action on each item.</summary>
    public static void ForEach<T>(this IEnumerable<T> items, Action<T> action)
    {
        foreach (var item in items) action(item);
    }

    /// <summary>Adds each value to the collection.</summary>
    public static void AddRange<T>(this ICollection<T> items, IEnumerable<T> values)
    {
        foreach (var value in values) items.Add(value);
    }
}

/// <summary>A text that is either fixed or read from a resource when asked for.</summary>
public sealed class LocalizableString
{
    private readonly Func<string> resolve;

    private LocalizableString(Func<string> resolve) => this.resolve = resolve;

    /// <summary>The text.</summary>
    public string Value => resolve();

    /// <summary>A fixed text.</summary>
    public static LocalizableString FromString(string value) => new(() => value);

    /// <summary>A text read through a resource property.</summary>
    public static LocalizableString FromResource(Expression<Func<string>> resource) => new(resource.Compile());

    /// <summary>A text read through the named static property of a resource class.</summary>
    public static LocalizableString FromResource(Type resourceType, string resourceName) =>
        new(() => (string)(resourceType.GetProperty(resourceName, BindingFlags.Public | BindingFlags.Static)
            ?? throw new InvalidOperationException($"{resourceType.Name} has no resource {resourceName}")).GetValue(null)!);

    public static explicit operator string(LocalizableString value) => value.Value;

    public override string ToString() => Value;
}

/// <summary>Names a type or member through a resource.</summary>
[AttributeUsage(AttributeTargets.Class | AttributeTargets.Interface | AttributeTargets.Property)]
public sealed class LocalizableDisplayNameAttribute : Attribute
{
    public LocalizableDisplayNameAttribute(Type resourceType, string resourceName) =>
        DisplayName = LocalizableString.FromResource(resourceType, resourceName);

    /// <summary>The display name.</summary>
    public LocalizableString DisplayName { get; }

    /// <summary>The display name's text.</summary>
    public string LocalizableDisplayName => DisplayName.Value;
}

/// <summary>What every entity has.</summary>
public interface IEntityBase
{
    Guid? Id { get; }
    string Name { get; }
    string Description { get; }
    string Mnemonic { get; }
}

/// <summary>An entity with a location.</summary>
public interface ILocalizableEntity
{
    Location? Location { get; }
}

/// <summary>An entity that can be left out as a context element.</summary>
public interface IRelevantContext
{
    bool IsNotRelevantAsContext { get; }
}

/// <summary>Base of all configured entities.</summary>
public abstract class EntityBase : IEntityBase
{
    private readonly List<AttachedProperty> attachedProperties = [];

    public Guid? Id { get; set; }
    public string Name { get; set; } = string.Empty;
    public string Description { get; set; } = string.Empty;
    public string Mnemonic { get; set; } = string.Empty;
    public EntityBase? Parent { get; set; }

    /// <summary>The properties attached to this entity.</summary>
    public IReadOnlyList<AttachedProperty> AttachedProperties => attachedProperties;

    /// <summary>Attaches a property, replacing one of the same type.</summary>
    public void SetAttachedProperty(AttachedProperty property)
    {
        attachedProperties.RemoveAll(p => p.GetType() == property.GetType());
        attachedProperties.Add(property);
    }

    /// <summary>Gets the attached property of the given type.</summary>
    public bool TryGetAttachedProperty<T>([NotNullWhen(true)] out T? property) where T : AttachedProperty
    {
        property = attachedProperties.OfType<T>().FirstOrDefault();
        return property != null;
    }

    protected virtual void OnSave(IEntitySavingContext context)
    {
    }

    protected virtual void OnValidate(IConfigurationVersionObjectValidationContext context)
    {
    }

    internal void Save(IEntitySavingContext context) => OnSave(context);

    internal void Validate(IConfigurationVersionObjectValidationContext context) => OnValidate(context);
}

/// <summary>A property that is attached to entities of another type.</summary>
public abstract class AttachedProperty
{
}

/// <summary>A property attached to entities of type <typeparamref name="T"/>.</summary>
public abstract class AttachedProperty<T> : AttachedProperty
{
}

/// <summary>Services of a save.</summary>
public interface IEntitySavingContext
{
    T GetService<T>() where T : notnull;
}

/// <summary>Collects the errors of an entity's validation.</summary>
public interface IConfigurationVersionObjectValidationContext
{
    void AddPropertyError<T>(Expression<Func<T>> property, string message);
}

/// <summary>Collects the errors of an object's validation.</summary>
public interface IObjectValidationContext
{
    void AddError(PropertyObjectValidationError error);
}

/// <summary>An object that validates itself.</summary>
public interface IContextualValidatableObject
{
    void Validate(IObjectValidationContext context);
}

public enum ObjectValidationErrorType
{
    InvalidInput
}

/// <summary>A validation error on a property.</summary>
public sealed class PropertyObjectValidationError
{
    public PropertyObjectValidationError(ObjectValidationErrorType type, string message, string path, string propertyName)
    {
        Type = type;
        Message = message;
        Path = path;
        PropertyName = propertyName;
    }

    public ObjectValidationErrorType Type { get; }
    public string Message { get; }
    public string Path { get; }
    public string PropertyName { get; }
}

/// <summary>A reference to an entity, either embedded in its owner or external.</summary>
public interface IEntityReference
{
    bool IsEmbedded { get; }
    Type Type { get; }
    EntityBase? Instance { get; set; }
}

/// <summary>A reference to an entity of type <typeparamref name="T"/>.</summary>
[DataContract]
public class EntityReference<T> : IEntityReference where T : EntityBase
{
    private T? instance;

    public EntityReference()
    {
    }

    public EntityReference(bool isEmbedded) => IsEmbedded = isEmbedded;

    public bool IsEmbedded { get; }

    public Guid? Id { get; set; }

    public Type Type => typeof(T);

    /// <summary>The referenced entity; setting it takes its id.</summary>
    public T? Instance
    {
        get => instance;
        set
        {
            instance = value;
            Id = value?.Id;
        }
    }

    EntityBase? IEntityReference.Instance
    {
        get => Instance;
        set => Instance = (T?)value;
    }
}

/// <summary>Reflection helpers.</summary>
public static class ReflectionHelper
{
    public static PropertyInfo[] GetProperties(Type type) => type.GetProperties(BindingFlags.Public | BindingFlags.Instance);

    public static PropertyInfo GetProperty<T>(Expression<Func<T, object?>> property) => GetProperty((LambdaExpression)property);

    /// <summary>The property that a lambda reads, through a boxing conversion too.</summary>
    public static PropertyInfo GetProperty(LambdaExpression property)
    {
        var body = property.Body is UnaryExpression conversion ? conversion.Operand : property.Body;
        return (PropertyInfo)((MemberExpression)body).Member;
    }

    public static bool IsDataMember(this PropertyInfo property) => property.IsDefined(typeof(DataMemberAttribute), true);

    public static bool IsReference(this Type type) => typeof(IEntityReference).IsAssignableFrom(type);

    public static bool IsCollection(this Type type) => type != typeof(string) && typeof(ICollection).IsAssignableFrom(type);

    public static bool IsEntityReferenceCollection(this Type type) =>
        type.IsCollection() && type.GetInterfaces().Any(i =>
            i.IsGenericType && i.GetGenericTypeDefinition() == typeof(IEnumerable<>) && i.GetGenericArguments()[0].IsReference());
}

public class Location
{
    public double Latitude { get; set; }
    public double Longitude { get; set; }
}

public class Location3D : Location
{
    public double Altitude { get; set; }
}

/// <summary>Base of the platform's tasks.</summary>
public abstract class TaskBase : EntityBase
{
}

/// <summary>A recurring period.</summary>
public class RecurringPeriodConfiguration
{
}

/// <summary>A physical dimension, such as temperature.</summary>
public class Dimension : EntityBase
{
    public Dimension(string name) => Name = name;
}

/// <summary>A unit of a dimension, converted to its reference unit by scale and offset.</summary>
public class Unit : EntityBase
{
    public Unit(Dimension dimension, string name, string mnemonic, string symbol, double scale, double offset)
    {
        Dimension = dimension;
        Name = name;
        Mnemonic = mnemonic;
        Symbol = symbol;
        Scale = scale;
        Offset = offset;
    }

    public Dimension? Dimension { get; set; }
    public string Symbol { get; set; }
    public double Scale { get; set; }
    public double Offset { get; set; }
    public bool DefaultUnit { get; set; }
}

/// <summary>A name for one value of a quantity.</summary>
public class ValueName
{
    public ValueName(byte value, string name)
    {
        Value = value;
        Name = name;
    }

    public byte Value { get; }
    public string Name { get; }
}

/// <summary>How a quantity's values are shown.</summary>
public class QuantityDisplayConfiguration
{
    public int DecimalPlaces { get; set; }
    public Unit? DisplayUnit { get; set; }
}

/// <summary>What a time series measures.</summary>
public abstract class Quantity : EntityBase
{
    public Unit? Unit { get; set; }
    public string Symbol { get; set; } = string.Empty;
    public Collection<ValueName> ValueNames { get; } = [];

    /// <summary>The display configuration set on this quantity, if any.</summary>
    public QuantityDisplayConfiguration? DisplayConfigurationConfigured { get; set; }

    /// <summary>The display configuration in use: the one set, else a default one.</summary>
    public QuantityDisplayConfiguration DisplayConfiguration
    {
        get => DisplayConfigurationConfigured ?? new QuantityDisplayConfiguration();
        set => DisplayConfigurationConfigured = value;
    }
}

/// <summary>A quantity that the platform knows by its type.</summary>
public class StandardQuantity : Quantity
{
    public string Type { get; set; } = string.Empty;
}
