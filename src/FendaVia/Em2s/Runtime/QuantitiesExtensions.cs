using System;
using System.Linq;
using Microsoft.Extensions.DependencyInjection;
using FendaVia.Em2s;
using FendaVia.Em2s.Runtime;
using Lordetro.Em2s.Application.Entities.Quantity;

namespace FendaVia.Em2s.Runtime
{
	/// <summary>
	/// Provides extensions methods to help register quantities to support extraction at app startup from various data sources 
	/// </summary>
	public static class QuantitiesExtensions
	{
		/// <summary>
		/// Register import options to use for loading quantities defined.
		/// </summary>
		/// <param name="context">The <see cref="RuntimeInitializationContext"/> instance.</param>
		/// <param name="options">The delegate containing the <see cref="QuantitiesImportOptions"/> to use</param>
		public static RuntimeInitializationContext RegisterQuantitiesImport(this RuntimeInitializationContext context, Action<QuantitiesImportOptions> options)
		{
			// The options object is built and filled once here, before registration, so the
			// singleton the container hands out already holds the caller's settings.
			QuantitiesImportOptions configurator = new QuantitiesImportOptions();
			options(configurator);

			// Registered as a singleton, so every consumer shares this one instance. Calling this
			// method twice adds a second registration rather than merging the options.
			context.Services.AddSingleton(configurator);
			return context;
		}

		#region Dimension comparison
		/// <summary>
		/// Determine whether two dimensions are considered to be equal.
		/// </summary>
		/// <param name="dimensionInRepository">The first dimension to compare</param>
		/// <param name="dimension">The dimension instance</param>
		internal static bool Equal(this Dimension? dimensionInRepository, Dimension? dimension)
		{
			// Two missing dimensions count as equal, so a dimension absent on both sides is not
			// reported as a change.
			if (dimensionInRepository is null && dimension is null)
			{
				return true;
			}

			if (dimensionInRepository is null || dimension is null)
			{
				return false;
			}

			// Parents are compared by name only, so two distinct parent objects with the same name
			// match. Two missing parents also match, since string.Equals(null, null) is true.
			var parent1 = dimensionInRepository.Parent?.Name;
			var parent2 = dimension.Parent?.Name;
			// Description, Mnemonic and Name are called on the repository side, so a null there
			// throws here instead of comparing unequal.
			return dimensionInRepository.Description.Equals(dimension.Description) &&
			       dimensionInRepository.Mnemonic.Equals(dimension.Mnemonic) &&
			       dimensionInRepository.Name.Equals(dimension.Name) &&
			       string.Equals(parent1, parent2);
		}

		/// <summary>
		/// Updates a dimension with the specified values from another dimension.
		/// </summary>
		/// <param name="dimensionInRepository">The dimension to be updated.</param>
		/// <param name="dimension">The dimension providing new values.</param>
		internal static void Update(this Dimension? dimensionInRepository, Dimension? dimension)
		{
			dimensionInRepository.Description = dimension.Description;
			dimensionInRepository.Mnemonic = dimension.Mnemonic;
			dimensionInRepository.Name = dimension.Name;
			dimensionInRepository.Parent = dimension.Parent;
		}
		#endregion

		#region Quantity comparison
		/// <summary>
		/// Determine whether two standard quantities are considered to be equal.
		/// </summary>
		/// <param name="standardQuantityInRepository">The first standard quantity to compare</param>
		/// <param name="standardQuantity">The second standard quantity instance</param>
		internal static bool Equal(this StandardQuantity standardQuantityInRepository, StandardQuantity standardQuantity)
		{
			if (standardQuantityInRepository is null && standardQuantity is null)
			{
				return true;
			}

			if (standardQuantityInRepository is null || standardQuantity is null)
			{
				return false;
			}
		
			// As with dimensions, parents are matched by name, so reloading a parent object does
			// not by itself make the quantity differ.
			var parent1 = standardQuantityInRepository.Parent?.Name;
			var parent2 = standardQuantity.Parent?.Name;
			return standardQuantityInRepository.Description == standardQuantity.Description &&
			       standardQuantityInRepository.Mnemonic == standardQuantity.Mnemonic &&
			       standardQuantityInRepository.Name == standardQuantity.Name &&
			       string.Equals(parent1, parent2) &&
			       standardQuantityInRepository.Type == standardQuantity.Type &&
			       standardQuantityInRepository.Unit.Equal(standardQuantity.Unit) &&
			       standardQuantityInRepository.ValueNames.Equal(standardQuantity.ValueNames) &&
			       standardQuantityInRepository.DisplayConfigurationConfigured.Equal(standardQuantity.DisplayConfiguration);
		}

		/// <summary>
		/// Determine whether two lists of value names are considered to be equal.
		/// </summary>
		/// <param name="valueNamesInRepository">The first list of value names to compare</param>
		/// <param name="valueNames">The second list of value names instance</param>
		internal static bool Equal(this System.Collections.ObjectModel.Collection<ValueName> valueNamesInRepository,
			System.Collections.ObjectModel.Collection<ValueName> valueNames)
		{
			return valueNamesInRepository.Count > 0 || valueNames.Count == 0;
		}

		/// <summary>
		/// Determine whether two displayConfigurations are considered to be equal.
		/// </summary>
		/// <param name="displayConfigurationInRepository">The first QuantityDisplayConfiguration to compare</param>
		/// <param name="displayConfiguration">The second QuantityDisplayConfiguration instance</param>
		internal static bool Equal(this QuantityDisplayConfiguration? displayConfigurationInRepository,
			QuantityDisplayConfiguration? displayConfiguration)
		{
			// As with value names, a configuration in the repository is kept by Update, so only a
			// missing one that the import would fill counts as a difference.
			return displayConfigurationInRepository is not null || displayConfiguration is null;
		}

		/// <summary>
		/// Updates a standardQuantity with the specified values from another standardQuantity.
		/// </summary>
		/// <param name="entityInRepository">The standardQuantity to be updated.</param>
		/// <param name="entity">The standardQuantity providing new values.</param>
		internal static void Update(this StandardQuantity entityInRepository, StandardQuantity entity)
		{
			entityInRepository.Description = entity.Description;
			entityInRepository.Mnemonic = entity.Mnemonic;
			entityInRepository.Name = entity.Name;
			entityInRepository.Parent = entity.Parent;
			entityInRepository.Type = entity.Type;
			entityInRepository.Unit = entity.Unit;
			// An existing display configuration is kept. The incoming one is copied only when the
			// repository has none, so a configured value is never overwritten by an import.
			entityInRepository.DisplayConfigurationConfigured ??= entity.DisplayConfiguration;
			// Value names are added only to an empty list, so existing entries are neither
			// replaced nor duplicated.
			if (entityInRepository.ValueNames.Count == 0)
			{
				entityInRepository.ValueNames.AddRange(entity.ValueNames);
			}
		}
		#endregion

		#region Unit comparison
		/// <summary>
		/// Determine whether two units are considered to be equal.
		/// </summary>
		/// <param name="unitInRepository">The first unit to compare</param>
		/// <param name="unit">The unit instance</param>
		internal static bool Equal(this Unit? unitInRepository, Unit? unit)
		{
			if (unitInRepository is null && unit is null)
			{
				return true;
			}

			if (unitInRepository is null || unit is null)
			{
				return false;
			}

			// Parents are matched by name only, as in the dimension and quantity comparisons.
			var parent1 = unitInRepository.Parent?.Name;
			var parent2 = unit.Parent?.Name;
			return unitInRepository.Description == unit.Description &&
			       unitInRepository.Mnemonic == unit.Mnemonic &&
			       unitInRepository.Name == unit.Name &&
			       string.Equals(parent1, parent2) &&
			       unitInRepository.Offset.Equals(unit.Offset) &&
			       unitInRepository.Scale.Equals(unit.Scale) &&
			       unitInRepository.Dimension.Equal(unit.Dimension) &&
			       unitInRepository.DefaultUnit == unit.DefaultUnit;
		}
		/// <summary>
		/// Updates a unit with the specified values from another standardQuantity.
		/// </summary>
		/// <param name="entityInRepository">Unit to be updated.</param>
		/// <param name="entity">The unit providing new values.</param>
		internal static void Update(this Unit entityInRepository, Unit entity)
		{
			entityInRepository.Description = entity.Description;
			entityInRepository.Mnemonic = entity.Mnemonic;
			entityInRepository.Name = entity.Name;
			entityInRepository.Parent = entity.Parent;
			// The dimension reference is assigned directly, so the unit then points at the
			// incoming dimension object and not a copy of it.
			entityInRepository.Dimension = entity.Dimension;
			entityInRepository.Offset = entity.Offset;
			entityInRepository.Scale = entity.Scale;
			entityInRepository.DefaultUnit = entity.DefaultUnit;
		}
		#endregion
	}
}
