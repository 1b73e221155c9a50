using FendaVia.Em2s;

namespace Lordetro.Em2s.Application.Entities;

/// <summary>
/// Equipment interface
/// </summary>
public interface IEquipment : IExternallyIdentifiedEntity, ILocalizableEntity
{
}
