using System.Text.Json;
using Xunit;

namespace Welletec.Polynom.Web.Host.Tests;

/// <summary>
/// Restricted lists made after the session read its list of all lists (and after other objects), and the user's
/// options for them, through the V1 routes.
/// </summary>
[Collection("WebHost")]
public class RestrictedListApiTests(HostFixture fixture) : IClassFixture<HostFixture>
{
    private static async Task<(JsonElement List, string Code)> CreateListAsync(HttpClient client)
    {
        var list = await Post(client, "RestrictedList/Create", null);
        var code = "RL" + Suffix();
        await Post(client, "RestrictedList/Update", new
        {
            objectId = list.GetProperty("objectId").GetInt32(), typeId = list.GetProperty("typeId"), name = NewName("Export"), code
        });
        return (list, code);
    }

    private static async Task<IEnumerable<string?>> Codes(HttpClient client, string route) =>
        (await Post(client, route, new { pageNumber = 0, pageSize = 0 })).GetProperty("items").EnumerateArray().Select(i => i.GetProperty("code").GetString());

    [Fact]
    public async Task ListMadeLaterIsFoundAndHoldsAnElement()
    {
        var client = await SignedInAsync(fixture);
        await Codes(client, "RestrictedList/GetAll");
        var reference = await Post(client, "Reference/Create", new { name = NewName("Reference") });
        var catalog = await Post(client, "ElementCatalog/Create", new { reference = Id(reference), name = "Pumps" });
        var group = await Post(client, "ElementGroup/Create", new { parentGroup = Id(catalog), name = "Centrifugal" });
        var element = Id(await Post(client, "Element/Create", new { parentGroup = Id(group), name = "Pump KM-80" }));
        var (list, code) = await CreateListAsync(client);
        var listId = list.GetProperty("objectId").GetInt32();

        Assert.Contains(code, await Codes(client, "RestrictedList/GetAll"));
        Assert.Contains(code, await Codes(client, "RestrictedList/GetByUser"));
        Assert.Equal(code, (await Post(client, "RestrictedList/GetByCode", new { code })).GetProperty("code").GetString());

        await Text(client, "RestrictedList/AddOwner", new { objectId = listId, owner = element });
        Assert.Single((await Post(client, "RestrictedList/GetOwners", Id(list))).EnumerateArray());
        Assert.False((await Post(client, "RestrictedList/SetItem", new { objectId = listId, owner = element, value = false }))
            .GetProperty("value").GetBoolean());
        Assert.Contains((await Post(client, "RestrictedList/GetByGroupPropertyOwner", element)).EnumerateArray(),
            i => i.GetProperty("restrictedList").GetProperty("objectId").GetInt32() == listId && !i.GetProperty("value").GetBoolean());
    }

    [Fact]
    public async Task UserSwitchesOnAListMadeLater()
    {
        var client = await SignedInAsync(fixture);
        await Post(client, "UserOptions/Get", null);
        var (list, _) = await CreateListAsync(client);
        var options = (await Post(client, "UserOptions/Get", null)).GetProperty("additionalUserOptions")
            .GetProperty("userOptionsForRestrictedLists").EnumerateArray()
            .Single(o => o.GetProperty("restrictedList").GetProperty("objectId").GetInt32() == list.GetProperty("objectId").GetInt32());
        Assert.False(options.GetProperty("isEnabled").GetBoolean());

        await Post(client, "UserOptions/Update", new { userOptionsForRestrictedLists = new[] { new { restrictedList = Id(list), isEnabled = true } } });
        Assert.True((await Post(client, "UserOptions/GetUserOptionsForRestrictedList", Id(options))).GetProperty("isEnabled").GetBoolean());
    }
}
