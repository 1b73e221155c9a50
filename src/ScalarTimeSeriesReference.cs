using System.Runtime.Serialization;
using FendaVia.Em2s;
using FendaVia.Em2s.TimeSeries;

namespace Lordetro.Em2s.Application.Entities
{
    /// <summary>
    ///     Scalar time series reference class
    /// </summary>
    [DataContract(Namespace = Constants.XmlNamespace)]
    public sealed class ScalarTimeSeriesReference : EntityReference<ScalarTimeSeries>
    {
        /// <summary>
        ///     Default constructor
        /// </summary>
        public ScalarTimeSeriesReference()
        {
        }

        /// <summary>
        ///     Initializes a new instance of the <see cref="ScalarTimeSeriesReference" /> class
        /// </summary>
        /// <param name="isEmbedded">Embedded flag</param>
        public ScalarTimeSeriesReference(bool isEmbedded)
            : base(isEmbedded)
        {
        }
    }
}
