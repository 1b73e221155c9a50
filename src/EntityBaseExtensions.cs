/*
 * Walks an object's data-member properties recursively, giving each embedded entity reference a
 * name and a parent and creating a required embedded scalar time series that is still missing.
 * References are filled directly. Collections that are not entity-reference collections have each
 * non-string, reference-type item walked in turn. Other non-string reference-type values are
 * walked too, while value types and strings are skipped.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using FendaVia.Em2s;
using FendaVia.Em2s.DataAnnotations;
using FendaVia.Em2s.TimeSeries;

namespace Lordetro.Em2s.Application.Entities;

internal static class EntityBaseExtensions
{
	public static void FillEmbeddedEntities(this object entity)
	{
		var properties = ReflectionHelper.GetProperties(entity.GetType())
			.Where(p => p.IsDataMember());
		foreach (var property in properties)
		{
			var propertyValue = property.GetValue(entity, null);
			if (propertyValue == null)
				continue;
			var propertyType = property.PropertyType;
			if (propertyType.IsReference())
			{
				var reference = (IEntityReference)propertyValue;
				// Only embedded references are filled; external references are left untouched.
				if (reference?.IsEmbedded == true)
				{
					if (reference.Instance != null && string.IsNullOrEmpty(reference.Instance.Name))
					{
						reference.Instance.Name = GetDisplayName(property, reference);
					}

					// A required embedded scalar time series that is still null gets a new
					// instance, named by the same rules as an existing one.
					if (reference.Instance == null &&
						reference.Type == typeof(ScalarTimeSeries) &&
						property.GetCustomAttribute<EntityReferenceRequiredAttribute>(true) != null)
					{
						reference.Instance = new ScalarTimeSeries();
						reference.Instance.Name = GetDisplayName(property, reference);
					}

					// Runs for every embedded reference, so an instance created just above also
					// gets the walked object as its parent.
					FillParent(reference, entity);
				}
			}
			else if (propertyType.IsCollection())
			{
				if (!propertyType.IsEntityReferenceCollection())
				{
					foreach (var item in (ICollection)propertyValue)
					{
						var itemType = item.GetType();
						if (!itemType.IsValueType && itemType != typeof(string))
							item.FillEmbeddedEntities();
					}
				}
			}
			else if (!propertyType.IsValueType && propertyType != typeof(string))
			{
				propertyValue.FillEmbeddedEntities();
			}
		}
	}

	/// <summary>
	/// An existing parent is kept; a parent object that is not an EntityBase yields a null parent.
	/// </summary>
	private static void FillParent(IEntityReference reference, object parentObject)
	{
		if (reference.Instance is EntityBase embeddedEntity && embeddedEntity.Parent == null)
			embeddedEntity.Parent = parentObject as EntityBase;
	}

	/// <summary>
	/// Callers only pass references whose Instance is non-null. The property's localizable display
	/// name wins when it is non-blank and differs from the current name; otherwise a non-blank
	/// instance name is kept, and the property name is the fallback. E.g. an empty instance name on
	/// a property with no attribute returns the property name.
	/// </summary>
	private static string GetDisplayName(PropertyInfo property, IEntityReference reference)
	{
		var localizableDisplayNameAttribute = property.GetCustomAttribute<LocalizableDisplayNameAttribute>(true);
		if (localizableDisplayNameAttribute != null &&
			!string.IsNullOrWhiteSpace(localizableDisplayNameAttribute.LocalizableDisplayName) &&
			reference.Instance.Name != localizableDisplayNameAttribute.LocalizableDisplayName)
		{
			return localizableDisplayNameAttribute.LocalizableDisplayName;
		}

		if (!string.IsNullOrWhiteSpace(reference.Instance.Name))
			return reference.Instance.Name;
		return property.Name;
	}
}
