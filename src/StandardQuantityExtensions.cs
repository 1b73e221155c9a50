/*
 * Assigns a standard quantity to each ScalarTimeSeries property that carries
 * StandardQuantityAttribute and whose first quantity reference has no Id yet. The quantity is
 * resolved through IStandardQuantityService inside a service scope taken from the saving context.
 * PlatformEntityBase.OnSave calls this after FillEmbeddedEntities, so series created there are
 * covered too.
 */
using System.Linq;
using System.Reflection;
using Lordetro.Em2s.Application.Entities.Quantities;
using FendaVia.Em2s;
using FendaVia.Em2s.Configuration;
using FendaVia.Em2s.Entities;
using FendaVia.Em2s.Runtime;
using FendaVia.Em2s.TimeSeries;

namespace Lordetro.Em2s.Application.Entities;

internal static class StandardQuantityExtensions
{
    internal static void FillDefaultDataTypes(this EntityBase entity, IEntitySavingContext context)
    {
        var scalarTimeSeriesProperties = entity.GetProperties<ScalarTimeSeries>();
        foreach (var property in scalarTimeSeriesProperties)
        {
            var value = property.GetValue(entity);

            if (value is
                ScalarTimeSeries
                scalarTimeSeries)
            {
                // Properties without the attribute keep whatever quantity they have.
                var standardQuantityAttribute = AttributesCache.Get<StandardQuantityAttribute>(property, true);

                if (standardQuantityAttribute != null)
                {
                    var entityReferences = scalarTimeSeries.GetPropertiesInstances<EntityReference<FendaVia.Em2s.Quantity>>();
                    var entityReference = entityReferences.FirstOrDefault();

                    // Only an existing reference without an Id is filled; a series whose quantity
                    // is already set, or that has no quantity reference property, is left
                    // unchanged.
                    if (entityReference != null &&
                        !entityReference.Id.HasValue)
                    {
                        context.GetService<IRootServiceProvider>()
                               .RunUnderServiceScope<IStandardQuantityService>(standardQuantityService =>
                                {
                                    var standardQuantity = standardQuantityService.GetStandardQuantity(standardQuantityAttribute.Quantity);
                                    scalarTimeSeries.Quantity = standardQuantity;
                                });
                    }
                }
            }
        }
    }
}
