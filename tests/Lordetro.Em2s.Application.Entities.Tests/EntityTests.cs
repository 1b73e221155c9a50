/*
 * Checks what the Entities module does to entities on save, validation, tag lookup and templating,
 * with each test on its own host. TemperatureSensor has two required scalar time-series
 * references, one embedded and one external. The attribute on MeasureTimeSeries binds its measure
 * series to the Temperature quantity. The save tests run auto-configuration first so that this
 * quantity exists when the sensor is saved.
 */
using System.Runtime.Serialization;
using FendaVia.Em2s;
using FendaVia.Em2s.DataAnnotations;
using FendaVia.Em2s.TimeSeries;
using Lordetro.Em2s.Application.Entities.Quantities;

namespace Lordetro.Em2s.Application.Entities.Tests;

public class TemperatureSensor : SensorBase
{
    /// <summary>
    /// There is no instance until the first save creates one. The test finds it named "DataSeries",
    /// the same text as the resource key given to the display name.
    /// </summary>
    [DataMember]
    [EntityReferenceRequired]
    [LocalizableDisplayName(typeof(EntitiesResource), nameof(EntitiesResource.DataSeries))]
    public ScalarTimeSeriesReference Measure { get; set; } = EmbeddedScalarTimeSeriesReference.Create();

    /// <summary>
    /// In these tests, save neither creates nor names the instance behind this external reference.
    /// </summary>
    [DataMember]
    [EntityReferenceRequired]
    public ScalarTimeSeriesReference Source { get; set; } = ExternalScalarTimeSeriesReference.Create();

    /// <summary>
    /// This text must equal a StandardQuantity.Type in the configuration version for save to link
    /// the quantity to the series.
    /// </summary>
    [StandardQuantity("Temperature")]
    public override ScalarTimeSeries MeasureTimeSeries => Measure.Instance!;
}

public class Pump : Equipment
{
}

public class EntityTests
{
    [Fact]
    public void SaveCreatesTheRequiredEmbeddedSeriesNamedParentedAndGivenItsStandardQuantity()
    {
        var host = Hosts.StartWithShippedQuantities();
        // Without this import there is no Temperature quantity, and the Single lookup below would
        // throw.
        host.RunAutoConfiguration();
        var sensor = new TemperatureSensor();

        host.Save(sensor);

        var series = sensor.Measure.Instance!;
        Assert.Equal(("DataSeries", sensor), (series.Name, series.Parent));
        // Assert.Same requires the very object held in the configuration version, not an equal
        // one.
        Assert.Same(host.ConfigurationVersion.GetAll<StandardQuantity>().Single(q => q.Type == "Temperature"), series.Quantity);
        Assert.Null(sensor.Source.Instance);
    }

    [Fact]
    public void SaveLeavesExternalReferencesNamedInstancesAndChosenQuantitiesAlone()
    {
        var host = Hosts.StartWithShippedQuantities();
        host.RunAutoConfiguration();
        var chosen = Guid.NewGuid();
        var external = new ScalarTimeSeries();
        var sensor = new TemperatureSensor();
        sensor.Measure.Instance = new ScalarTimeSeries { Name = "Inlet" };
        // This random id matches no quantity. Save keeps it and Quantity stays null, so a chosen
        // id is neither replaced nor resolved to Temperature.
        sensor.Measure.Instance.QuantityReference.Id = chosen;
        sensor.Source.Instance = external;

        host.Save(sensor);

        Assert.Equal(("Inlet", sensor), (sensor.Measure.Instance.Name, sensor.Measure.Instance.Parent));
        Assert.Equal(chosen, sensor.Measure.Instance.QuantityReference.Id);
        Assert.Null(sensor.Measure.Instance.Quantity);
        Assert.Equal((string.Empty, null), (external.Name, external.Parent));
    }

    [Fact]
    public void ARootEntityMayNotBeIrrelevantAsContextButAChildMay()
    {
        var host = Hosts.Start();
        // The root has no Parent, and Hosts.Start registers OrganizationalEntity as the hierarchy
        // root type.
        var root = new OrganizationalEntity { IsNotRelevantAsContext = true };
        var child = new Site { IsNotRelevantAsContext = true, Parent = root };

        var error = Assert.Single(host.Validate(root));

        Assert.Equal(("IsNotRelevantAsContext", "The root node cannot be irrelevant as a context"), (error.PropertyName, error.Message));
        Assert.Empty(host.Validate(child));
    }

    [Fact]
    public void EntityTagsMustBeAlphanumericWithOneErrorAtMost()
    {
        var host = Hosts.Start();
        var invalid = new Site();
        // At least "has space" breaks the rule, yet Single expects exactly one error for the whole
        // list, not one per bad tag.
        invalid.SetAttachedProperty(new EntityTagsAttachedProperty { Tags = ["north", "has space", "été"] });
        var valid = new Site();
        valid.SetAttachedProperty(new EntityTagsAttachedProperty { Tags = ["North", "B12"] });

        var error = Assert.Single(host.Validate(invalid));

        Assert.Equal("Tags should only contain alphanumeric characters", error.Message);
        Assert.Empty(host.Validate(valid));
    }

    [Fact]
    public void TagQueriesFindTagsHeldOnly()
    {
        var site = new Site();
        site.SetAttachedProperty(new EntityTagsAttachedProperty { Tags = ["north"] });
        var series = new ScalarTimeSeries();
        series.SetAttachedProperty(new ScalarTimeSeriesTags { Tags = ["flow"] });

        Assert.Equal((true, false), (site.HasEntityTag("north"), site.HasEntityTag("south")));
        Assert.Equal((true, false), (series.HasTimeSeriesTag("flow"), series.HasTimeSeriesTag("level")));
        // An entity with no tags property answers false rather than throwing.
        Assert.False(new Site().HasEntityTag("north"));
        // Entity tags and time-series tags are kept apart, so the site's "north" is not found as a
        // time-series tag.
        Assert.False(site.HasTimeSeriesTag("north"));
    }

    [Fact]
    public void TemplatingGivesAnEquipmentsValuesAndNullCoordinatesWithoutLocation()
    {
        var host = Hosts.Start();
        var pump = new Pump { Id = Guid.NewGuid(), Name = "P1", Description = "Feed pump", Mnemonic = "FP", Location = new Location { Latitude = 45.1, Longitude = 5.7 } };

        var values = host.GetTemplatingValues(pump);
        pump.Location = null;
        var withoutLocation = host.GetTemplatingValues(pump);

        Assert.Equal(new Dictionary<string, object?>
        {
            ["Id"] = pump.Id.ToString(), ["Name"] = "P1", ["Description"] = "Feed pump", ["Mnemonic"] = "FP", ["Longitude"] = 5.7, ["Latitude"] = 45.1
        }, values);
        // Both keys stay present with null values, so these lookups do not throw.
        Assert.Equal((null, null), (withoutLocation["Longitude"], withoutLocation["Latitude"]));
    }
}
