namespace Lordetro.Em2s.Application.Entities;

/// <summary>
/// Constants shared by the module's types
/// </summary>
public static class Constants
{
	/// <summary>
	/// XML namespace of the module's data contracts
	/// </summary>
	public const string XmlNamespace = "http://schemas.vendor.example/em2s/application/1.0.0";
}
