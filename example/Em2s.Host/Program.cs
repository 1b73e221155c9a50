// The start: loads the Entities module into the platform stand-in and prints what it registered.
using System.Reflection;
using Em2s.Platform;
using Lordetro.Em2s.Application.BuildingBlocks.Modularity;
using Lordetro.Em2s.Application.Entities;
using Lordetro.Em2s.Application.Hierarchy;
using Lordetro.Em2s.Configuration.Services;
using Microsoft.Extensions.DependencyInjection;

var host = new PlatformHost();
host.Context.Services.AddSingleton(new HierarchyRootEntityRegistration(typeof(OrganizationalEntity)));
host.Start(new BaseEntitiesModule());

var module = host.Modules[0];
Console.WriteLine($"Module: {module.GetType().GetCustomAttribute<ApplicationModuleAttribute>()!.Name}");
Console.WriteLine("Configured types:");
host.Configurator.Objects.ForEach(type => Console.WriteLine($"  {type.Name}"));
Console.WriteLine("Attached properties:");
host.Configurator.AttachedProperties.ForEach(p => Console.WriteLine($"  {p.Property.Name} on {p.Target.Name}"));
Console.WriteLine("Icons:");
var icons = (EntitiesIconCssClassContainer)host.Services.GetRequiredService<IEntitiesIconCssClassContainer>();
foreach (var (type, cssClass) in icons.IconCssClasses)
    Console.WriteLine($"  {type.Name}: {cssClass}");
