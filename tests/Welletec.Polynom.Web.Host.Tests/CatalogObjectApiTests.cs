using System.Net.Http.Json;
using System.Text;
using System.Text.Json;
using System.Xml.Linq;
using Xunit;

namespace Welletec.Polynom.Web.Host.Tests;

/// <summary>
/// Catalogue objects through the V1 routes (elements, documents and viewpoints with their groups and catalogs,
/// classification objects): links between them, their locations, serial numbers, rights and templates, as the
/// Polynom user of the fixture's storage.
/// </summary>
[Collection("WebHost")]
public class CatalogObjectApiTests(HostFixture fixture) : IClassFixture<HostFixture>
{
    /// <summary>A new reference with an element catalog and group holding two elements.</summary>
    private static async Task<(JsonElement Reference, JsonElement Group, JsonElement First, JsonElement Second)> Classifier(HttpClient client)
    {
        var reference = await Post(client, "Reference/Create", new { name = NewName("Reference") });
        var catalog = await Post(client, "ElementCatalog/Create", new { reference = Id(reference), name = "Parts" });
        var group = await Post(client, "ElementGroup/Create", new { parentGroup = Id(catalog), name = "Shafts" });
        return (reference, group, await Post(client, "Element/Create", new { parentGroup = Id(group), name = "Shaft A" }),
            await Post(client, "Element/Create", new { parentGroup = Id(group), name = "Shaft B" }));
    }

    private static object Update(JsonElement item, object values) => new Dictionary<string, object>(
        JsonSerializer.Deserialize<Dictionary<string, object>>(JsonSerializer.Serialize(values))!)
    {
        ["objectId"] = item.GetProperty("objectId").GetInt32(), ["typeId"] = item.GetProperty("typeId").GetInt32()
    };

    [Fact]
    public async Task DocumentIsLinkedToOwnersListedByThemAndUnlinked()
    {
        var client = await UserApi.SignedInAsync(fixture);
        var (reference, group, element, _) = await Classifier(client);
        var documentGroup = await Post(client, "DocumentGroup/Create",
            new { parentGroup = Id(await Post(client, "DocumentCatalog/GetByReference", Id(reference))), name = "Drawings" });
        var document = await Post(client, "Document/Create", new { parentGroup = Id(documentGroup), name = "Drawing" });

        var owners = await Post(client, "Document/LinkDocumentOwners", new { document = Id(document), documentOwners = new[] { Id(element), Id(group) } });
        Assert.Equal(["Shaft A", "Shafts"], Names(owners).Order());
        Assert.Equal(["Shaft A", "Shafts"], Names(await Post(client, "Document/GetUsages", Id(document))).Order());
        Assert.Equal(["Drawing"], Names(await Post(client, "Document/GetByElement", Id(element))));
        Assert.Equal(["Drawing"], Names(await Post(client, "Document/GetByElementGroup", Id(group))));
        Assert.Equal(["Shaft A"], Names(await Post(client, "Element/GetByDocument", Id(document))));

        await Post(client, "Document/UnlinkDocumentOwners", new { document = Id(document), documentOwners = new[] { Id(element) } });
        // The element still has the document through its group.
        Assert.True(Assert.Single((await Post(client, "OwnedDocument/GetByElement", Id(element))).EnumerateArray()).GetProperty("isInherited").GetBoolean());
        await Post(client, "DocumentOwner/UnlinkDocuments", new { documentOwnerObject = Id(group), documentObjects = new[] { Id(document) } });
        Assert.Empty((await Post(client, "OwnedDocument/GetByElementGroup", Id(group))).EnumerateArray());
        Assert.Empty((await Post(client, "OwnedDocument/GetByElement", Id(element))).EnumerateArray());
    }

    [Fact]
    public async Task ElementsAreLinkedToViewpointsWhichAreDeleted()
    {
        var client = await UserApi.SignedInAsync(fixture);
        var (reference, _, first, second) = await Classifier(client);
        var catalog = await Post(client, "ViewpointCatalog/GetByReference", Id(reference));
        var group = await Post(client, "ViewpointGroup/Create", new { parentGroup = Id(catalog), name = "Sections" });
        var subGroup = await Post(client, "ViewpointGroup/Create", new { parentGroup = Id(group), name = "Details" });
        var front = await Post(client, "Viewpoint/Create", new { parentGroup = Id(group), name = "Front" });
        var side = await Post(client, "Viewpoint/Create", new { parentGroup = Id(group), name = "Side" });
        var top = await Post(client, "Viewpoint/Create", new { parentGroup = Id(group), name = "Top" });

        var linked = await Post(client, "Element/LinkElementsToViewpoint", new { viewpoint = Id(front), elements = new[] { Id(first), Id(second) } });
        Assert.Equal(["Shaft A", "Shaft B"], Names(linked).Order());
        Assert.Equal(["Front"], Names(await Post(client, "Viewpoint/GetByElement", Id(first))));
        Assert.Equal(["Shaft A", "Shaft B"], Names(await Post(client, "Viewpoint/GetUsages", Id(front))).Order());
        Assert.Equal(["Shaft A"], Names(await Post(client, "Element/UnlinkElementsFromViewpoint", new { viewpoint = Id(front), elements = new[] { Id(second) } })));

        await Text(client, "Viewpoint/Delete", Id(side));
        Assert.Single((await Post(client, "Viewpoint/DeleteMany", new { identifiers = new[] { Id(top) } })).GetProperty("deleted").EnumerateArray());
        await Text(client, "ViewpointGroup/Delete", Id(subGroup));
        Assert.Equal(["Front"], Names(await Post(client, "Viewpoint/GetByGroup", Id(group))));
        Assert.Empty((await Post(client, "ViewpointGroup/GetByGroup", Id(group))).EnumerateArray());
        // The element goes with the viewpoint it is linked to.
        var deleted = await Post(client, "Element/Delete", Update(first, new { deleteWithViewpoints = true }));
        Assert.Contains(deleted.EnumerateArray(), d => d.GetProperty("objectId").GetInt32() == front.GetProperty("objectId").GetInt32()
                                                       && d.GetProperty("typeId").GetInt32() == front.GetProperty("typeId").GetInt32());
        Assert.Empty((await Post(client, "Viewpoint/GetByGroup", Id(group))).EnumerateArray());
    }

    [Fact]
    public async Task ElementKeepsExtraLocationsAndObjectsTheirSerialNumbers()
    {
        var client = await UserApi.SignedInAsync(fixture);
        var (reference, _, element, _) = await Classifier(client);
        await Post(client, "Element/UpdateExtraLocations", new { identifier = Id(element), extraLocations = new[] { "BAY.1", "BAY.2" } });
        await Post(client, "Element/UpdateExtraLocations", new { identifier = Id(element), extraLocations = new[] { "BAY.2", "BAY.3" } });
        Assert.Equal(["BAY.2", "BAY.3"], (await Post(client, "Element/GetExtraLocations", Id(element)))
            .GetProperty("extraLocations").EnumerateArray().Select(l => l.GetString()).Order());

        var document = await Post(client, "Document/Create", new
        {
            parentGroup = Id(await Post(client, "DocumentGroup/Create",
                new { parentGroup = Id(await Post(client, "DocumentCatalog/GetByReference", Id(reference))), name = "Drawings" })),
            name = "Drawing"
        });
        var viewpoint = await Post(client, "Viewpoint/Create", new
        {
            parentGroup = Id(await Post(client, "ViewpointGroup/Create",
                new { parentGroup = Id(await Post(client, "ViewpointCatalog/GetByReference", Id(reference))), name = "Sections" })),
            name = "Front"
        });
        var numbers = new { groupNumber = 7, catalogNumber = 8, referenceNumber = 9, vaultNumber = 10 };
        foreach (var (controller, item) in new[] { ("Element", element), ("Document", document), ("Viewpoint", viewpoint) })
        {
            await Post(client, controller + "/UpdateSerialNumbers", new { identifier = Id(item), serialNumbers = numbers });
            Assert.Equal(JsonSerializer.Serialize(numbers), (await Post(client, controller + "/GetSerialNumbers", Id(item))).GetRawText());
        }
    }

    [Fact]
    public async Task CatalogsGroupsAndObjectsAreFoundByUidAndByDefaultLocation()
    {
        var client = await UserApi.SignedInAsync(fixture);
        var (reference, group, element, _) = await Classifier(client);
        var documentCatalog = await Post(client, "DocumentCatalog/GetByReference", Id(reference));
        var documentGroup = await Post(client, "DocumentGroup/Create", new { parentGroup = Id(documentCatalog), name = "Drawings" });
        var viewpointCatalog = await Post(client, "ViewpointCatalog/GetByReference", Id(reference));
        var viewpointGroup = await Post(client, "ViewpointGroup/Create", new { parentGroup = Id(viewpointCatalog), name = "Sections" });
        var items = new[]
        {
            ("ElementCatalog", (await Post(client, "ElementCatalog/GetByReference", Id(reference)))[0]), ("ElementGroup", group), ("Element", element),
            ("DocumentCatalog", documentCatalog), ("DocumentGroup", documentGroup),
            ("Document", await Post(client, "Document/Create", new { parentGroup = Id(documentGroup), name = "Drawing" })),
            ("ViewpointCatalog", viewpointCatalog), ("ViewpointGroup", viewpointGroup),
            ("Viewpoint", await Post(client, "Viewpoint/Create", new { parentGroup = Id(viewpointGroup), name = "Front" }))
        };
        foreach (var (controller, item) in items)
        {
            var name = item.GetProperty("name").GetString();
            Assert.Equal(name, (await Post(client, controller + "/GetByUid", new { id = item.GetProperty("id").GetString() })).GetProperty("name").GetString());
            // The default location is written as XML.
            var location = XElement.Parse(await Text(client, controller + "/GetDefaultLocation", Id(item))).Value;
            var found = await client.PostAsync($"api/v1/{controller}/GetByLocation", new StringContent(location, Encoding.UTF8, "text/plain"));
            Assert.Equal(name, (await Json(found)).GetProperty("name").GetString());
        }
    }

    [Fact]
    public async Task ClassificationObjectsGiveRightsParentsAndTakeClassId()
    {
        var client = await UserApi.SignedInAsync(fixture);
        var (_, group, element, _) = await Classifier(client);
        var rights = await Post(client, "ClassificationObject/GetAccessRights", new { identifiers = new[] { Id(element), Id(group) } });
        Assert.Equal([element.GetProperty("objectId").GetInt32(), group.GetProperty("objectId").GetInt32()],
            rights.EnumerateArray().Select(r => r.GetProperty("objectId").GetInt32()));
        Assert.All(rights.EnumerateArray(), r => Assert.NotEqual(0, r.GetProperty("accessRight").GetInt32()));

        Assert.Equal(["Shafts"], Names(await Post(client, "ClassificationObject/GetParentGroups", Id(element))));
        Assert.Equal("Shafts", (await Post(client, "ClassificationObject/GetMultiClassificationPaths", Id(element)))[0].EnumerateArray().Last().GetProperty("name").GetString());
        await Text(client, "ClassificationObject/UpdateClassId", Update(group, new { classId = "SHAFT", changeIdsForExistingObjects = true }));
        Assert.Equal("SHAFT", (await Post(client, "ElementGroup/GetById", Id(group))).GetProperty("classId").GetString());
    }

    [Fact]
    public async Task GroupTemplatesListTheAppointedConceptsProperties()
    {
        var client = await UserApi.SignedInAsync(fixture);
        var concept = await Post(client, "Concept/Create", new { name = NewName("Pump") });
        var definitionGroup = await Post(client, "PropertyDefinitionGroup/Create",
            new { parent = Id(await Post(client, "PropertyDefinitionCatalog/Get")), groupName = NewName("Pumps") });
        var power = await Post(client, "PropertyDefinition/Create",
            new { typeId = 9, name = "Power", code = NewName("POWER"), groupId = definitionGroup.GetProperty("objectId").GetInt32() });
        await Post(client, "ConceptPropertySource/Create", new { concept = Id(concept), propertyDefinition = Id(power) });
        var (reference, group, _, _) = await Classifier(client);
        var documentGroup = await Post(client, "DocumentGroup/Create",
            new { parentGroup = Id(await Post(client, "DocumentCatalog/GetByReference", Id(reference))), name = "Drawings" });

        foreach (var (route, owner) in new[] { ("Element/GetTemplate", group), ("Document/GetTemplate", documentGroup) })
        {
            await Post(client, "Concept/AddAppointedConcept", new { conceptAppointer = Id(owner), concept = Id(concept) });
            var property = Assert.Single((await Post(client, route, Id(owner))).GetProperty("propertyOwner").GetProperty("properties").EnumerateArray());
            Assert.Equal(power.GetProperty("objectId").GetInt32(), property.GetProperty("definition").GetProperty("objectId").GetInt32());
        }
    }

    [Fact]
    public async Task CatalogObjectsAreRenamedAndDeleted()
    {
        var client = await UserApi.SignedInAsync(fixture);
        var (reference, group, first, second) = await Classifier(client);
        var catalog = (await Post(client, "ElementCatalog/GetByReference", Id(reference)))[0];
        var documentCatalog = await Post(client, "DocumentCatalog/GetByReference", Id(reference));
        var documentGroup = await Post(client, "DocumentGroup/Create", new { parentGroup = Id(documentCatalog), name = "Drawings" });
        var documents = new List<JsonElement>();
        foreach (var name in new[] { "A", "B", "C" })
            documents.Add(await Post(client, "Document/Create", new { parentGroup = Id(documentGroup), name }));
        foreach (var (controller, item) in new[] { ("ElementCatalog", catalog), ("ElementGroup", group), ("Element", first), ("DocumentCatalog", documentCatalog), ("DocumentGroup", documentGroup), ("Document", documents[0]) })
            Assert.Equal("Renamed", (await Post(client, controller + "/Update", Update(item, new { name = "Renamed" }))).GetProperty("name").GetString());
        Assert.Equal(3, (await Post(client, "DocumentGroup/GetStatistics", Id(documentGroup))).GetProperty("objectsCount").GetInt32());

        await Text(client, "Document/Delete", Id(documents[1]));
        await Post(client, "Document/DeleteMany", new { identifiers = new[] { Id(documents[2]) } });
        Assert.Equal(["Renamed"], Names(await Post(client, "Document/GetByDocumentGroup", Id(documentGroup))));
        await Text(client, "DocumentGroup/Delete", Id(documentGroup));
        Assert.Empty((await Post(client, "DocumentGroup/GetByCatalog", Id(documentCatalog))).EnumerateArray());
        await Post(client, "Element/DeleteMany", new { identifiers = new[] { Id(second) }, deleteWithViewpoints = false });
        Assert.Equal(["Renamed"], Names(await Post(client, "Element/GetByGroup", Id(group))));
        await Text(client, "ElementGroup/Delete", Id(group));
        await Text(client, "ElementCatalog/Delete", Id(catalog));
        Assert.Empty((await Post(client, "ElementCatalog/GetByReference", Id(reference))).EnumerateArray());
    }
}
