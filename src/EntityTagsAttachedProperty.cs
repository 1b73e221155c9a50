/*
 * Attaches a list of tags to an entity and validates them. Every tag must be a non-empty run of
 * letters a to z, in either case, or digits. Validation reports at most one error for the whole
 * list, bound to the attachedProperties.entityTags path.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Text.RegularExpressions;
using FendaVia.Em2s;
using FendaVia.Em2s.Configuration;

namespace Lordetro.Em2s.Application.Entities;

/// <summary>
/// Entity scalar time series tags
/// </summary>
[DataContract(Namespace = "http://schemas.vendor.example/em2s/application/1.0.0")]
[LocalizableDisplayName(typeof(EntitiesResource), nameof(EntitiesResource.EntityTagsAttachedProperty))]
public class EntityTagsAttachedProperty : AttachedProperty<EntityBase>, IContextualValidatableObject
{
	/// <summary>
	/// Tags
	/// </summary>
	[DataMember]
	[ConfigurationPersistable]
	[LocalizableDisplayName(typeof(EntitiesResource), nameof(EntitiesResource.EntityTagsAttachedProperty_Tags))]
	public IList<string> Tags { get; set; } = new List<string>();

	/// <inheritdoc />
	public void Validate(IObjectValidationContext context)
	{
		foreach (var tag in Tags)
		{
			if (!AlphaNumericRegex.IsMatch(tag))
			{
				var validationError = new PropertyObjectValidationError(
					ObjectValidationErrorType.InvalidInput,
					(string)LocalizableString.FromResource(typeof(EntitiesResource), nameof(EntitiesResource.EntityTagsAttachedPropertyValidatorMessage)),
					"attachedProperties.entityTags",
					EntitiesResource.ScalarTimeSeriesTags_Tags);
				context.AddError(validationError);
				// Stopping at the first bad tag keeps the result to one error per list. An empty
				// list yields no error.
				break;
			}
		}
	}
	/// <summary>
	/// The anchors and the + quantifier reject empty strings, spaces and punctuation. For example,
	/// "Pump1" passes while "pump-1" fails.
	/// </summary>
	private static readonly Regex AlphaNumericRegex = new Regex("^[0-9a-z]+$", RegexOptions.IgnoreCase | RegexOptions.Compiled);
}
