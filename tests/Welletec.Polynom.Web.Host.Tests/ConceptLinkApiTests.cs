using System.Text.Json;
using Welletec.Polynom.Api;
using Xunit;

namespace Welletec.Polynom.Web.Host.Tests;

/// <summary>Concepts with their property sources, link definitions and links through the V1 routes, as the storage's Polynom user.</summary>
[Collection("WebHost")]
public class ConceptLinkApiTests(HostFixture fixture) : IClassFixture<HostFixture>
{
    private static string NewName(string prefix) => prefix + "-" + Guid.NewGuid().ToString("N")[..8];

    [Fact]
    public async Task ConceptIsCreatedAndReadWithItsPropertySource()
    {
        var client = await UserApi.SignedInAsync(fixture);
        var name = NewName("Pump");
        var concept = await Post(client, "Concept/Create", new { name });
        var catalog = await Post(client, "PropertyDefinitionCatalog/Get");
        var group = await Post(client, "PropertyDefinitionGroup/Create", new { parent = Id(catalog), groupName = NewName("Pumps") });
        var power = await Post(client, "PropertyDefinition/Create", new
        {
            typeId = 9, name = "Power", code = NewName("POWER"), groupId = group.GetProperty("objectId").GetInt32()
        });

        var source = await Post(client, "ConceptPropertySource/Create", new { concept = Id(concept), propertyDefinition = Id(power) });

        Assert.Equal(name, (await Post(client, "Concept/GetById", Id(concept))).GetProperty("name").GetString());
        var sources = (await Post(client, "ConceptPropertySource/GetByConcept", Id(concept))).EnumerateArray().ToList();
        Assert.Equal(source.GetProperty("objectId").GetInt32(), Assert.Single(sources).GetProperty("objectId").GetInt32());
        Assert.Equal("Power", sources[0].GetProperty("propertySource").GetProperty("definition").GetProperty("name").GetString());
    }

    [Fact]
    public async Task LinkDefinitionIsCreatedAndTwoElementsAreLinkedThroughIt()
    {
        var client = await UserApi.SignedInAsync(fixture);
        var linkGroup = await Post(client, "LinkDefinition/CreateLinkDefGroup", new { name = NewName("Assemblies") });
        var definition = await Post(client, "LinkDefinition/CreateLinkDefinition", new
        {
            parentLinkDefGroup = Id(linkGroup), sourceName = "Bolt", destinationName = "Nut"
        });
        var source = definition.GetProperty("source");
        var reference = await Post(client, "Reference/Create", new { name = NewName("Parts") });
        var catalog = await Post(client, "ElementCatalog/Create", new { reference = Id(reference), name = "Main" });
        var group = await Post(client, "ElementGroup/Create", new { parentGroup = Id(catalog), name = "Fasteners" });
        var bolt = await Post(client, "Element/Create", new { parentGroup = Id(group), name = "Bolt M8" });
        var nut = await Post(client, "Element/Create", new { parentGroup = Id(group), name = "Nut M8" });
        // No V1 route sets an end's scopes: the elements' group becomes the scope of both ends through the client API.
        AddScopes(await UserApi.StorageIdAsync(fixture), definition, group);

        var created = await Post(client, "LinkInstance/CreateLinkElements", new { linkDefinitionEnd = Id(source), element = Id(bolt), elementToLinks = new[] { Id(nut) } });

        Assert.Single(created.EnumerateArray());
        var link = Assert.Single((await Post(client, "Link/GetByElement", Id(bolt))).EnumerateArray());
        Assert.Equal(1, link.GetProperty("linkedItemsCount").GetInt32());
        var linked = await Post(client, "Link/GetLinkedElements", new { element = Id(bolt), linkDefinitionEnd = Id(source) });
        Assert.Equal(["Nut M8"], linked.EnumerateArray().Select(e => e.GetProperty("name").GetString()));
    }

    private static ApiObjectIdentifier Identifier(JsonElement item) =>
        ApiObjectIdentifier.Create(item.GetProperty("objectId").GetInt32(), item.GetProperty("typeId").GetInt32());

    private void AddScopes(string storageId, JsonElement linkDefinition, JsonElement elementGroup)
    {
        using var session = UserSession(fixture, storageId);
        var definition = session.Objects.Get(Identifier(linkDefinition));
        var group = session.Objects.Get(Identifier(elementGroup));
        var transaction = session.Objects.StartTransaction();
        foreach (var end in new[] { "Source", "Destination" })
        {
            // The client's link definition and end carry Source/Destination and AddScope; 027's interfaces do not declare them.
            var linkEnd = definition.GetType().GetProperty(end)!.GetValue(definition)!;
            linkEnd.GetType().GetMethod("AddScope")!.Invoke(linkEnd, [group]);
        }
        transaction.Commit();
    }
}
