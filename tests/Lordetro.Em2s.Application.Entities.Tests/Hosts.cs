using Em2s.Platform;
using FendaVia.Em2s.Runtime;
using Lordetro.Em2s.Application.Entities;
using Lordetro.Em2s.Application.Hierarchy;
using Microsoft.Extensions.DependencyInjection;

namespace Lordetro.Em2s.Application.Entities.Tests;

/// <summary>Starts the Entities module in the platform stand-in, as the start does.</summary>
internal static class Hosts
{
    public static PlatformHost Start(Action<PlatformHost>? beforeStart = null)
    {
        var host = new PlatformHost();
        host.Context.Services.AddSingleton(new HierarchyRootEntityRegistration(typeof(OrganizationalEntity)));
        beforeStart?.Invoke(host);
        return host.Start(new BaseEntitiesModule());
    }

    /// <summary>Starts with the quantities import of the two files.</summary>
    public static PlatformHost StartWithImport(string dimensionsFilePath, string quantitiesFilePath) =>
        Start(host => host.Context.RegisterQuantitiesImport(options =>
        {
            options.DimensionsFilePath = dimensionsFilePath;
            options.QuantitiesFilePath = quantitiesFilePath;
        }));

    /// <summary>Starts with the import of the dimensions and quantities files shipped with the module.</summary>
    public static PlatformHost StartWithShippedQuantities() =>
        StartWithImport(Path.Combine(AppContext.BaseDirectory, "Dimensions.yml"), Path.Combine(AppContext.BaseDirectory, "Quantities.yml"));

    /// <summary>Writes the text to a new temporary file and gives its path.</summary>
    public static string WriteFile(string text)
    {
        var path = Path.Combine(Path.GetTempPath(), $"em2s-{Guid.NewGuid():N}.yml");
        File.WriteAllText(path, text);
        return path;
    }
}
