using FendaVia.Em2s.TimeSeries;

namespace Lordetro.Em2s.Application.Entities;

/// <summary>
/// Sensor entity interface
/// </summary>
public interface ISensorEntity : IEquipment, IExternallyIdentifiedEntity
{
    /// <summary>
    /// Gets measure time series
    /// </summary>
    ScalarTimeSeries MeasureTimeSeries { get; }
}
