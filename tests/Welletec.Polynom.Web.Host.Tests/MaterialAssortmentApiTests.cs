using System.Net;
using System.Net.Http.Json;
using System.Text.Json;
using Welletec.Polynom.Api;
using Welletec.Polynom.Web.Localization.Resources;
using Xunit;

namespace Welletec.Polynom.Web.Host.Tests;

/// <summary>
/// Materials, assortments, standard sizes and assortment instances through the V1 routes: the links of the link
/// definitions whose codes 065's element repository names.
/// </summary>
[Collection("WebHost")]
public class MaterialAssortmentApiTests(HostFixture fixture) : IClassFixture<HostFixture>
{
    [Fact]
    public async Task MaterialsAndAssortmentsAreReadThroughTheirLinks()
    {
        var client = await UserApi.SignedInAsync(fixture);
        var group = await NewGroupAsync(client);
        var steel20 = await Post(client, "Element/Create", new { parentGroup = Id(group), name = "Steel 20" });
        var steel45 = await Post(client, "Element/Create", new { parentGroup = Id(group), name = "Steel 45" });
        var sheet = await Post(client, "Element/Create", new { parentGroup = Id(group), name = "Sheet" });
        var materials = await CodedLinkDefinitionAsync(client, group, "ExMatLinkCode");
        await Link(client, materials.GetProperty("destination"), sheet, steel20, steel45);
        // Realizing the material concept makes an element a material and an owner of assortment instances.
        object materialConcept;
        using (var session = UserSession(fixture, await UserApi.StorageIdAsync(fixture)))
        {
            var concept = session.Objects.GetKnownConcept(KnownConceptKind.Materials);
            materialConcept = new { objectId = concept.ObjectId, typeId = (int)concept.ObjectType };
        }
        await Post(client, "PropertyOwner/AddManyOwnConcepts", new { owner = Id(steel20), items = new[] { materialConcept } });

        var all = (await Post(client, "Materials/GetByAssortment", new { assortment = Id(sheet) })).EnumerateArray()
            .OrderBy(m => m.GetProperty("name").GetString()).ToList();
        Assert.Equal(["Steel 20", "Steel 45"], all.Select(m => m.GetProperty("name").GetString()));
        Assert.Equal([true, false], all.Select(m => m.GetProperty("isMaterial").GetBoolean()));
        Assert.Equal([true, false], all.Select(m => m.GetProperty("isAssortmentInstancesOwner").GetBoolean()));
        Assert.Equal(["Steel 45"], Names(await Post(client, "Materials/GetByAssortment", new { assortment = Id(sheet), filterString = "45" })));
        Assert.Equal(["Sheet"], Names(await Post(client, "Assortments/GetByMaterial", new { material = Id(steel20), filterString = "" })));
        Assert.Empty((await Post(client, "Assortments/GetByMaterial", new { material = Id(steel45), filterString = "Pipe" })).EnumerateArray());

        var unknown = await client.PostAsJsonAsync("api/v1/Assortments/GetByMaterial", new
        {
            material = new { objectId = int.MaxValue, typeId = steel20.GetProperty("typeId").GetInt32() }, filterString = ""
        });
        Assert.Equal(HttpStatusCode.NotFound, unknown.StatusCode);
        Assert.Equal(ErrorStrings.ElementNotFound, (await Json(unknown)).GetProperty("message").GetString());
    }

    [Fact]
    public async Task StandardSizesAndAssortmentInstancesAreReadThroughTheirLinks()
    {
        var client = await UserApi.SignedInAsync(fixture);
        var group = await NewGroupAsync(client);
        var sheet = await Post(client, "Element/Create", new { parentGroup = Id(group), name = "Sheet" });
        var steel = await Post(client, "Element/Create", new { parentGroup = Id(group), name = "Steel 20" });
        var sizes = new List<JsonElement>();
        foreach (var name in new[] { "10x1000", "3x1500", "2x1000" })
            sizes.Add(await Post(client, "Element/Create", new { parentGroup = Id(group), name }));
        var instance = await Post(client, "Element/Create", new { parentGroup = Id(group), name = "Sheet 2x1000 Steel 20" });
        await Link(client, (await CodedLinkDefinitionAsync(client, group, "SizeSortLinkCode")).GetProperty("source"), sheet, [.. sizes]);
        await Link(client, (await CodedLinkDefinitionAsync(client, group, "ExSortSizeLinkCode")).GetProperty("source"), sizes[2], instance);
        // The repository reads the material's instances from the other end of the Destination end.
        await Link(client, (await CodedLinkDefinitionAsync(client, group, "ExSortMatLinkCode")).GetProperty("source"), steel, instance);

        var all = await Post(client, "StandardSizes/GetByAssortment", new { assortment = Id(sheet), pageNumber = 1, pageSize = 10 });
        Assert.Equal(["2x1000", "3x1500", "10x1000"], Names(all.GetProperty("items")));
        var filtered = await Post(client, "StandardSizes/GetByAssortment", new
        {
            assortment = Id(sheet), pageNumber = 1, pageSize = 10, filter = new { filterString = "x1000", filterMode = 1 }
        });
        Assert.Equal(["2x1000", "10x1000"], Names(filtered.GetProperty("items")));
        var withInstances = await Post(client, "StandardSizes/GetByAssortment", new
        {
            assortment = Id(sheet), pageNumber = 1, pageSize = 10, filter = new { material = Id(steel), hasAssortmentInstances = true }
        });
        Assert.Equal(["2x1000"], Names(withInstances.GetProperty("items")));

        var instances = await Post(client, "AssortmentInstances/Get", new { material = Id(steel), standardSize = Id(sizes[2]) });
        Assert.Equal("Sheet 2x1000 Steel 20", Assert.Single(instances.EnumerateArray()).GetProperty("designationPrefix").GetString());
        Assert.Empty((await Post(client, "AssortmentInstances/Get", new { material = Id(steel), standardSize = Id(sizes[0]) })).EnumerateArray());
    }

    private static async Task<JsonElement> NewGroupAsync(HttpClient client)
    {
        var reference = await Post(client, "Reference/Create", new { name = NewName("Materials") });
        var catalog = await Post(client, "ElementCatalog/Create", new { reference = Id(reference), name = "Main" });
        return await Post(client, "ElementGroup/Create", new { parentGroup = Id(catalog), name = "Steels" });
    }

    /// <summary>The element linked to the others at the given end (they sit at the other end).</summary>
    private static Task Link(HttpClient client, JsonElement end, JsonElement element, params JsonElement[] others) =>
        Post(client, "LinkInstance/CreateLinkElements", new { linkDefinitionEnd = Id(end), element = Id(element), elementToLinks = others.Select(Id) });

    /// <summary>
    /// A link definition made through the V1 route, given the code and the end codes Source and Destination the
    /// repository locates it by, with the group as both ends' scope: no V1 route sets codes or scopes, the client API does.
    /// </summary>
    private async Task<JsonElement> CodedLinkDefinitionAsync(HttpClient client, JsonElement group, string code)
    {
        var linkGroup = await Post(client, "LinkDefinition/CreateLinkDefGroup", new { name = NewName(code) });
        var definition = await Post(client, "LinkDefinition/CreateLinkDefinition", new
        {
            parentLinkDefGroup = Id(linkGroup), sourceName = "Source", destinationName = "Destination"
        });
        using var session = UserSession(fixture, await UserApi.StorageIdAsync(fixture));
        var linkDefinition = session.Objects.Get<ILinkDefinition>(Identifier(definition));
        var elementGroup = session.Objects.Get<IGroup>(Identifier(group));
        var transaction = session.Objects.StartTransaction();
        linkDefinition.Code = code;
        (linkDefinition.Source.Code, linkDefinition.Destination.Code) = ("Source", "Destination");
        Assert.True(linkDefinition.Source.AddScope(elementGroup) && linkDefinition.Destination.AddScope(elementGroup));
        transaction.Commit();
        return definition;
    }

    private static ApiObjectIdentifier Identifier(JsonElement item) =>
        ApiObjectIdentifier.Create(item.GetProperty("objectId").GetInt32(), item.GetProperty("typeId").GetInt32());
}
