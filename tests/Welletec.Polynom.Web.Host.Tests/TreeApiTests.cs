using System.Text.Json;
using Xunit;

namespace Welletec.Polynom.Web.Host.Tests;

/// <summary>The classification tree and the favourites through the V1 routes, as the storage's Polynom user.</summary>
[Collection("WebHost")]
public class TreeApiTests(HostFixture fixture) : IClassFixture<HostFixture>
{
    /// <summary>A reference, catalogue, group and element (names "R-", "C-", "G-", "E-" + suffix) made in a session of the user.</summary>
    private async Task<(string Suffix, object Element)> CreateElementAsync()
    {
        using var session = UserSession(fixture, await UserApi.StorageIdAsync(fixture));
        var suffix = Guid.NewGuid().ToString("N")[..8];
        var transaction = session.Objects.StartTransaction();
        var element = session.Objects.CreateReference("R-" + suffix).CreateCatalog("C-" + suffix).CreateGroup("G-" + suffix).CreateElement("E-" + suffix);
        transaction.Commit();
        return (suffix, new { objectId = element.ObjectId, typeId = (int)element.ObjectType });
    }

    [Fact]
    public async Task ClassificationTreeIsBrowsedDownToANewElement()
    {
        var (suffix, _) = await CreateElementAsync();
        var client = await UserApi.SignedInAsync(fixture);

        var node = (await Post(client, "Tree/GetClassification", new { options = 2 })).GetProperty("items")[0];
        // Root -> reference -> catalogue -> group -> element, each found by its name among the node's children.
        foreach (var name in new[] { "R-", "C-", "G-", "E-" }.Select(prefix => prefix + suffix))
        {
            var children = (await Post(client, "Tree/GetClassificationNodeChildren",
                new { parentNodeObject = Id(node.GetProperty("nodeObject")), pageNumber = 1, pageSize = 100, options = 2 }))
                .GetProperty("items").EnumerateArray().ToList();
            node = children.FirstOrDefault(n => n.GetProperty("name").GetString() == name);
            Assert.True(node.ValueKind == JsonValueKind.Object,
                name + " not among " + string.Join(", ", children.Select(n => n.GetProperty("name").GetString())));
        }
        Assert.True(node.GetProperty("leaf").GetBoolean());
    }

    [Fact]
    public async Task ASubgroupIsListedOnceUnderItsGroupWithElementsShown()
    {
        var client = await UserApi.SignedInAsync(fixture);
        var s = Suffix();
        var reference = await Post(client, "Reference/Create", new { name = "R-" + s });
        var catalog = await Post(client, "ElementCatalog/Create", new { reference = Id(reference), name = "C-" + s });
        var group = await Post(client, "ElementGroup/Create", new { parentGroup = Id(catalog), name = "G-" + s });
        await Post(client, "ElementGroup/Create", new { parentGroup = Id(group), name = "S-" + s });

        // Root -> reference -> catalogue -> group, then the group's children: the subgroup once, and the group counts one child.
        var node = (await Post(client, "Tree/GetClassification", new { options = 2 })).GetProperty("items")[0];
        foreach (var name in new[] { "R-", "C-", "G-", "S-" }.Select(prefix => prefix + s))
        {
            if (name[0] == 'S')
                Assert.Equal(1, node.GetProperty("count").GetInt32());
            node = Assert.Single((await Post(client, "Tree/GetClassificationNodeChildren",
                    new { parentNodeObject = Id(node.GetProperty("nodeObject")), pageNumber = 1, pageSize = 500, options = 2 }))
                .GetProperty("items").EnumerateArray(), n => n.GetProperty("name").GetString() == name);
        }
    }

    [Fact]
    public async Task AnElementAddedToFavoritesIsListed()
    {
        var (suffix, element) = await CreateElementAsync();
        var client = await UserApi.SignedInAsync(fixture);

        var catalog = await Post(client, "FavoritesCatalog/Get");
        var added = await Post(client, "Favorites/Add", new { owner = Id(catalog), item = element });
        Assert.Equal("E-" + suffix, added.GetProperty("name").GetString());

        var listed = await Post(client, "Favorites/GetByCatalog");
        Assert.Contains("E-" + suffix, listed.EnumerateArray().Select(item => item.GetProperty("name").GetString()));
        Assert.True((await Post(client, "Favorites/IsInFavorites", element)).GetBoolean());
    }

    [Fact]
    public async Task FavouritesWithAnAmpersandInANameExportAsXml()
    {
        var client = await UserApi.SignedInAsync(fixture);
        var reference = await Post(client, "Reference/Create", new { name = NewName("R") });
        var catalog = await Post(client, "ElementCatalog/Create", new { reference = Id(reference), name = NewName("C") });
        var group = await Post(client, "ElementGroup/Create", new { parentGroup = Id(catalog), name = NewName("G") });
        var name = "Bolts & <Nuts> " + Suffix();
        var element = await Post(client, "Element/Create", new { parentGroup = Id(group), name });
        await Post(client, "Favorites/Add", new { owner = Id(await Post(client, "FavoritesCatalog/Get")), item = Id(element) });

        var response = await client.PostAsync("api/v1/FavoritesCatalog/Export", null);
        Assert.True(response.IsSuccessStatusCode);
        var xml = new System.Xml.XmlDocument();
        xml.LoadXml(await response.Content.ReadAsStringAsync());
        Assert.Contains(name, xml.SelectNodes("//Name")!.Cast<System.Xml.XmlNode>().Select(n => n.InnerText));
    }
}
