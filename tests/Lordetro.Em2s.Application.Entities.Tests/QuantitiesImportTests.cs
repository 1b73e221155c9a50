/*
 * Tests the quantities import that auto-configuration runs. YAML dimensions and quantities files
 * become Dimension, Unit and StandardQuantity entities in the configuration version, and
 * RunAutoConfiguration returns what it added and what it updated. Temperature is a minimal
 * dimensions file with one reference unit, and Quantity yields one item of a quantities list.
 * Tests join these with more YAML and write the text with Hosts.WriteFile. The cases cover the
 * shipped files, skipping single bad items, units shared across registrations, fatal errors that
 * name the file, and repeated runs.
 */
using FendaVia.Em2s;
using FendaVia.Em2s.Runtime;

namespace Lordetro.Em2s.Application.Entities.Tests;

public class QuantitiesImportTests
{
    /// <summary>
    /// The blank line before the closing quotes ends the text with a newline, so YAML appended
    /// after it starts on a fresh line. The closing indent is removed, which leaves Dimensions at
    /// column zero.
    /// </summary>
    private const string Temperature = """
        Dimensions:
          - Name: Temperature
            Guid: 6f1c2a40-3b7e-4d21-9a55-0c7e1d2b3a01
            Units:
              - Name: Kelvin
                Guid: 6f1c2a40-3b7e-4d21-9a55-0c7e1d2b3a11
                Scale: 1
                Offset: 0
                ReferenceUnit: true

        """;

    /// <summary>
    /// Gives an item indented two spaces, so it sits under a "Quantities:" line. ValuesName is
    /// quoted so that YAML reads it as one string.
    /// </summary>
    private static string Quantity(string name, string guid, string storageUnit, string valuesName = "") => $"""
          - Name: {name}
            EnumIdentifier: {name}
            Guid: {guid}
            StorageUnit: {storageUnit}
            ValuesName: "{valuesName}"

        """;

    [Fact]
    public void ShippedFilesImportDimensionsUnitsAndStandardQuantities()
    {
        var host = Hosts.StartWithShippedQuantities();
        host.RunAutoConfiguration();
        var version = host.ConfigurationVersion;

        Assert.Equal(["Dimensionless", "Length", "Temperature"], version.GetAll<Dimension>().Select(d => d.Name).Order());
        var celsius = version.GetAll<Unit>().Single(u => u.Name == "Celsius");
        Assert.Equal((1d, 273.15, "Temperature", false), (celsius.Scale, celsius.Offset, celsius.Dimension!.Name, celsius.DefaultUnit));
        Assert.Equal(1000d, version.GetAll<Unit>().Single(u => u.Name == "Kilometer").Scale);

        var temperature = version.GetAll<StandardQuantity>().Single(q => q.Type == "Temperature");
        Assert.Equal(("Kelvin", "Celsius", 1), (temperature.Unit!.Name, temperature.DisplayConfiguration.DisplayUnit!.Name, temperature.DisplayConfiguration.DecimalPlaces));
        var state = version.GetAll<StandardQuantity>().Single(q => q.Type == "RunningState");
        Assert.Equal([(0, "Off"), (1, "On")], state.ValueNames.Select(v => ((int)v.Value, v.Name)));
    }

    [Fact]
    public void ItemsWithABadGuidScaleOffsetUnitOrValueNamesAreSkippedAndTheRestImported()
    {
        // The first four units continue Kelvin's Units list. Rankine's "1,000" is read as 1000 and
        // "273.15-" as -273.15. Length has a bad Guid, so it and its Meter are both dropped.
        var dimensions = Hosts.WriteFile(Temperature + """
                  - Name: BadScale
                    Guid: 6f1c2a40-3b7e-4d21-9a55-0c7e1d2b3a12
                    Scale: one
                    Offset: 0
                  - Name: BadOffset
                    Guid: 6f1c2a40-3b7e-4d21-9a55-0c7e1d2b3a13
                    Scale: 1
                    Offset: zero
                  - Name: BadGuid
                    Guid: not-a-guid
                    Scale: 1
                    Offset: 0
                  - Name: Rankine
                    Guid: 6f1c2a40-3b7e-4d21-9a55-0c7e1d2b3a14
                    Scale: 1,000
                    Offset: 273.15-
              - Name: Length
                Guid: not-a-guid
                Units:
                  - Name: Meter
                    Guid: 6f1c2a40-3b7e-4d21-9a55-0c7e1d2b3a21
                    Scale: 1
                    Offset: 0
            """);
        // Distance fails because Meter was not imported, State because "On" has no value, and
        // Other because of its Guid. Only Temperature remains.
        var quantities = Hosts.WriteFile("Quantities:\n"
            + Quantity("Temperature", "0b8e5d30-7a4c-4f19-8e62-5d3c2b1a0f01", "Kelvin")
            + Quantity("Distance", "0b8e5d30-7a4c-4f19-8e62-5d3c2b1a0f02", "Meter")
            + Quantity("State", "0b8e5d30-7a4c-4f19-8e62-5d3c2b1a0f03", "Kelvin", "0=Off;On")
            + Quantity("Other", "not-a-guid", "Kelvin"));

        var (added, _) = Hosts.StartWithImport(dimensions, quantities).RunAutoConfiguration();

        Assert.Equal(["Temperature"], added.OfType<Dimension>().Select(d => d.Name));
        Assert.Equal(["Kelvin", "Rankine"], added.OfType<Unit>().Select(u => u.Name).Order());
        Assert.Equal(["Temperature"], added.OfType<StandardQuantity>().Select(q => q.Name));
        var rankine = added.OfType<Unit>().Single(u => u.Name == "Rankine");
        Assert.Equal((1000d, -273.15), (rankine.Scale, rankine.Offset));
    }

    [Fact]
    public void AQuantityMayUseAUnitOfALaterImportsDimensionsFile()
    {
        var quantities = Hosts.WriteFile("Quantities:\n" + Quantity("Temperature", "0b8e5d30-7a4c-4f19-8e62-5d3c2b1a0f01", "Kelvin"));
        var host = Hosts.Start(host =>
        {
            // These quantities are registered before the dimensions that hold Kelvin, yet the unit
            // is found, so quantities can use the units of a later registration.
            host.Context.RegisterQuantitiesImport(options => options.QuantitiesFilePath = quantities);
            host.Context.RegisterQuantitiesImport(options => options.DimensionsFilePath = Hosts.WriteFile(Temperature));
        });

        var (added, _) = host.RunAutoConfiguration();

        Assert.Equal("Kelvin", added.OfType<StandardQuantity>().Single().Unit!.Name);
    }

    [Fact]
    public void ADuplicateNameWithAnotherGuidOrMalformedYamlFailsWithTheFilePath()
    {
        // This second dimension is named "temperature" with a new Guid. The two names differ only
        // in case, yet they still clash.
        var duplicate = Hosts.WriteFile(Temperature + """
              - Name: temperature
                Guid: 6f1c2a40-3b7e-4d21-9a55-0c7e1d2b3a09
            """);
        var malformed = Hosts.WriteFile("Quantities: [ - Name");

        // Both failures surface as InvalidOperationException, with a message that holds the path
        // of the offending file.
        var duplicateError = Assert.Throws<InvalidOperationException>(() => Hosts.StartWithImport(duplicate, "").RunAutoConfiguration());
        var malformedError = Assert.Throws<InvalidOperationException>(
            () => Hosts.StartWithImport(Hosts.WriteFile(Temperature), malformed).RunAutoConfiguration());

        Assert.Contains(duplicate, duplicateError.Message);
        Assert.Contains(malformed, malformedError.Message);
    }

    [Fact]
    public void AChangedEntityIsUpdatedAndASecondRunChangesNothing()
    {
        var host = Hosts.StartWithImport(Hosts.WriteFile(Temperature), "");
        // It has the same Id as the file's Temperature dimension, so the import updates this
        // object in place instead of adding one. The file gives no Mnemonic, so "OLD" is replaced
        // by an empty value.
        var stale = new Dimension("Temperature") { Id = Guid.Parse("6f1c2a40-3b7e-4d21-9a55-0c7e1d2b3a01"), Mnemonic = "OLD" };
        host.ConfigurationVersion.AddEntity(stale);

        var first = host.RunAutoConfiguration();
        // The second run finds everything already matching the files and reports nothing.
        var second = host.RunAutoConfiguration();

        Assert.Equal(["Kelvin"], first.Added.Select(e => e.Name));
        Assert.Equal([stale], first.Updated);
        Assert.Equal(string.Empty, stale.Mnemonic);
        Assert.Empty(second.Added);
        Assert.Empty(second.Updated);
    }
}
