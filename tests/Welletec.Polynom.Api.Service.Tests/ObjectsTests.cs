using Xunit;
using Welletec.Polynom.Tools.Config;

namespace Welletec.Polynom.Api.Service.Tests;

/// <summary>
/// The session objects through 027's SessionFactory against the application server on loopback.
/// </summary>
public class ObjectsTests
{
    [Fact]
    public void Collections_are_listed_with_their_names()
    {
        using var server = new Server();
        using var session = server.Open();
        var objects = session.Objects;
        var transaction = objects.StartTransaction();
        var pump = objects.CreateConcept("Pump", "P1");
        var screw = pump.CreateSubConcept("Screw pump", "P2");
        var power = objects.PropDefCatalog.CreatePropDefGroup("Pumps").CreateStringPropertyDefinition("Power", "POWER");
        transaction.Commit();

        Assert.Contains(pump, objects.RootConcepts.ToList());
        Assert.Equal([screw], pump.SubConcepts.ToList());
        Assert.Contains(screw, objects.AllConcepts.ToList());
        Assert.Equal(power, objects.AllPropertyDefinitions.ToList().Single(d => d.Name == "Power"));

        // The wrapper's own refusal reaches the client: a sibling with the same code.
        var refused = objects.StartTransaction();
        Assert.Contains("P2", Assert.Throws<FaultException<CodificationFault>>(() => pump.CreateSubConcept("Other pump", "P2")).Message);
        refused.Rollback();
        Assert.Equal([screw], pump.SubConcepts.ToList());
    }

    [Fact]
    public void Elements_are_created_changed_with_properties_browsed_and_searched()
    {
        using var server = new Server();
        using var session = server.Open();
        var objects = session.Objects;
        var transaction = objects.StartTransaction();
        var definitions = objects.PropDefCatalog.CreatePropDefGroup("Pumps");
        var power = definitions.CreateStringPropertyDefinition("Power", "POWER");
        var maker = definitions.CreateStringPropertyDefinition("Maker", "MAKER");
        var pump = objects.CreateConcept("Pump", "P1");
        var makerSource = pump.CreatePropertySource(maker);
        var reference = objects.CreateReference("Equipment");
        var catalog = reference.CreateCatalog("Pumps");
        var group = catalog.CreateGroup("Station");
        var element = group.CreateElement("P-101");
        element.AssignPropertyValue(power, null, power.CreateStringPropertyValueData("5 kW"));
        element.RealizeContract(pump);
        transaction.Commit();

        Assert.Equal("Pumps", ((IAbleToHaveName)catalog).Name);
        Assert.Equal("5 kW", ((IStringPropertyValue)element.GetPropertyValue("POWER")).Value);
        Assert.Equal(maker, makerSource.Definition);
        Assert.Equal([makerSource], pump.AllPropertySources.ToList());
        Assert.True(element.Realizes(pump));
        Assert.Equal([catalog], reference.Catalogs.ToList());
        Assert.Equal(group, element.OwnerGroup);
        Assert.Same(element, objects.Get<IElement>(element.Id));

        var change = objects.StartTransaction();
        element.AssignPropertyValue(power, null, power.CreateStringPropertyValueData("7 kW"));
        change.Commit();
        Assert.Equal("7 kW", ((IStringPropertyValue)element.GetPropertyValue("POWER")).Value);
        // Before the session loads the full-text index, a search finds nothing.
        Assert.Empty(objects.Search("4711").ToCollection<IElement>().ToList());
    }

    [Fact]
    public void Storage_info_names_the_database_and_version()
    {
        using var server = new Server();
        using var session = server.Open();
        var configured = ConfigurationFactory.EnsureGet().GetStorage(server.StorageId);

        var storage = session.Storage;
        Assert.Equal((configured.DataSource, configured.Port, configured.InitialCatalog), (storage.Server, storage.Port, storage.Database));
        Assert.Equal(Welletec.Polynom.Common.Environment.StorageVersion.ToString(), storage.Version);
    }
}
