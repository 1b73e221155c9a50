// Stands in for the platform that loads the Entities module; the real platform can't be had here.
// Namespace FendaVia.Em2s.Metadata: the model metadata of the registered types.
using System.Reflection;

namespace FendaVia.Em2s.Metadata;

/// <summary>What the platform knows of the model's types.</summary>
public interface IModelMetadata
{
    TypeMetadata GetTypeMetadata(Type type);

    LocalizableString GetDisplayName(PropertyInfo property);
}

/// <summary>A type of the model.</summary>
public sealed class TypeMetadata
{
    internal TypeMetadata(Type clrType, IReadOnlyList<TypeMetadata> derivedTypes)
    {
        ClrType = clrType;
        DerivedTypes = derivedTypes;
    }

    public Type ClrType { get; }

    public string Name => ClrType.Name;

    public LocalizableString DisplayName => ModelMetadata.DisplayName(ClrType);

    /// <summary>The registered types that derive from this one.</summary>
    public IReadOnlyList<TypeMetadata> DerivedTypes { get; }
}

/// <summary>Model metadata built from the registered object types.</summary>
public sealed class ModelMetadata : IModelMetadata
{
    private readonly IReadOnlyList<Type> types;

    public ModelMetadata(IEnumerable<Type> registeredTypes) => types = registeredTypes.ToList();

    public TypeMetadata GetTypeMetadata(Type type) =>
        new(type, types.Where(t => t != type && type.IsAssignableFrom(t)).Select(t => GetTypeMetadata(t)).ToList());

    public LocalizableString GetDisplayName(PropertyInfo property) => DisplayName(property);

    /// <summary>The member's LocalizableDisplayName, else its name.</summary>
    internal static LocalizableString DisplayName(MemberInfo member) =>
        member.GetCustomAttribute<LocalizableDisplayNameAttribute>(true)?.DisplayName ?? LocalizableString.FromString(member.Name);
}
