using System.Runtime.Serialization;
using FendaVia.Em2s;

namespace Lordetro.Em2s.Application.Entities
{
	/// <summary>
	///     Class to describe a custom quantity
	/// </summary>
	[LocalizableDisplayName(typeof(EntitiesResource), nameof(EntitiesResource.CustomQuantities))]
	[DataContract(Name = nameof(CustomQuantity), Namespace = Constants.XmlNamespace)]
	public class CustomQuantity : FendaVia.Em2s.Quantity
	{
		/// <summary>
		///     Default constructor
		/// </summary>
		public CustomQuantity()
		{
		}
	}
}
