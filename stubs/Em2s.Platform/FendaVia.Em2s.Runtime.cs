// Stands in for the platform that loads the Entities module; the real platform can't be had here.
// Namespace FendaVia.Em2s.Runtime: what a module is given when it starts.
using Microsoft.AspNetCore.Builder;
using Microsoft.Extensions.DependencyInjection;

namespace FendaVia.Em2s.Runtime;

/// <summary>What a module registers into while the platform initialises it.</summary>
public sealed class RuntimeInitializationContext
{
    public RuntimeInitializationContext(IServiceCollection services) => Services = services;

    public IServiceCollection Services { get; }

    public RuntimeFeatures Features { get; } = new();
}

/// <summary>The option objects of the platform's features, one per type.</summary>
public sealed class RuntimeFeatures
{
    private readonly Dictionary<Type, object> options = [];

    /// <summary>The options of type <typeparamref name="T"/>, created on first use.</summary>
    public T Get<T>() where T : class, new()
    {
        if (!options.TryGetValue(typeof(T), out var value))
            options[typeof(T)] = value = new T();
        return (T)value;
    }
}

/// <summary>What a module is given to configure the application pipeline.</summary>
public sealed class ApplicationPipelineConfigurationContext
{
    public ApplicationPipelineConfigurationContext(IApplicationBuilder applicationBuilder) => ApplicationBuilder = applicationBuilder;

    public IApplicationBuilder ApplicationBuilder { get; }
}

/// <summary>Runs work on services of a scope of the root container.</summary>
public interface IRootServiceProvider
{
    void RunUnderServiceScope<T>(Action<T> action) where T : notnull;
}

internal sealed class RootServiceProvider : IRootServiceProvider
{
    private readonly IServiceProvider root;

    public RootServiceProvider(IServiceProvider root) => this.root = root;

    public void RunUnderServiceScope<T>(Action<T> action) where T : notnull
    {
        using var scope = root.CreateScope();
        action(scope.ServiceProvider.GetRequiredService<T>());
    }
}
