using System.Collections.Generic;
using System.Runtime.Serialization;
using FendaVia.Em2s;
using FendaVia.Em2s.Configuration;
using FendaVia.Em2s.TimeSeries;

namespace Lordetro.Em2s.Application.Entities
{
    /// <summary>
    /// Attached properties that can be applied to <see cref="ScalarTimeSeries"/> to add textual tags
    /// </summary>
    [LocalizableDisplayName(typeof(EntitiesResource), nameof(EntitiesResource.ScalarTimeSeriesTags))]
    [DataContract(Namespace = Constants.XmlNamespace)]
    public class ScalarTimeSeriesTags : AttachedProperty<ScalarTimeSeries>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ScalarTimeSeriesTags"/> class
        /// </summary>
        public ScalarTimeSeriesTags()
        {
            // Starts as an empty list so tag lookups and additions work on a fresh instance.
            Tags = [];
        }

        /// <summary>
        /// Tags
        /// </summary>
        [DataMember]
        [ConfigurationPersistable]
        [LocalizableDisplayName(typeof(EntitiesResource), nameof(EntitiesResource.ScalarTimeSeriesTags_Tags))]
        public IList<string> Tags { get; set; }
    }
}
