using System.Runtime.Serialization;
using FendaVia.Em2s;

namespace Lordetro.Em2s.Application.Entities;

/// <summary>
///     Entity that organize a time series that can have child elements
/// </summary>
[LocalizableDisplayName(typeof(EntitiesResource), nameof(EntitiesResource.TimeSeriesFolder))]
[DataContract(Name = nameof(TimeSeriesFolder), Namespace = Constants.XmlNamespace)]
public class TimeSeriesFolder : PlatformEntityBase
{
    /// <summary>
    ///     Default constructor
    /// </summary>
    public TimeSeriesFolder()
    {
    }
}
