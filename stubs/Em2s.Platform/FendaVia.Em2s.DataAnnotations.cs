// Stands in for the platform that loads the Entities module; the real platform can't be had here.
// Namespace FendaVia.Em2s.DataAnnotations: data annotations.
namespace FendaVia.Em2s.DataAnnotations;

/// <summary>Marks an entity reference that must not stay empty.</summary>
[AttributeUsage(AttributeTargets.Property)]
public sealed class EntityReferenceRequiredAttribute : Attribute
{
}
