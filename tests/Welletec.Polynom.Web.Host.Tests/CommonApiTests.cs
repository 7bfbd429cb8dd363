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
    public async Task FilteredListsCountOnlyTheirMatches()
    {
        var client = await SignedInAsync(fixture);
        var s = Suffix();
        // A third restricted list that the filter does not match.
        for (var i = 0; i < 3; i++)
        {
            if (i < 2)
            {
                await Post(client, "Concept/Create", new { name = $"Pump {i} {s}" });
                await Post(client, "User/Create", new { login = $"u{i}_{s}", password = "Secret-4" });
            }
            var list = await Post(client, "RestrictedList/Create", null);
            await Post(client, "RestrictedList/Update", new
            {
                objectId = list.GetProperty("objectId").GetInt32(), typeId = list.GetProperty("typeId"), name = i < 2 ? $"Export {i} {s}" : NewName("Other"), code = "RL" + Suffix()
            });
        }

        // Page 1 of size 1 holds one match; the total is both matches, not every object.
        foreach (var route in new[] { "Concept/GetAll", "User/GetAll", "RestrictedList/GetAll" })
        {
            var page = await Post(client, route, new { filterString = s, pageNumber = 1, pageSize = 1 });
            Assert.Single(page.GetProperty("items").EnumerateArray());
            Assert.Equal(2, page.GetProperty("totalCount").GetInt32());
        }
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
        Assert.Equal(3, (await Post(client, "Element/GetByGroup", Id(group))).GetArrayLength());
        var duplicates = await Post(client, "Search/GetDuplicates", new { ownerScope = Id(group), sourceElement = Id(elements[0]) });
        Assert.Equal(2, duplicates.GetArrayLength());
        // The items go back as found (all checked): the duplicate that is not the original is deleted.
        await Post(client, "Search/DeleteDuplicates", new { duplicateItems = duplicates });
        Assert.Equal(["Twin nut", "Other nut"], Names(await Post(client, "Element/GetByGroup", Id(group))).Order().Reverse());
        Assert.Equal(2, (await Post(client, "ElementGroup/GetStatistics", Id(group))).GetProperty("objectsCount").GetInt32());
    }

    [Fact]
    public async Task FullTextSearchFindsCreatedElementByName()
    {
        var client = await UserApi.SignedInAsync(fixture);
        var name = "Washer" + Guid.NewGuid().ToString("N")[..8];
        var (_, elements) = await GroupWith(client, name);
        // The sign-in starts loading the full-text index: wait until the search reports it ready.
        for (var i = 0; i < 60 && (await Post(client, "Search/GetStatus")).GetProperty("status").ToString() is not ("2" or "Ready"); i++)
            await Task.Delay(500);
        var found = await Post(client, "Search/ExecuteSearch", new { searchText = name, pageNumber = 1, pageSize = 10 });
        Assert.Equal([elements[0].GetProperty("objectId").GetInt32()], found.GetProperty("items").EnumerateArray().Select(i => i.GetProperty("objectId").GetInt32()));
        found = await Post(client, "Search/ExecuteSearch", new { searchText = "zz" + Guid.NewGuid().ToString("N"), pageNumber = 1, pageSize = 10 });
        Assert.Equal(0, found.GetProperty("items").GetArrayLength());
    }

    [Fact]
    public async Task SearchConditionIsStoredReadAndDeleted()
    {
        var client = await UserApi.SignedInAsync(fixture);
        var (group, _) = await GroupWith(client);
        var condition = await Post(client, "Search/GetDefaultSearchCondition");
        var operation = condition.GetProperty("definitionMetaData").GetProperty("compareOperationsMetadata").EnumerateArray()
            .First(o => !o.GetProperty("isNullValue").GetBoolean()).GetProperty("operation").GetInt32();
        var value = new { objectId = -1, typeId = 25 };
        var name = "Nuts " + Guid.NewGuid().ToString("N")[..8];
        await Post(client, "Search/CreateStoredCondition", new
        {
            name, ownerScope = Id(group), pageNumber = 1, pageSize = 10,
            condition = new
            {
                enabled = true, intersectionType = 1,
                simpleConditions = new[]
                {
                    new { enabled = true, searchConditionTargetQualifier = condition.GetProperty("searchConditionTargetQualifier"), operation, options = 0, value }
                }
            },
            values = new { stringProperties = new[] { new { value.objectId, value.typeId, value = "Twin nut" } } }
        });
        var stored = (await Post(client, "Search/GetStoredConditions")).EnumerateArray().Single(c => c.GetProperty("name").GetString() == name);
        var read = await Post(client, "Search/GetStoredCondition", Id(stored));
        Assert.Equal(group.GetProperty("objectId").GetInt32(), read.GetProperty("ownerScope").GetProperty("objectId").GetInt32());
        Assert.Equal("Twin nut", read.GetProperty("values").GetProperty("stringProperties")[0].GetProperty("value").GetString());
        await Post(client, "Search/DeleteStoredCondition", Id(stored));
        Assert.DoesNotContain(name, Names(await Post(client, "Search/GetStoredConditions")));
    }

    [Fact]
    public async Task SubscriptionRunsAsBackgroundTask()
    {
        var client = await UserApi.SignedInAsync(fixture);
        await Post(client, "BackgroundTask/SubscribeOnStructureItem", new { objectId = int.MaxValue, typeId = 39 });
        Assert.Equal(1, (await Post(client, "BackgroundTask/GetAll")).GetArrayLength());
    }
}
