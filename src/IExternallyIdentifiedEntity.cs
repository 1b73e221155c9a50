namespace Lordetro.Em2s.Application.Entities;

/// <summary>
/// Interface of an externally identified entity
/// </summary>
public interface IExternallyIdentifiedEntity
{
    /// <summary>
    /// Null when the entity has no identifier in an external system.
    /// </summary>
    string? ExternalId { get; set; }
}
