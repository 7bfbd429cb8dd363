using Xunit;

namespace Welletec.Polynom.Api.Service.Tests;

/// <summary>
/// Property values of other kinds than String, against the application server on loopback.
/// </summary>
public class ValuesTests
{
    [Fact]
    public void Own_properties_of_other_kinds_are_created_set_and_changed()
    {
        using var server = new Server();
        using var session = server.Open();
        var objects = session.Objects;
        var transaction = objects.StartTransaction();
        var definitions = objects.PropDefCatalog.CreatePropDefGroup("Pumps");
        var stages = definitions.CreateIntegerPropertyDefinition("Stages", "STAGES");
        var flow = definitions.CreateDoublePropertyDefinition("Flow", "FLOW");
        var sealed_ = definitions.CreateBooleanPropertyDefinition("Sealed", "SEALED");
        var element = objects.CreateReference("Equipment").CreateCatalog("Pumps").CreateGroup("Station").CreateElement("P-101");
        element.CreateOwnProperty(stages);
        var property = element.GetProperty("STAGES");
        Assert.Equal(stages, property.Definition);
        flow.AssignDoublePropertyValue(element, null, 12.5);
        sealed_.AssignBooleanPropertyValue(element, null, true);
        transaction.Commit();

        Assert.Equal(12.5, ((IDoublePropertyValue)element.GetPropertyValue("FLOW")).Value);
        Assert.True(((IBooleanPropertyValue)element.GetPropertyValue("SEALED")).Value);

        // A property read before keeps showing the owner's current value.
        var change = objects.StartTransaction();
        stages.AssignIntegerPropertyValue(element, null, 3);
        change.Commit();
        Assert.Equal(3, ((IIntegerPropertyValue)property.Value).Value);
    }
}
