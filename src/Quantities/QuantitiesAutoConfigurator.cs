/*
 * Imports dimensions, units and standard quantities from the YAML files named by each import
 * option, and adds or updates them by Id in the auto-configured version. The first successful
 * Configure call reads the files into three caches keyed by lower-cased name: dimensions with
 * their units from every option first, then quantities, which resolve their display and storage
 * units from the unit cache. Later calls reuse the caches without rereading. Each call then pushes
 * dimensions, units and quantities through one add-or-update routine that skips entities equal to
 * the stored ones. Invalid entries are logged and skipped, while file, parse and duplicate-name
 * failures surface as InvalidOperationException.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.IO;
using Lordetro.Em2s.Application.Entities.Quantity;
using Microsoft.Extensions.Logging;
using FendaVia.Em2s;
using FendaVia.Em2s.Configuration;
using FendaVia.Em2s.Runtime;
using YamlDotNet.Serialization;
using DimensionContent = Lordetro.Em2s.Application.Entities.Quantity.DimensionContent;
using DimensionContentCollection = Lordetro.Em2s.Application.Entities.Quantity.DimensionContentCollection;
using StandardQuantityContent = Lordetro.Em2s.Application.Entities.Quantity.StandardQuantityContent;
using StandardQuantityContentCollection = Lordetro.Em2s.Application.Entities.Quantity.StandardQuantityContentCollection;
using UnitContent = Lordetro.Em2s.Application.Entities.Quantity.UnitContent;

namespace Lordetro.Em2s.Application.Entities.Quantities;

[SuppressMessage("ReSharper", "ArrangeAccessorOwnerBody")]
internal class QuantitiesAutoConfigurator : IConfigurationVersionAutoConfigurator
{
    /// <summary>
    /// Maps lower-cased names to entities built from the files; the three caches live as long as
    /// this instance and are kept across Configure calls.
    /// </summary>
    private readonly ConcurrentDictionary<string, StandardQuantity> cachedStandardQuantity =
        new ConcurrentDictionary<string, StandardQuantity>();

    private readonly ConcurrentDictionary<string, Unit> cachedUnit =
        new ConcurrentDictionary<string, Unit>();

    private readonly ConcurrentDictionary<string, Dimension> cachedDimension =
        new ConcurrentDictionary<string, Dimension>();

    private readonly IEnumerable<QuantitiesImportOptions> quantitiesImportOptions;
    private readonly ILogger<QuantitiesAutoConfigurator> logger;

    /// <summary>
    /// Set only after both load passes finish. If loading throws, it stays false and the next call
    /// rereads the files; entries cached earlier with the same Id are then replaced rather than
    /// reported as duplicates.
    /// </summary>
    private bool loaded;

    // The dimensions file of the option whose quantities are being imported, named in the warning
    // for an unknown unit.
    private string? dimensionsFilePath;

    /// <summary>
    ///     Initializes a new instance of the <see cref="QuantitiesAutoConfigurator" /> class
    /// </summary>
    /// <param name="quantitiesImportOptions">
    ///     Instance of the configuration for the importation of quantities and units from external Yaml files
    /// </param>
    /// <param name="logger">Logger for quantities related operations</param>
    public QuantitiesAutoConfigurator(IEnumerable<QuantitiesImportOptions> quantitiesImportOptions, ILogger<QuantitiesAutoConfigurator> logger)
    {
        this.quantitiesImportOptions = quantitiesImportOptions;
        this.logger = logger;
    }

    /// <inheritdoc />
    public void Configure(IAutoConfigurationVersionContext context)
    {
        if (!loaded)
        {
            // Dimensions, which carry their units, load from every option before any quantities,
            // because quantities look up their display and storage units in the unit cache.
            foreach (var importOption in quantitiesImportOptions)
            {
                LoadDimensions(importOption.DimensionsFilePath);
            }

            foreach (var importOption in quantitiesImportOptions)
            {
                // Set before each quantities file so that an unknown-unit warning names the
                // dimensions file of the same option, even though the unit cache holds units from
                // every option.
                dimensionsFilePath = importOption.DimensionsFilePath;
                LoadStandardQuantities(importOption.QuantitiesFilePath);
            }

            loaded = true;
        }

        // Dimensions go first, then units, then quantities: units refer to their dimension and
        // quantities refer to their units.
        cachedDimension.Values.ForEach(dimension =>
        {
            AddOrUpdateDimensionByGuid(context, dimension);
        });

        cachedUnit.Values.ForEach(unit =>
        {
            AddOrUpdateUnitByGuid(context, unit);
        });

        cachedStandardQuantity.Values.ForEach(quantity =>
        {
            AddOrUpdateStandardQuantityByGuid(context, quantity);
        });
    }

	/// <summary>
	/// Looks up the stored entity with the same Id. When none exists, the cached entity itself is
	/// added. When the comparator finds the two equal, nothing is done. Otherwise the stored entity
	/// is updated from the cached one, and that stored instance is what gets passed to
	/// UpdateEntity.
	/// </summary>
	private static void AddOrUpdateEntityByGuid<TEntity>(IAutoConfigurationVersionContext context,
	                                                     TEntity entity,
	                                                     Func<TEntity, TEntity, bool> entityComparator,
	                                                     Action<TEntity, TEntity> entityUpdater)
		where TEntity : EntityBase
    {
        var entityToUpdate = context.Entities.TryGet<TEntity>(entity.Id);

        if (entityToUpdate == null)
        {
            context.AddEntity(entity);
            return;
        }

        if (entityComparator(arg1: entityToUpdate, arg2: entity)) return;

        // Gestion des propriétés de l'entité
        entityUpdater(arg1: entityToUpdate, arg2: entity);

        context.UpdateEntity(entityToUpdate);
    }

	private static void AddOrUpdateUnitByGuid(IAutoConfigurationVersionContext context, Unit entity)
	{
		AddOrUpdateEntityByGuid(context: context,
		                        entity: entity,
		                        entityComparator: (e0, e1) => e0.Equal(e1),
		                        entityUpdater: (e0, e1) => e0.Update(e1));
	}

	private static void AddOrUpdateDimensionByGuid(IAutoConfigurationVersionContext context, Dimension entity)
	{
		AddOrUpdateEntityByGuid(context: context,
		                        entity: entity,
		                        entityComparator: (e0, e1) => e0.Equal(e1),
		                        entityUpdater: (e0, e1) => e0.Update(e1));
	}

	private static void AddOrUpdateStandardQuantityByGuid(IAutoConfigurationVersionContext context,
	                                                      StandardQuantity entity)
	{
		AddOrUpdateEntityByGuid(context: context,
		                        entity: entity,
		                        entityComparator: (e0, e1) => e0.Equal(e1),
		                        entityUpdater: (e0, e1) => e0.Update(e1));
	}

	/// <summary>
	/// A blank path means the option has no such file and is skipped silently. Any failure in
	/// opening, deserializing or building is wrapped in an InvalidOperationException carrying the
	/// given message. This includes a DuplicateNameException raised by the caches inside the
	/// builder.
	/// </summary>
	private static void LoadEntities<TEntityCollection>(string filePath,
                                                        Action<TEntityCollection> builder,
                                                        string errorMessage)
    {
        if (string.IsNullOrWhiteSpace(filePath))
        {
            return;
        }

        var deserializer = new DeserializerBuilder().Build();

        try
        {
            using var stream = File.OpenRead(path: filePath);
            using TextReader textReader = new StreamReader(stream);
            var collection = deserializer.Deserialize<TEntityCollection>(textReader);
            builder(collection);
        }
        catch (Exception e)
        {
            throw new InvalidOperationException(message: errorMessage, innerException: e);
        }
    }

    /// <summary>
    /// Keys are lower-cased, so "Meter" and "meter" collide. A new name is added. A name already
    /// cached with the same Id is overwritten by the newer entity, for example when a later file
    /// repeats an entry. The same name with a different Id throws DuplicateNameException, formatted
    /// with the lower-cased name.
    /// </summary>
    private static void TryAddOrUpdateCache<T>(IDictionary<string, T> cache, T entity, string duplicateMessage)
        where T : EntityBase
    {
        var name = entity.Name.ToLower();
        if (cache.TryAdd(key: name, value: entity)) return;

        if (!cache.TryGetValue(key: name, value: out var oldValue)) return;

        if (oldValue.Id.Equals(entity.Id))
            cache[key: name] = entity;
        else throw new DuplicateNameException(string.Format(format: duplicateMessage, arg0: name));
    }

    private void LoadDimensions(string dimensionsFilePath)
    {
        LoadEntities<DimensionContentCollection>(filePath: dimensionsFilePath, builder: BuildDimensions,
                                                 errorMessage: string.Format(format: EntitiesResource.ErrorInDimensionFile,
                                                                             arg0: dimensionsFilePath));
    }

    private void LoadStandardQuantities(string quantitiesFilePath)
    {
        LoadEntities<StandardQuantityContentCollection>(filePath: quantitiesFilePath, builder: BuildStandardQuantities,
                                                        errorMessage: string.Format(format: EntitiesResource.ErrorInQuantityFile,
                                                                                    arg0: quantitiesFilePath));
    }

    /// <summary>
    /// An invalid dimension Guid drops the dimension together with all its units. Each unit is
    /// built and cached before the dimension, and each one refers to this dimension instance.
    /// </summary>
    private void BuildDimension(DimensionContent content)
    {
        if (!ValidateDimension(content)) return;
        var dimension = new Dimension(name: content.Name)
        {
	        Mnemonic = content.Mnemonic ?? string.Empty,
	        Id = Guid.Parse(content.Guid)
        };

        if (content.Units != null)
        {
            foreach (var unit in content.Units)
            {
                BuildUnit(content: unit, dimension: dimension);
            }
        }

        TryAddOrUpdateCache(cache: cachedDimension, entity: dimension,
                            duplicateMessage: EntitiesResource.DuplicateDimensionInYamlFile);
    }

    /// <summary>
    /// ValidateQuantity has already checked that any named display or storage unit is in the cache,
    /// so the unit lookups below cannot miss. A null unit name leaves that unit null.
    /// </summary>
    private void BuildStandardQuantity(StandardQuantityContent quantity)
    {
        if (!ValidateQuantity(quantity)) return;

        var standardQuantity = new StandardQuantity
        {
	        Id = Guid.Parse(quantity.Guid),
	        Type = quantity.EnumIdentifier,
	        Name = quantity.Name,
	        Mnemonic = quantity.Mnemonic ?? string.Empty,
	        DisplayConfiguration = new QuantityDisplayConfiguration
	        {
		        DecimalPlaces = quantity.DecimalPlaces,
		        DisplayUnit = quantity.DisplayUnit == null ? null : cachedUnit[quantity.DisplayUnit.ToLower()]
	        },
	        Symbol = quantity.Symbol ?? string.Empty,
	        Unit = quantity.StorageUnit == null ? null : cachedUnit[quantity.StorageUnit.ToLower()]
        };

        // ValuesName holds "number=name" pairs separated by ';'. For example, "0 = Off;1 = On"
        // adds ValueName(0, "Off") and ValueName(1, "On"). A number outside 0 to 255, a pair
        // without '=', or a trailing ';' makes parsing throw. That is logged as an error and the
        // whole quantity is dropped without being cached.
        if (quantity.ValuesName?.Length > 0)
        {
            try
            {
                foreach (var declaredValueName in quantity.ValuesName.Split(';'))
                {
                    var stateNumberAndName = declaredValueName.Split('=');
                    standardQuantity.ValueNames.Add(item: new ValueName(value: byte.Parse(stateNumberAndName[0].Trim()),
                                                                        name: stateNumberAndName[1].Trim()));
                }
            }
            catch
            {
                logger.LogError(message: string.Format(EntitiesResource.ValueNamesError, quantity.ValuesName));
                return;
            }
        }

        TryAddOrUpdateCache(cache: cachedStandardQuantity, entity: standardQuantity,
                            duplicateMessage: EntitiesResource.DuplicateQuantityInYamlFile);
    }

    /// <summary>
    /// Scale and offset are parsed exactly as ValidateUnit checked them, with invariant culture and
    /// NumberStyles.Any, so "0.001" gives 0.001 whatever the machine culture. ReferenceUnit from
    /// the file becomes the unit's DefaultUnit.
    /// </summary>
    private void BuildUnit
    (
        UnitContent content, Dimension dimension)
    {
        if (!ValidateUnit(content)) return;

        var unit = new Unit(dimension: dimension,
                            name: content.Name,
                            mnemonic: string.Empty,
                            symbol: content.Symbol ?? string.Empty,
                            scale: double.Parse(s: content.Scale, style: NumberStyles.Any, provider: CultureInfo.InvariantCulture),
                            offset: double.Parse(s: content.Offset, style: NumberStyles.Any, provider: CultureInfo.InvariantCulture))
        {
	        Id = Guid.Parse(content.Guid),
	        DefaultUnit = content.ReferenceUnit,
	        Mnemonic = content.Mnemonic ?? string.Empty
        };

        TryAddOrUpdateCache(cache: cachedUnit, entity: unit,
                            duplicateMessage: EntitiesResource.DuplicateUnitInYamlFile);
    }

    /// <summary>
    /// Each validator logs a warning and returns false at the first bad field, so the caller skips
    /// that entry instead of failing the whole file.
    /// </summary>
    private bool ValidateDimension(DimensionContent content)
    {
        if (!Guid.TryParse(content.Guid, out _))
        {
            logger.LogWarning(message: string.Format(format: EntitiesResource.GuidError, arg0: content.Guid));
            return false;
        }

        return true;
    }

    private bool ValidateQuantity(StandardQuantityContent quantity)
    {
        if (!Guid.TryParse(quantity.Guid, out _))
        {
            logger.LogWarning(message: string.Format(format: EntitiesResource.GuidError, arg0: quantity.Guid));
            return false;
        }

        // Unit names are compared lower-cased, like the cache keys. Because every option's
        // dimensions load before any quantities, a unit from any dimensions file is found here.
        if (quantity.DisplayUnit != null && !cachedUnit.Keys.Contains(quantity.DisplayUnit.ToLower()))
        {
            logger.LogWarning(message: string.Format(format: EntitiesResource.UnknownUnit, arg0: quantity.DisplayUnit,
                                                     arg1: Path.GetFileNameWithoutExtension(dimensionsFilePath)));
            return false;
        }

        if (quantity.StorageUnit != null && !cachedUnit.Keys.Contains(quantity.StorageUnit.ToLower()))
        {
            logger.LogWarning(message: string.Format(format: EntitiesResource.UnknownUnit, arg0: quantity.StorageUnit,
                                                     arg1: Path.GetFileNameWithoutExtension(dimensionsFilePath)));
            return false;
        }

        return true;
    }

    private bool ValidateUnit(UnitContent content)
    {
        if (!Guid.TryParse(content.Guid, out _))
        {
            logger.LogWarning(message: string.Format(format: EntitiesResource.GuidError, arg0: content.Guid));
            return false;
        }

        // A missing Scale or Offset also fails TryParse, so such a unit is skipped with a warning.
        if (!double.TryParse(s: content.Scale, style: NumberStyles.Any, provider: CultureInfo.InvariantCulture,
                             result: out _))
        {
            logger.LogWarning(message: string.Format(format: EntitiesResource.DoubleError, arg0: content.Scale));
            return false;
        }

        if (!double.TryParse(s: content.Offset, style: NumberStyles.Any, provider: CultureInfo.InvariantCulture,
                             result: out _))
        {
            logger.LogWarning(message: string.Format(format: EntitiesResource.DoubleError, arg0: content.Offset));
            return false;
        }

        return true;
    }

    /// <summary>
    /// A file that deserializes to null, or that has no dimension list, adds nothing.
    /// </summary>
    private void BuildDimensions(DimensionContentCollection dimensions)
    {
        if (dimensions?.Dimensions == null) return;
        dimensions.Dimensions.ForEach(BuildDimension);
    }

    /// <summary>
    /// A file that deserializes to null, or that has no quantity list, adds nothing.
    /// </summary>
    private void BuildStandardQuantities(StandardQuantityContentCollection quantities)
    {
        if (quantities?.Quantities == null) return;
        quantities.Quantities.ForEach(BuildStandardQuantity);
    }
}
