using Em2s.Platform;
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
}
