namespace Lordetro.Em2s.Application.Entities
{
	/// <summary>
	/// Helper class to create embedded scalar time series reference
	/// </summary>
	public static class EmbeddedScalarTimeSeriesReference
	{
		/// <summary>
		/// Helper method to create an embedded scalar time series reference
		/// </summary>
		public static ScalarTimeSeriesReference Create()
		{
			// The true argument marks the reference as embedded. This helper is the single place
			// that sets it.
			return new ScalarTimeSeriesReference(true);
		}
	}
}
