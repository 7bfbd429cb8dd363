using Xunit;

namespace Welletec.Polynom.Api.Service.Tests;

/// <summary>
/// Full-text search through 027's SessionFactory against the application server on loopback.
/// </summary>
public class SearchTests
{
    [Fact]
    public void The_loaded_index_finds_an_element_by_its_value()
    {
        using var server = new Server();
        using var session = server.Open();
        var objects = session.Objects;
        var transaction = objects.StartTransaction();
        var power = objects.PropDefCatalog.CreatePropDefGroup("Pumps").CreateStringPropertyDefinition("Power", "POWER");
        var pump = objects.CreateConcept("Pump", "P1");
        // The index holds the values of the contract property sources marked for full-text search.
        pump.GetConceptPropertySource(pump.CreatePropertySource(power)).IsIndexable = true;
        var element = objects.CreateReference("Equipment").CreateCatalog("Pumps").CreateGroup("Station").CreateElement("P-101");
        element.RealizeContract(pump);
        element.AssignPropertyValue(power, pump, power.CreateStringPropertyValueData("4711 kW"));
        transaction.Commit();

        var load = session.LoadFullTextIndexAsync();
        load.Start();
        load.Wait();
        Assert.Equal(AsyncOperationState.SuccessfullyFinished, load.OperationState);
        Assert.Equal([element], objects.Search("4711").ToCollection<IElement>().ToList());
        Assert.Empty(objects.Search("4712").ToCollection<IElement>().ToList());
    }
}
