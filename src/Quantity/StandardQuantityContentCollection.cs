using System.Collections.ObjectModel;

namespace Lordetro.Em2s.Application.Entities.Quantity
{
    /// <summary>
    /// Represents a collection of standard quantities that are to be imported.
    /// </summary>
    internal sealed class StandardQuantityContentCollection
    {
        /// <summary>
        /// Stays null when the imported data has no quantities list, so callers must check before
        /// iterating.
        /// </summary>
        public Collection<StandardQuantityContent> Quantities { get; set; }
    }
}
