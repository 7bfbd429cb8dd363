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
}
