using System.Runtime.Serialization;
using FendaVia.Em2s;
using FendaVia.Em2s.Configuration;

namespace Lordetro.Em2s.Application.Entities
{
	/// <summary>
	///     Base class for entities that are organizational only, that is they do not contains measured data or alarms
	/// </summary>
	[LocalizableDisplayName(typeof(EntitiesResource), nameof(EntitiesResource.OrganizationalEntity))]
	[DataContract(Name = nameof(OrganizationalEntity), Namespace = Constants.XmlNamespace)]
	public class OrganizationalEntity : PlatformEntityBase, IExternallyIdentifiedEntity
	{
		/// <summary>
		///     Default constructor
		/// </summary>
		public OrganizationalEntity()
		{
		}

		/// <summary>
		///     External identifier
		/// </summary>
		/// <value>External identifier as a string</value>
		[DataMember]
		[ConfigurationPersistable]
		[LocalizableDisplayName(typeof(EntitiesResource), nameof(EntitiesResource.ExternalId))]
		public string ExternalId { get; set; }
	}
}
