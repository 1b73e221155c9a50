/*
 * Holds one string constant, "Entities", excluded from code-coverage measurement.
 */
using System.Diagnostics.CodeAnalysis;

namespace Lordetro.Em2s.Application.Entities.Configuration;

[ExcludeFromCodeCoverage]
public static class BaseEntitiesConfigurationTreeNodes
{
    public const string Entities = "Entities";
}
