// The start: loads the Entities module into the platform stand-in, prints what it registered, runs the
// quantities import of the two files named on the command line (by default those shipped with the module),
// logging its warnings and errors to the console, and prints the configuration tree.
using System.Reflection;
using Em2s.Platform;
using FendaVia.Em2s;
using FendaVia.Em2s.Runtime;
using Lordetro.Em2s.Application.BuildingBlocks.Modularity;
using Lordetro.Em2s.Application.Entities;
using Lordetro.Em2s.Application.Hierarchy;
using Lordetro.Em2s.Configuration.Services;
using Lordetro.Em2s.Configuration.Services.ConfigurationTree;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;

// Everything put into host.Context before Start is what the module and the import see when they
// initialise, so the registrations below must stay ahead of Start.
var host = new PlatformHost();
host.Context.Services.AddLogging(logging => logging.AddSimpleConsole());
host.Context.Services.AddSingleton(new HierarchyRootEntityRegistration(typeof(OrganizationalEntity)));
// Arguments are positional: with one argument, the dimensions come from it and the quantities from
// the Quantities.yml next to the executable.
host.Context.RegisterQuantitiesImport(options =>
{
    options.DimensionsFilePath = args.Length > 0 ? args[0] : Path.Combine(AppContext.BaseDirectory, "Dimensions.yml");
    options.QuantitiesFilePath = args.Length > 1 ? args[1] : Path.Combine(AppContext.BaseDirectory, "Quantities.yml");
});
host.Start(new BaseEntitiesModule());

// Reads the first loaded module and prints its name from its ApplicationModuleAttribute.
var module = host.Modules[0];
Console.WriteLine($"Module: {module.GetType().GetCustomAttribute<ApplicationModuleAttribute>()!.Name}");
Console.WriteLine("Configured types:");
host.Configurator.Objects.ForEach(type => Console.WriteLine($"  {type.Name}"));
Console.WriteLine("Attached properties:");
host.Configurator.AttachedProperties.ForEach(p => Console.WriteLine($"  {p.Property.Name} on {p.Target.Name}"));
Console.WriteLine("Icons:");
// Casts to the concrete container to reach IconCssClasses, so registering another implementation
// of the interface would throw here.
var icons = (EntitiesIconCssClassContainer)host.Services.GetRequiredService<IEntitiesIconCssClassContainer>();
foreach (var (type, cssClass) in icons.IconCssClasses)
    Console.WriteLine($"  {type.Name}: {cssClass}");

// Runs auto-configuration twice in a row so that the added and updated counts of both runs can be
// compared.
for (var run = 1; run <= 2; run++)
{
    var (added, updated) = host.RunAutoConfiguration();
    Console.WriteLine($"Auto-configuration run {run}: {added.Count} added, {updated.Count} updated");
    foreach (var entity in added)
        Console.WriteLine($"  added {entity.GetType().Name} {entity.Name}");
    foreach (var entity in updated)
        Console.WriteLine($"  updated {entity.GetType().Name} {entity.Name}");
}

Console.WriteLine("Standard quantities:");
foreach (var quantity in host.ConfigurationVersion.GetAll<StandardQuantity>())
{
    // When no display configuration is set, a fresh default is returned, so it prints 0 decimal
    // places and "-" for the unit.
    var display = quantity.DisplayConfiguration;
    // Two value names, for example, print as ", values 0=A; 1=B".
    Console.WriteLine($"  {quantity.Name} ({quantity.Type}): storage {quantity.Unit?.Name ?? "-"}, display {display.DisplayUnit?.Name ?? "-"}, " +
                      $"{display.DecimalPlaces} decimal places" +
                      (quantity.ValueNames.Count > 0 ? ", values " + string.Join("; ", quantity.ValueNames.Select(v => $"{v.Value}={v.Name}")) : ""));
}

Console.WriteLine("Configuration tree:");
var tree = host.BuildConfigurationTree();
// A null parent asks the tree for its top-level nodes, and depth 1 indents them by two spaces.
PrintNodes(null, 1);

void PrintNodes(ConfigurationTreeNode? parent, int depth)
{
    foreach (var node in tree.ChildrenOf(parent))
    {
        // Lists entity types in brackets only for container nodes that hold at least one type.
        var types = node is EntityContainerNode { EntityTypes.Count: > 0 } container
            ? " [" + string.Join(", ", container.EntityTypes.Select(t => t.Name)) + "]"
            : "";
        Console.WriteLine($"{new string(' ', depth * 2)}{node.DisplayName.Value}{types}");
        // Each level down adds two more spaces of indent.
        PrintNodes(node, depth + 1);
    }
}
