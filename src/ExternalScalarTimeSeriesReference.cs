namespace Lordetro.Em2s.Application.Entities
{
	/// <summary>
	///     Helpers to create external scalar time series reference
	/// </summary>
	public static class ExternalScalarTimeSeriesReference
	{
		/// <summary>
		///     Creates an external scalar time series reference
		/// </summary>
		/// <returns>A scalar time series reference that is not embedded</returns>
		public static ScalarTimeSeriesReference Create()
		{
			// Passing false marks the reference as external, so save-time filling leaves it alone.
			return new ScalarTimeSeriesReference(false);
		}
	}
}
