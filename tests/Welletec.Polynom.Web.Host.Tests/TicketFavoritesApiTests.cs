using System.Net;
using System.Net.Http.Json;
using System.Text.Json;
using Xunit;

namespace Welletec.Polynom.Web.Host.Tests;

/// <summary>
/// Tickets' business process, comments and files, the search's conditions and duplicates, favourites,
/// restricted lists, user options and the sign-in services through the V1 routes, as the storage's Polynom user.
/// </summary>
[Collection("WebHost")]
public class TicketFavoritesApiTests(HostFixture fixture) : IClassFixture<HostFixture>
{
    private static int ObjectId(JsonElement item) => item.GetProperty("objectId").GetInt32();

    /// <summary>A catalog of a new reference with groups, each holding the elements of the names given.</summary>
    private static async Task<(JsonElement Catalog, JsonElement[] Groups, List<JsonElement> Elements)> CatalogWith(HttpClient client, params string[][] groups)
    {
        var reference = await Post(client, "Reference/Create", new { name = NewName("Reference") });
        var catalog = await Post(client, "ElementCatalog/Create", new { reference = Id(reference), name = "Catalog" });
        var (made, elements) = (new List<JsonElement>(), new List<JsonElement>());
        foreach (var names in groups)
        {
            made.Add(await Post(client, "ElementGroup/Create", new { parentGroup = Id(catalog), name = "Group" }));
            foreach (var name in names)
                elements.Add(await Post(client, "Element/Create", new { parentGroup = Id(made[^1]), name }));
        }
        return (catalog, made.ToArray(), elements);
    }

    [Fact]
    public async Task TicketBusinessProcessRunsItsCommandsAndStages()
    {
        var client = await UserApi.SignedInAsync(fixture);
        Assert.Equal(JsonValueKind.Object, (await Post(client, "Ticket/GetTemplate")).GetProperty("propertyOwner").ValueKind);
        var (_, _, elements) = await CatalogWith(client, ["Pump P-1"]);
        var ticket = await Post(client, "Ticket/Create", new { name = NewName("Repair"), description = "Seal", structureItem = Id(elements[0]) });
        var id = ObjectId(ticket);
        Assert.Equal(id, ObjectId((await Post(client, "Ticket/GetAdditionalProperties", Id(ticket))).GetProperty("propertyOwner")));
        var me = ObjectId(await Json(await client.GetAsync("api/v1/Login/CurrentUserInfo")));

        // The first command accepts the ticket: its task is done and shown as the first stage.
        Assert.Equal("Принять", (await Post(client, "Ticket/GetBusinessProcessCommands", Id(ticket)))[0].GetProperty("name").GetString());
        await Post(client, "Ticket/ExecuteBusinessProcessCommand", new { ticketId = id, commandNumber = 1, note = "ok" });
        Assert.NotEqual(ticket.GetProperty("status").GetInt32(), (await Post(client, "Ticket/GetById", Id(ticket))).GetProperty("status").GetInt32());
        Assert.NotEqual(0, (await Post(client, "Ticket/GetBusinessProcessDisplayItems", Id(ticket))).GetArrayLength());
        await Post(client, "Ticket/SetApprovementStageUser", new { ticketId = id, userId = me, approvementStageNumber = 1 });
        await Post(client, "Ticket/RemoveApprovementStage", new { ticketId = id, approvementStageNumber = 1 });
        Assert.Equal(id, ObjectId(await Post(client, "Ticket/AddApprovementStage", Id(ticket))));

        // The command after the ticket's own hands it over to a user.
        var commands = await Post(client, "Ticket/GetBusinessProcessCommands", Id(ticket));
        await Post(client, "Ticket/ExecuteBusinessProcessCommand", new { ticketId = id, commandNumber = commands.GetArrayLength(), note = "yours", userId = me });
        await Post(client, "Ticket/ReportToAdministrator", new { ticketId = id, note = "stuck" });
        await Post(client, "Ticket/Revoke", new { ticketId = id, note = "no longer needed" });
        var history = await Post(client, "Ticket/GetHistory", new { objectId = id, typeId = 218, systemEvents = true, usersComments = false });
        Assert.Contains(history.EnumerateArray(), m => m.GetProperty("body").GetString()!.EndsWith("yours"));
    }

    [Fact]
    public async Task TicketIsEditedCommentedGivenFilesAndDeleted()
    {
        var client = await UserApi.SignedInAsync(fixture);
        var ticket = await Post(client, "Ticket/Create", new { name = NewName("Leak"), description = "Pump 3" });
        var updated = await Post(client, "Ticket/Update", new { objectId = ObjectId(ticket), typeId = 218, name = "Leak fixed", description = "Pump 4" });
        Assert.Equal(("Leak fixed", "Pump 4"), (updated.GetProperty("name").GetString(), updated.GetProperty("description").GetString()));

        var comment = await Post(client, "Ticket/CreateComment", new { source = Id(ticket), text = "Seal ordered" });
        Assert.Equal("Seal arrived", (await Post(client, "Ticket/UpdateComment", new { source = Id(comment), text = "Seal arrived" })).GetProperty("body").GetString());
        await Post(client, "Ticket/RemoveComment", Id(comment));
        var history = new { objectId = ObjectId(ticket), typeId = 218, systemEvents = false, usersComments = true };
        // No comment is left: the history then gives none (an empty answer).
        Assert.Equal("", await Text(client, "Ticket/GetHistory", history));

        async Task<string> Upload(string text) =>
            (await (await client.PostAsync("api/v1/File/Upload", new MultipartFormDataContent { { new StringContent(text), "file", "note.txt" } })).Content.ReadAsStringAsync()).Trim('"');
        await Post(client, "File/AddToTicket", new { ticket = Id(ticket), fileName = "note.txt", temporaryFileName = await Upload("first") });
        var file = Assert.Single((await Post(client, "File/GetByTicket", Id(ticket))).EnumerateArray());
        await Post(client, "File/Replace", new { file = Id(file), temporaryFileName = await Upload("second") });
        var download = await client.PostAsJsonAsync("api/v1/File/Download", new { fileName = (await Text(client, "File/GetNameById", Id(file))).Trim('"') });
        Assert.Equal("second", await download.Content.ReadAsStringAsync());
        await Post(client, "File/Delete", Id(file));
        Assert.Equal(0, (await Post(client, "File/GetByTicket", Id(ticket))).GetArrayLength());

        await Post(client, "Ticket/Delete", Id(ticket));
        Assert.Equal(HttpStatusCode.NotFound, (await client.PostAsJsonAsync("api/v1/Ticket/GetById", Id(ticket))).StatusCode);
    }

    [Fact]
    public async Task SearchConditionsAndComplexScopesFindElements()
    {
        var client = await UserApi.SignedInAsync(fixture);
        var (_, groups, elements) = await CatalogWith(client, ["Gear G-1"], ["Gear G-1", "Shaft"]);
        var condition = await Post(client, "Search/GetDefaultSearchCondition");
        var qualifier = condition.GetProperty("searchConditionTargetQualifier");
        Assert.True((await Post(client, "Search/GetSearchCondition", Id(qualifier))).GetProperty("isConceptedProperty").GetBoolean());
        Assert.Equal(condition.GetProperty("propertyName").GetString(),
            (await Post(client, "Search/GetSearchCondition", Id(condition.GetProperty("propertyDefinition")))).GetProperty("propertyName").GetString());
        Assert.Equal("Gear G-1", (await Post(client, "Search/ExecutePropertySearchItem", Id(elements[0]))).GetProperty("name").GetString());

        var operation = condition.GetProperty("definitionMetaData").GetProperty("compareOperationsMetadata").EnumerateArray()
            .First(o => !o.GetProperty("isNullValue").GetBoolean()).GetProperty("operation").GetInt32();
        var value = new { objectId = -1, typeId = 25 };
        var found = await Post(client, "Search/ExecutePropertySearchComplexScopes", new
        {
            groupedOwnerScope = new { intersectionType = false, ownerScopes = groups.Select(Id), groupedOwnerScopes = Array.Empty<object>() },
            pageNumber = 1, pageSize = 10,
            condition = new { enabled = true, intersectionType = 1, simpleConditions = new[] { new { enabled = true, searchConditionTargetQualifier = qualifier, operation, options = 0, value } } },
            values = new { stringProperties = new[] { new { value.objectId, value.typeId, value = "Gear G-1" } } }
        });
        Assert.Equal(new[] { elements[0], elements[1] }.Select(ObjectId).Order(), found.GetProperty("items").EnumerateArray().Select(ObjectId).Order());

        // A comparing condition of a link definition on the name, as the search offers it for the definition's end.
        var definition = await Post(client, "LinkDefinition/CreateLinkDefinition", new
            { parentLinkDefGroup = Id(await Post(client, "LinkDefinition/CreateLinkDefGroup", new { name = NewName("Gears") })), sourceName = "Gear", destinationName = "Shaft" });
        var comparing = await Post(client, "LinkDefinition/CreateComparingConditionDefinition", new { linkDefinition = Id(definition), name = "Same name" });
        await Post(client, "LinkDefinition/AddPropertyQualifier", new { comparingConditionDefinitionEndId = ObjectId(comparing.GetProperty("source")), propertyQualifierIdentifier = qualifier });
        var conditions = await Post(client, "Search/GetComparingConditions", Id(definition.GetProperty("source")));
        Assert.Equal("Same name", Assert.Single(conditions.EnumerateArray()).GetProperty("name").GetString());
    }

    [Fact]
    public async Task DuplicatesAreReplacedAndJoined()
    {
        var client = await UserApi.SignedInAsync(fixture);
        var (catalog, groups, elements) = await CatalogWith(client, ["Twin bolt"], ["Twin bolt"], ["Twin bolt"]);
        async Task<JsonElement> Duplicates() => await Post(client, "Search/GetDuplicates", new { ownerScope = Id(catalog), sourceElement = Id(elements[0]) });
        // The original takes the place of the checked duplicate in its group: the duplicate is deleted.
        var duplicates = (await Duplicates()).EnumerateArray().Where(d => ObjectId(d) != ObjectId(elements[2])).ToArray();
        await Post(client, "Search/ReplaceDuplicates", new { duplicateItems = duplicates });
        Assert.Equal([ObjectId(elements[0])], (await Post(client, "Element/GetByGroup", Id(groups[1]))).EnumerateArray().Select(ObjectId));

        await Post(client, "Search/JoinDuplicates", new
        {
            values = new { }, elements = await Duplicates(), properties = Array.Empty<object>(), documents = Array.Empty<object>(),
            links = Array.Empty<object>(), viewPoints = Array.Empty<object>()
        });
        Assert.Equal([ObjectId(elements[0])], (await Post(client, "Element/GetByGroup", Id(groups[2]))).EnumerateArray().Select(ObjectId));
        Assert.Single((await Duplicates()).EnumerateArray());
    }

    [Fact]
    public async Task FavoritesAreFiledInGroupsExportedAndImported()
    {
        var client = await UserApi.SignedInAsync(fixture);
        var (_, _, elements) = await CatalogWith(client, ["Fav valve", "Fav pipe"]);
        var catalog = await Post(client, "FavoritesCatalog/Get");
        Assert.Equal(ObjectId(catalog), ObjectId(await Post(client, "FavoritesCatalog/GetById", Id(catalog))));
        Assert.Equal(ObjectId(catalog), ObjectId(await Post(client, "FavoritesCatalog/GetByUid", new { id = catalog.GetProperty("id").GetString() })));

        var folder = await Post(client, "FavoritesGroup/Create", new { parent = Id(catalog), name = NewName("Folder") });
        var sub = await Post(client, "FavoritesGroup/Create", new { parent = Id(folder), name = "Sub" });
        await Post(client, "FavoritesGroup/Update", new { objectId = ObjectId(folder), typeId = 169, name = "Valves" });
        Assert.Equal("Valves", (await Post(client, "FavoritesGroup/GetByUid", new { id = folder.GetProperty("id").GetString() })).GetProperty("name").GetString());
        Assert.Equal(["Sub"], Names(await Post(client, "FavoritesGroup/GetByGroup", Id(folder))));
        Assert.Contains("Valves", Names(await Post(client, "FavoritesGroup/GetAll")));

        var valve = await Post(client, "Favorites/Add", new { owner = Id(folder), item = Id(elements[0]) });
        var pipes = await Post(client, "Favorites/AddMany", new { owner = Id(catalog), items = new[] { Id(elements[1]) } });
        Assert.Equal("Fav valve", (await Post(client, "Favorites/GetById", Id(valve))).GetProperty("name").GetString());
        await Post(client, "Favorites/MoveToGroup", new { owner = Id(sub), item = Id(valve) });
        Assert.Equal(["Fav valve"], Names(await Post(client, "Favorites/GetByGroup", Id(sub))));

        // The export holds the groups and the favourites; after they are removed, the import files the favourites again.
        var xml = await (await client.PostAsync("api/v1/FavoritesCatalog/Export", null)).Content.ReadAsByteArrayAsync();
        await Post(client, "Favorites/Remove", Id(valve));
        await Post(client, "Favorites/RemoveMany", new { identifiers = pipes.EnumerateArray().Select(Id) });
        Assert.Empty(Names(await Post(client, "Favorites/GetByCatalog")));
        var import = await client.PostAsync("api/v1/FavoritesCatalog/Import", new MultipartFormDataContent { { new ByteArrayContent(xml), "file", "favorites.xml" } });
        Assert.Equal(2, (await Json(import)).GetProperty("elementsImported").GetInt32());
        Assert.Equal(["Fav pipe"], Names(await Post(client, "Favorites/GetByCatalog")));
        Assert.Equal(["Fav valve"], Names(await Post(client, "Favorites/GetByGroup", Id(sub))));

        await Post(client, "FavoritesGroup/Delete", Id(sub));
        await Post(client, "FavoritesGroup/DeleteMany", new { identifiers = new[] { Id(folder) } });
        Assert.DoesNotContain("Valves", Names(await Post(client, "FavoritesGroup/GetAll")));
    }

    [Fact]
    public async Task RestrictedListCountsOwnersAndRolesAndUserOptionsChange()
    {
        var client = await UserApi.SignedInAsync(fixture);
        var (_, _, elements) = await CatalogWith(client, ["Listed part"]);
        var list = await Post(client, "RestrictedList/Create");
        var listId = new { objectId = ObjectId(list), typeId = 224 };
        Assert.Equal(ObjectId(list), ObjectId(await Post(client, "RestrictedList/GetById", listId)));
        await Post(client, "RestrictedList/AddOwner", new { listId.objectId, listId.typeId, owner = Id(elements[0]) });
        Assert.Single((await Post(client, "RestrictedList/GetStatistics", listId)).EnumerateArray());
        await Post(client, "RestrictedList/RemoveOwner", new { listId.objectId, listId.typeId, owner = Id(elements[0]) });

        var role = (await Post(client, "RestrictedList/GetRoleItems", listId))[0];
        Assert.True((await Post(client, "RestrictedList/UpdateRoleItem", new { listId.objectId, listId.typeId, roleItem = Id(role), value = true })).GetProperty("value").GetBoolean());
        Assert.True((await Post(client, "RestrictedList/GetRoleItem", new { list = listId, roleItem = Id(role) })).GetProperty("value").GetBoolean());
        await Post(client, "RestrictedList/Delete", listId);

        var options = await Post(client, "UserOptions/Update", new { objectsAutoSave = false });
        Assert.False(options.GetProperty("objectsAutoSave").GetBoolean());
        Assert.False((await Post(client, "UserOptions/Get")).GetProperty("objectsAutoSave").GetBoolean());
        await Post(client, "UserOptions/Update", new { objectsAutoSave = true });
    }

    [Fact]
    public async Task SignInServicesAnswerAndTheEventLogGivesATransaction()
    {
        var anonymous = fixture.Factory.CreateClient();
        Assert.False((await Json(await anonymous.GetAsync("api/v1/Login/SsoInfo"))).GetProperty("available").GetBoolean());
        Assert.False((await Post(anonymous, "Sso/GetSettings")).GetProperty("available").GetBoolean());
        Assert.Equal(HttpStatusCode.OK, (await anonymous.GetAsync("api/windows-proto/check?emptycheck=true")).StatusCode);
        var check = await anonymous.GetAsync("api/windows-proto/check");
        Assert.Equal(HttpStatusCode.Unauthorized, check.StatusCode);
        Assert.Contains("Negotiate", check.Headers.WwwAuthenticate.ToString());

        var client = await UserApi.SignedInAsync(fixture);
        await CatalogWith(client);
        var transactions = new List<JsonElement>();
        foreach (var session in (await Post(client, "EventLog/GetSessionRecords")).EnumerateArray())
            transactions.AddRange((await Post(client, "EventLog/GetTransactionRecords", Id(session))).EnumerateArray());
        var transaction = transactions[^1];
        Assert.Equal(transaction.GetProperty("name").GetString(),
            (await Post(client, "EventLog/GetTransactionRecordsGroup", Id(transaction))).GetProperty("name").GetString());
    }
}
