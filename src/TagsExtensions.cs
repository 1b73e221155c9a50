using FendaVia.Em2s;

namespace Lordetro.Em2s.Application.Entities
{
	/// <summary>
	///     Provides extension methods related to tags
	/// </summary>
	public static class TagsExtensions
	{
		/// <summary>
		///     Indicates if an entity contains a specific tag
		/// </summary>
		/// <param name="entity">Entity to evaluate</param>
		/// <param name="tag">Tag to search in the entity</param>
		/// <returns>true if the entity contains the specified tag, false otherwise</returns>
		public static bool HasEntityTag(this EntityBase entity, string tag)
		{
			// False when the attached property is absent or its tag list is null; comparison is by
			// the list's own Contains.
			if (entity.TryGetAttachedProperty(out EntityTagsAttachedProperty entityTagsAttachedProperty))
				return entityTagsAttachedProperty.Tags?.Contains(tag) ?? false;
			return false;
		}

		/// <summary>
		///     Indicates if a scalar time series contains a specific tag
		/// </summary>
		/// <param name="entity">Entity that could refer to the key value</param>
		/// <param name="tag">Tag to find</param>
		/// <returns>true if the attached tag contains the value, false otherwise</returns>
		public static bool HasTimeSeriesTag(this EntityBase entity, string tag)
		{
			// Same rule as for entity tags, but read from the time series tags attached property.
			if (entity.TryGetAttachedProperty(out ScalarTimeSeriesTags scalarTimeSeriesTags))
				return scalarTimeSeriesTags.Tags?.Contains(tag) ?? false;

			return false;
		}
	}
}
