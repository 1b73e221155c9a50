using System.Runtime.Serialization;
using FendaVia.Em2s;
using FendaVia.Em2s.Configuration;

namespace Lordetro.Em2s.Application.Entities;

/// <summary>
/// Represents a equipment, which can be used to define a equipment model for example
/// </summary>
[DataContract(Name = "Equipment", Namespace = "http://schemas.vendor.example/em2s/application/1.0.0")]
[LocalizableDisplayName(typeof(EntitiesResource), nameof(EntitiesResource.Equipment))]
public abstract class Equipment : PlatformEntityBase, IEquipment
{
	/// <summary>
	/// Gets the location of the node (latitude and longitude)
	/// </summary>
	[LocalizableDisplayName(typeof(EntitiesResource), nameof(EntitiesResource.Position))]
	[DataMember]
	[ConfigurationPersistable]
	public Location? Location { get; set; }

	
	/// <inheritdoc />
	[DataMember]
	[ConfigurationPersistable]
	[LocalizableDisplayName(typeof(EntitiesResource), nameof(EntitiesResource.ExternalId))]
	public string? ExternalId { get; set; }
}
