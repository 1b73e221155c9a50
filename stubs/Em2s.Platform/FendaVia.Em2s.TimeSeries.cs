// Stands in for the platform that loads the Entities module; the real platform can't be had here.
// Namespace FendaVia.Em2s.TimeSeries: time series and their sources.
namespace FendaVia.Em2s.TimeSeries;

/// <summary>Base of all time series.</summary>
public abstract class TimeSeriesBase : EntityBase
{
}

/// <summary>A time series of numbers, measuring a quantity.</summary>
public class ScalarTimeSeries : TimeSeriesBase
{
    /// <summary>The reference to the measured quantity.</summary>
    public EntityReference<Quantity> QuantityReference { get; set; } = new();

    /// <summary>The measured quantity.</summary>
    public Quantity? Quantity
    {
        get => QuantityReference.Instance;
        set => QuantityReference.Instance = value;
    }
}

/// <summary>Maps a scalar time series attached to an entity.</summary>
public class AttachedScalarTimeSeriesMapping
{
}

/// <summary>Where a time series' values come from.</summary>
public class TimeSeriesSource<T>
{
    public TimeSeriesSourceDefaultValue<T>? SourceDefaultValue { get; set; }
    public TimeSpan? SamplingInterval { get; set; }
}

/// <summary>The value a source gives when it has none.</summary>
public class TimeSeriesSourceDefaultValue<T>
{
    public T? Value { get; set; }
}
