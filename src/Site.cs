using System.Runtime.Serialization;
using FendaVia.Em2s;
using FendaVia.Em2s.Configuration;

namespace Lordetro.Em2s.Application.Entities
{
	/// <summary>
	///     Site entity, mainly used to group system entities
	/// </summary>
	[DataContract(Name = nameof(Site), Namespace = Constants.XmlNamespace)]
	[LocalizableDisplayName(typeof(EntitiesResource), nameof(EntitiesResource.Site))]
	public class Site : PlatformEntityBase, IExternallyIdentifiedEntity
	{
		/// <summary>
		///     Default constructor
		/// </summary>
		public Site()
		{
		}

		/// <summary>
		///     Location of the site
		/// </summary>
		/// <value>Location coordinates</value>
		[DataMember]
		[ConfigurationPersistable]
		[LocalizableDisplayName(typeof(EntitiesResource), nameof(EntitiesResource.Location))]
		public Location Location { get; set; }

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
