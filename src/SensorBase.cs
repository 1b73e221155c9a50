using System.Runtime.Serialization;
using FendaVia.Em2s;
using FendaVia.Em2s.TimeSeries;

namespace Lordetro.Em2s.Application.Entities
{
    /// <summary>
    ///     Base class for sensors
    /// </summary>
    [LocalizableDisplayName(typeof(EntitiesResource), nameof(EntitiesResource.SensorBase))]
    [DataContract(Name = nameof(SensorBase), Namespace = Constants.XmlNamespace)]
    public abstract class SensorBase : Equipment, ISensorEntity
    {
        /// <summary>
        /// Gets the measured scalar time series
        /// </summary>
        /// <value>Scalar time series containing measured data</value>
        public abstract ScalarTimeSeries MeasureTimeSeries { get; }
    }
}
