using Xunit;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Deployment;

namespace Welletec.Polynom.Api.Service.Tests;

/// <summary>
/// Objects found again by their location text, and the storage's standard concepts, through the server.
/// </summary>
public class LocateTests
{
    [Fact]
    public void An_element_is_located_by_its_default_location_and_known_concepts_are_read()
    {
        using var server = new Server();
        using var session = server.Open();
        var objects = session.Objects;
        var transaction = objects.StartTransaction();
        var group = objects.CreateReference("Equipment").CreateCatalog("Pumps").CreateGroup("Station");
        var element = group.CreateElement("P-101");
        transaction.Commit();

        // The client objects' own GetDefaultLocation (not on the public interfaces) asks the server.
        string Location(object o) => (string)o.GetType().GetMethod("GetDefaultLocation")!.Invoke(o, null)!;
        var location = Location(element);
        Assert.EndsWith(element.Id.ToString(), location);
        Assert.Same(element, objects.Locate(location));
        Assert.Equal([(ILocateableApiObject)element], objects.LocateObjects([location, Guid.NewGuid().ToString()], LocateOptions.NoException).ToList());
        Assert.Null(objects.Locate("not a location", LocateOptions.NoException));

        Assert.Equal(PropertiesModelDeployer.Concepts.ClassificationItemId, ((IAbleToHaveId)objects.GetKnownConcept(KnownConceptKind.Element)).Id);
        Assert.Equal(PropertiesModelDeployer.Definitions.DateOfCreationId, ((IAbleToHaveId)objects.GetKnownPropertyDefinition(KnownPropertyDefinitionKind.CreationDate)).Id);
    }
}
