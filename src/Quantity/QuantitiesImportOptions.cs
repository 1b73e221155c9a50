namespace Lordetro.Em2s.Application.Entities.Quantity
{
    /// <summary>
    /// Provides options for importing quantities from files.
    /// </summary>
    public class QuantitiesImportOptions
    {
        /// <summary>
        /// Gets or sets the file path to the dimensions file.
        /// </summary>
        public string DimensionsFilePath { get; set; }

        /// <summary>
        /// Gets or sets the file path to the quantities file.
        /// </summary>
        public string QuantitiesFilePath { get; set; }
    }
}
