// Stands in for the platform that loads the Entities module; the real platform can't be had here.
// Namespace FendaVia.Em2s.Entities: reflection over entities.
using System.Collections.Concurrent;
using System.Reflection;

namespace FendaVia.Em2s.Entities;

/// <summary>Finds an object's properties of a given type.</summary>
public static class EntityPropertiesExtensions
{
    /// <summary>The public properties whose type is <typeparamref name="T"/> or derives from it.</summary>
    public static IEnumerable<PropertyInfo> GetProperties<T>(this object entity) =>
        ReflectionHelper.GetProperties(entity.GetType()).Where(p => typeof(T).IsAssignableFrom(p.PropertyType));

    /// <summary>The values of those properties that are set.</summary>
    public static IEnumerable<T> GetPropertiesInstances<T>(this object entity) =>
        entity.GetProperties<T>().Select(p => p.GetValue(entity)).OfType<T>();
}

/// <summary>Reads attributes once per member.</summary>
public static class AttributesCache
{
    private static readonly ConcurrentDictionary<(MemberInfo, Type, bool), Attribute?> Cache = new();

    public static T? Get<T>(MemberInfo member, bool inherit) where T : Attribute =>
        (T?)Cache.GetOrAdd((member, typeof(T), inherit), key => key.Item1.GetCustomAttribute(key.Item2, key.Item3));
}
