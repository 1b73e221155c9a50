namespace Lordetro.Em2s.Application.Entities;

/// <summary>
/// Define entity icons sets
/// To use icons sets need to set js icon set path in index.html
/// ex: <script src="https://kit.fontawesome.com/YOUR_KIT_ID.js" crossorigin="anonymous"></script>
/// </summary>
public static class EntitiesIcons
{
    /// <summary>
    /// Icon class names, each combining a Font Awesome style prefix with an icon name, resolved by
    /// the icon kit loaded in the page.
    /// </summary>
    public const string QuantityIcon = "far fa-thermometer-empty";

    public const string DimensionIcon = "far fa-cube";

    public const string EquipmentIcon = "fas fa-cog";

    public const string OrganizationalEntityIcon = "fas fa-sitemap";

    public const string SiteIcon = "fas fa-university";

    /// <summary>
    /// This entry uses the long "fa-regular" style prefix where the others use the short prefixes.
    /// </summary>
    public const string TimeSeriesFolderIcon = "fa-regular fa-folder";
}
