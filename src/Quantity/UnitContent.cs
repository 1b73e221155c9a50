namespace Lordetro.Em2s.Application.Entities.Quantity
{
    /// <summary>
    /// Represents a standard unit that is to be imported.
    /// </summary>
    internal sealed class UnitContent
    {
        /// <summary>
        /// The name of the unit.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Abbreviated version of the name of the unit.
        /// </summary>
        public string Mnemonic { get; set; }

        /// <summary>
        /// The unique identifier for the unit.
        /// </summary>
        public string Guid { get; set; }

        /// <summary>
        /// If this unit is relative, the offset from the origin to
        /// the zero of this unit.
        /// </summary>
        public string Offset { get; set; }

        /// <summary>
        /// How many units of this type can be fitted into the related unit
        /// if the offset is known to be zero.
        /// </summary>
        public string Scale { get; set; }

        /// <summary>
        /// A symbol for this unit.
        /// </summary>
        public string Symbol { get; set; }

        /// <summary>
        /// If true only one unit of a type can use this quantity
        /// Offset and Scale do not apply.  If false this is a relative unit
        /// </summary>
        public bool ReferenceUnit { get; set; }
    }
}
