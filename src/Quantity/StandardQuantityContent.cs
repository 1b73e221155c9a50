namespace Lordetro.Em2s.Application.Entities.Quantity
{
    /// <summary>
    /// Represents a standard quantity that is to be imported.
    /// </summary>
    internal sealed class StandardQuantityContent
    {
        /// <summary>
        /// Property names mirror the keys of the imported quantities data, so renaming one stops
        /// that field from being read.
        /// </summary>
        public string Name { get; set; }
        public string EnumIdentifier { get; set; }
        public string Mnemonic { get; set; }

        /// <summary>
        /// The unique identifier for the standard quantity.
        /// </summary>
        public string Guid { get; set; }
        /// <summary>
        /// StorageUnit and DisplayUnit are read as plain strings here and matched to units only
        /// after loading.
        /// </summary>
        public string StorageUnit { get; set; }
        public int DecimalPlaces { get; set; }
        public string DisplayUnit { get; set; }
        public string Symbol { get; set; }
        public string ValuesName { get; set; }
    }
}
