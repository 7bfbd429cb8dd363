using System.Text.Json;
using Xunit;

namespace Welletec.Polynom.Web.Host.Tests;

/// <summary>A session's loaded tree follows what another signed-in session commits.</summary>
[Collection("WebHost")]
public class OtherSessionApiTests(HostFixture fixture) : IClassFixture<HostFixture>
{
    [Fact]
    public async Task AnotherSessionsCreatesLinksAndDeletesReachTheTree()
    {
        var first = await UserApi.SignedInAsync(fixture);
        var second = await UserApi.SignedInAsync(fixture);
        var root = Id((await Post(first, "Tree/GetClassification", new { options = 2 })).GetProperty("items")[0].GetProperty("nodeObject"));
        async Task<List<string?>> Children(object node) => Names((await Post(first, "Tree/GetClassificationNodeChildren",
            new { parentNodeObject = node, pageNumber = 1, pageSize = 1000, options = 2 })).GetProperty("items")).ToList();
        // The other session's changes reach this one at its next refresh (about every 7 s).
        async Task Until(object node, Func<List<string?>, bool> seen)
        {
            for (var i = 0; i < 100 && !seen(await Children(node)); i++)
                await Task.Delay(200);
            Assert.True(seen(await Children(node)), string.Join(", ", await Children(node)));
        }

        // The root lists the references that have catalogs.
        var name = NewName("R");
        var reference = await Post(second, "Reference/Create", new { name });
        await Post(second, "ElementCatalog/Create", new { reference = Id(reference), name = "C1" });
        await Until(root, names => names.Contains(name));
        Assert.Equal(["C1"], await Children(Id(reference)));

        var catalog = await Post(second, "ElementCatalog/Create", new { reference = Id(reference), name = "C2" });
        await Until(Id(reference), names => names.Contains("C2"));

        await Text(second, "ElementCatalog/Delete", Id(catalog));
        await Until(Id(reference), names => !names.Contains("C2"));
    }

    [Fact]
    public async Task AConceptAnotherSessionAddsOrRemovesReachesTheElement()
    {
        var first = await UserApi.SignedInAsync(fixture);
        var second = await UserApi.SignedInAsync(fixture);
        var reference = await Post(second, "Reference/Create", new { name = NewName("R") });
        var catalog = await Post(second, "ElementCatalog/Create", new { reference = Id(reference), name = "C1" });
        var group = await Post(second, "ElementGroup/Create", new { parentGroup = Id(catalog), name = "G1" });
        var element = await Post(second, "Element/Create", new { parentGroup = Id(group), name = "E1" });
        var concept = await Post(second, "Concept/Create", new { name = NewName("Pump") });
        async Task<bool> Realized() => (await Post(first, "PropertyOwner/GetById", Id(element))).GetProperty("allContracts")
            .EnumerateArray().Any(c => c.GetProperty("objectId").GetInt32() == concept.GetProperty("objectId").GetInt32());
        async Task Until(bool realized)
        {
            for (var i = 0; i < 100 && await Realized() != realized; i++)
                await Task.Delay(200);
            Assert.Equal(realized, await Realized());
        }
        Assert.False(await Realized());

        await Post(second, "PropertyOwner/AddManyOwnConcepts", new { owner = Id(element), items = new[] { Id(concept) } });
        await Until(true);
        await Post(second, "PropertyOwner/RemoveManyOwnConcepts", new { owner = Id(element), identifiers = new[] { Id(concept) } });
        await Until(false);
    }
    [Fact]
    public async Task AnotherSessionsRenameAndDescriptionsReachTheObjectsAndTheDefinitionTree()
    {
        var first = await UserApi.SignedInAsync(fixture);
        var second = await UserApi.SignedInAsync(fixture);
        var s = Suffix();
        var reference = await Post(second, "Reference/Create", new { name = "R-" + s });
        var catalog = await Post(second, "ElementCatalog/Create", new { reference = Id(reference), name = "C-" + s });
        var group = await Post(second, "ElementGroup/Create", new { parentGroup = Id(catalog), name = "G-" + s });
        var definitions = await Post(second, "PropertyDefinitionGroup/Create", new { parent = Id(await Post(second, "PropertyDefinitionCatalog/Get")), groupName = "PG-" + s });
        var power = await Post(second, "PropertyDefinition/Create", new { typeId = 9, name = "Power", code = "P" + s, description = "Old V" + s, groupId = definitions.GetProperty("objectId").GetInt32() });
        // A member without a value is left out of the answer.
        async Task<string?> Read(string route, JsonElement item, string member) =>
            (await Post(first, route, Id(item))).TryGetProperty(member, out var value) ? value.GetString() : null;
        // The V1 definition model has no description: the definition tree filtered by description (2) marks it by its own.
        async Task<bool> Marked(string filterString)
        {
            var filter = new { pageNumber = 1, pageSize = 500, filterString, filterOptions = 2 };
            var node = (await Post(first, "Tree/GetPropDefClassification", filter)).GetProperty("items").EnumerateArray()
                .SingleOrDefault(n => n.GetProperty("name").GetString() == "PG-" + s);
            return node.ValueKind != JsonValueKind.Undefined && (await Post(first, "Tree/GetPropDefClassificationNodeChildren", new
                    { nodeObject = Id(node.GetProperty("nodeObject")), filter.pageNumber, filter.pageSize, filter.filterString, filter.filterOptions }))
                .GetProperty("items").EnumerateArray().Any(n => n.GetProperty("name").GetString() == "Power" && n.GetProperty("filterConditionApply").GetBoolean());
        }
        Assert.Equal("C-" + s, await Read("ElementCatalog/GetById", catalog, "name"));
        Assert.Null(await Read("ElementGroup/GetById", group, "description"));
        Assert.True(await Marked("V" + s));

        await Post(second, "ElementCatalog/Update", new { objectId = catalog.GetProperty("objectId").GetInt32(), typeId = catalog.GetProperty("typeId").GetInt32(), name = "N-" + s });
        await Post(second, "ElementGroup/Update", new { objectId = group.GetProperty("objectId").GetInt32(), typeId = group.GetProperty("typeId").GetInt32(), description = "D-" + s });
        await Post(second, "PropertyDefinition/Update", new { objectId = power.GetProperty("objectId").GetInt32(), typeId = 9, description = "Rated W" + s });
        // Within the refresh interval (about 7 s).
        async Task<bool> Seen() => await Read("ElementCatalog/GetById", catalog, "name") == "N-" + s
            && await Read("ElementGroup/GetById", group, "description") == "D-" + s && await Marked("W" + s);
        for (var i = 0; i < 100 && !await Seen(); i++)
            await Task.Delay(200);
        Assert.Equal("N-" + s, await Read("ElementCatalog/GetById", catalog, "name"));
        Assert.Equal("D-" + s, await Read("ElementGroup/GetById", group, "description"));
        Assert.True(await Marked("W" + s));
    }

    [Fact]
    public async Task ThisAndAnotherSessionsRenamesReachTheOpenTreesNodes()
    {
        var first = await UserApi.SignedInAsync(fixture);
        var second = await UserApi.SignedInAsync(fixture);
        var s = Suffix();
        var reference = await Post(first, "Reference/Create", new { name = "R-" + s });
        var catalog = await Post(first, "ElementCatalog/Create", new { reference = Id(reference), name = "C-" + s });
        var definitions = await Post(first, "PropertyDefinitionCatalog/Get");
        var groups = new List<(string Route, string Name, JsonElement Group)>();
        foreach (var n in new[] { "1", "2" })
        {
            groups.Add(("ElementGroup", "G" + n, await Post(first, "ElementGroup/Create", new { parentGroup = Id(catalog), name = "G" + n + "-" + s })));
            groups.Add(("PropertyDefinitionGroup", "PG" + n, await Post(first, "PropertyDefinitionGroup/Create", new { parent = Id(definitions), groupName = "PG" + n + "-" + s })));
        }
        // The first session's open trees, filtered by name (1): the catalog's groups and the definition tree's groups.
        async Task<List<JsonElement>> Nodes(string filterString)
        {
            var page = new { pageNumber = 1, pageSize = 1000, options = 2, filterString, filterOptions = 1 };
            var nodes = new List<JsonElement> { (await Post(first, "Tree/GetClassification", page)).GetProperty("items")[0] };
            foreach (var parent in new[] { Id(nodes[0].GetProperty("nodeObject")), Id(reference), Id(catalog) })
                nodes = (await Post(first, "Tree/GetClassificationNodeChildren", new { parentNodeObject = parent, page.pageNumber, page.pageSize, page.options, filterString, page.filterOptions }))
                    .GetProperty("items").EnumerateArray().ToList();
            return nodes.Concat((await Post(first, "Tree/GetPropDefClassification", new { page.pageNumber, page.pageSize, filterString, page.filterOptions }))
                .GetProperty("items").EnumerateArray()).ToList();
        }
        async Task<List<string?>> Shown(string filterString = "") => (await Nodes(filterString)).Select(n => n.GetProperty("name").GetString()).ToList();
        Assert.Empty(groups.Select(g => g.Name + "-" + s).Except(await Shown()));

        // This session renames the first group of each tree, another session the second.
        foreach (var (route, name, group) in groups)
            await Post(name.EndsWith('1') ? first : second, route + "/Update", new { objectId = group.GetProperty("objectId").GetInt32(), typeId = group.GetProperty("typeId").GetInt32(), name = name + " xyz" + s });
        var renamed = groups.Select(g => g.Name + " xyz" + s).ToList();
        for (var i = 0; i < 100 && renamed.Except(await Shown()).Any(); i++)
            await Task.Delay(200);
        Assert.Empty(renamed.Except(await Shown()));
        var marked = (await Nodes("xyz" + s)).Where(n => n.GetProperty("filterConditionApply").GetBoolean()).Select(n => n.GetProperty("name").GetString());
        Assert.Equal(renamed.Order(), marked.Order());
    }
}
