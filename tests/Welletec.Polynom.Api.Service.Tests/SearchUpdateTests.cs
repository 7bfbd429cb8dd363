using Xunit;

namespace Welletec.Polynom.Api.Service.Tests;

/// <summary>
/// A value committed after the full-text index is loaded reaches the index's own object space.
/// </summary>
public class SearchUpdateTests
{
    [Fact]
    public void A_value_committed_after_loading_is_found()
    {
        using var server = new Server();
        using var session = server.Open();
        var objects = session.Objects;
        var transaction = objects.StartTransaction();
        var power = objects.PropDefCatalog.CreatePropDefGroup("Pumps").CreateStringPropertyDefinition("Power", "POWER");
        var pump = objects.CreateConcept("Pump", "P1");
        pump.GetConceptPropertySource(pump.CreatePropertySource(power)).IsIndexable = true;
        var group = objects.CreateReference("Equipment").CreateCatalog("Pumps").CreateGroup("Station");
        var first = group.CreateElement("P-101");
        first.RealizeContract(pump);
        first.AssignPropertyValue(power, pump, power.CreateStringPropertyValueData("4711 kW"));
        transaction.Commit();
        var load = session.LoadFullTextIndexAsync();
        load.Start();
        load.Wait();

        transaction = objects.StartTransaction();
        var second = group.CreateElement("P-102");
        second.RealizeContract(pump);
        second.AssignPropertyValue(power, pump, power.CreateStringPropertyValueData("815 kW"));
        transaction.Commit();
        Assert.Equal([second], objects.Search("815").ToCollection<IElement>().ToList());
    }
}
