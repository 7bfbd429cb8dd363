using System.Net.Http.Json;
using System.Text.Json;
using Xunit;

namespace Welletec.Polynom.Web.Host.Tests;

/// <summary>
/// The common services through the V1 routes: about/settings/plugins, recent items, user options,
/// duplicates, full-text search and background tasks, as the Polynom user of the fixture's storage.
/// </summary>
[Collection("WebHost")]
public class CommonApiTests(HostFixture fixture) : IClassFixture<HostFixture>
{
    private static async Task<JsonElement> Post(HttpClient client, string route, object? body = null)
    {
        var response = body == null
            ? await client.PostAsync("api/v1/" + route, null)
            : await client.PostAsJsonAsync("api/v1/" + route, body);
        var text = await response.Content.ReadAsStringAsync();
        Assert.True(response.IsSuccessStatusCode, route + ": " + text);
        return text.Length == 0 ? default : JsonDocument.Parse(text).RootElement;
    }

    private static object Id(JsonElement item) =>
        new { objectId = item.GetProperty("objectId").GetInt32(), typeId = item.GetProperty("typeId") };

    private static IEnumerable<string?> Names(JsonElement items) =>
        items.EnumerateArray().Select(i => i.GetProperty("name").GetString());

    /// <summary>A group of a new reference and catalog, with elements of the given names.</summary>
    private static async Task<(JsonElement Group, JsonElement[] Elements)> GroupWith(HttpClient client, params string[] names)
    {
        var reference = await Post(client, "Reference/Create", new { name = "Reference " + Guid.NewGuid().ToString("N")[..8] });
        var catalog = await Post(client, "ElementCatalog/Create", new { reference = Id(reference), name = "Catalog" });
        var group = await Post(client, "ElementGroup/Create", new { parentGroup = Id(catalog), name = "Group" });
        var elements = new List<JsonElement>();
        foreach (var name in names)
            elements.Add(await Post(client, "Element/Create", new { parentGroup = Id(group), name }));
        return (group, elements.ToArray());
    }

    [Fact]
    public async Task AboutSettingsAndPluginsAnswerWithoutSignIn()
    {
        var client = fixture.Factory.CreateClient();
        Assert.False(string.IsNullOrEmpty((await Post(client, "Common/GetAbout")).GetProperty("productVersion").GetString()));
        var server = await Post(client, "Common/GetAppServerConfiguration");
        Assert.Equal("127.0.0.1", server.GetProperty("address").GetString());
        Assert.Equal(fixture.AppServerPort.ToString(), server.GetProperty("port").GetString());
        Assert.Contains("Basic", Names(await Post(client, "Common/GetPluginsList")));
    }

    [Fact]
    public async Task RecentItemsFollowTheUser()
    {
        var client = await UserApi.SignedInAsync(fixture);
        var (_, elements) = await GroupWith(client, "Recent bolt");
        await Post(client, "RecentItem/Create", Id(elements[0]));
        Assert.Contains("Recent bolt", Names(await Post(client, "RecentItem/Get")));
        await Post(client, "RecentItem/Delete", Id(elements[0]));
        Assert.DoesNotContain("Recent bolt", Names(await Post(client, "RecentItem/Get")));
    }

    [Fact]
    public async Task UserOptionsAreTheSignedInUsers()
    {
        var client = await UserApi.SignedInAsync(fixture);
        var options = await Post(client, "UserOptions/Get");
        Assert.False(options.GetProperty("viewApplicableOnly").GetBoolean());
        Assert.False((await Post(client, "UserOptions/GetUserNotificationsOptions")).GetProperty("recieveEmailTicketEvents").GetBoolean());
    }

    [Fact]
    public async Task DuplicatesByNameAreFound()
    {
        var client = await UserApi.SignedInAsync(fixture);
        var (group, elements) = await GroupWith(client, "Twin nut", "Twin nut", "Other nut");
        var duplicates = await Post(client, "Search/GetDuplicates", new { ownerScope = Id(group), sourceElement = Id(elements[0]) });
        Assert.Equal(2, duplicates.GetArrayLength());
    }

    [Fact]
    public async Task FullTextSearchFindsNothingForUnknownText()
    {
        var client = await UserApi.SignedInAsync(fixture);
        // The sign-in starts loading the full-text index: wait until the search reports it ready.
        for (var i = 0; i < 60 && (await Post(client, "Search/GetStatus")).GetProperty("status").ToString() is not ("2" or "Ready"); i++)
            await Task.Delay(500);
        var found = await Post(client, "Search/ExecuteSearch", new { searchText = "zz" + Guid.NewGuid().ToString("N"), pageNumber = 1, pageSize = 10 });
        Assert.Equal(0, found.GetProperty("items").GetArrayLength());
    }

    [Fact]
    public async Task SubscriptionRunsAsBackgroundTask()
    {
        var client = await UserApi.SignedInAsync(fixture);
        await Post(client, "BackgroundTask/SubscribeOnStructureItem", new { objectId = int.MaxValue, typeId = 39 });
        Assert.Equal(1, (await Post(client, "BackgroundTask/GetAll")).GetArrayLength());
    }
}
