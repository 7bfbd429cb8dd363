using System.Text.Json;
using Welletec.Polynom.Api;
using Xunit;

namespace Welletec.Polynom.Web.Host.Tests;

/// <summary>The event log: its tree through the V1 routes, down to the records of objects made and deleted there, and its tree, settings, export and clear through the administrator API.</summary>
[Collection("WebHost")]
public class EventLogApiTests(HostFixture fixture) : IClassFixture<HostFixture>
{
    private static Task<JsonElement> Post(HttpClient client, string route, object? body = null) => UserApi.Post(client, route, body, "");

    /// <summary>A node's page of children (its session's when sessionId is given: the administrator API).</summary>
    private static async Task<List<JsonElement>> Children(HttpClient client, string route, JsonElement node, string? sessionId = null) =>
        (await Post(client, route, new { sessionId, parentNodeObject = Id(node.GetProperty("nodeObject")), filterString = "", pageNumber = 1, pageSize = 1000 }))
        .GetProperty("items").EnumerateArray().ToList();

    /// <summary>The nodes under the root: sessions, their transactions and records, at any depth.</summary>
    private static async Task<List<JsonElement>> Descendants(HttpClient client, string route, JsonElement root, string? sessionId = null)
    {
        var nodes = new List<JsonElement>();
        for (var level = new List<JsonElement> { root }; level.Count > 0;)
        {
            var next = new List<JsonElement>();
            foreach (var node in level.Where(n => !n.GetProperty("leaf").GetBoolean()))
                next.AddRange(await Children(client, route, node, sessionId));
            nodes.AddRange(next);
            level = next;
        }
        return nodes;
    }

    [Fact]
    public async Task EventLogTreeIsBrowsedDownToTheRecordOfAChange()
    {
        // A Polynom user made by the administrator API: the administrator's session is closed after it.
        var login = "u_" + Guid.NewGuid().ToString("N")[..8];
        await Post(await UserApi.AdministratorAsync(fixture), "api/administrator/Storage/CreatePolynomUser",
            new { storageId = await UserApi.StorageIdAsync(fixture), userName = login, password = "Secret-5", confirmPassword = "Secret-5" });
        var client = await UserApi.SignedInAsync(fixture);

        // A reference, catalog, group and element made through the V1 routes and the element deleted: each logged in this session.
        var tag = Guid.NewGuid().ToString("N")[..8];
        var reference = await Post(client, "api/v1/Reference/Create", new { name = "R" + tag });
        var catalog = await Post(client, "api/v1/ElementCatalog/Create", new { reference = Id(reference), name = "C" + tag });
        var group = await Post(client, "api/v1/ElementGroup/Create", new { parentGroup = Id(catalog), name = "G" + tag });
        var element = await Post(client, "api/v1/Element/Create", new { parentGroup = Id(group), name = "E" + tag });
        await Post(client, "api/v1/Element/Delete", new { objectId = element.GetProperty("objectId").GetInt32(), typeId = element.GetProperty("typeId").GetInt32(), deleteWithViewpoints = true });

        // Root -> sessions -> transactions -> the records of the changes, one each (the element's: created, deleted).
        var root = await Post(client, "api/v1/Tree/GetEventLog", new { filterString = "" });
        var nodes = await Descendants(client, "api/v1/Tree/GetEventLogNode", root);
        List<JsonElement> Records(string name) => nodes.Where(r => r.GetProperty("leaf").GetBoolean() && r.GetProperty("name").GetString()!.Contains(name)).ToList();
        Assert.True(new[] { "R", "C", "G" }.All(p => Records(p + tag).Count == 1) && Records("E" + tag).Count == 2,
            string.Join(", ", nodes.Select(r => r.GetProperty("name").GetString())));
        var record = Records("E" + tag)[0];

        var read = await Post(client, "api/v1/EventLog/GetEventRecord", Id(record.GetProperty("nodeObject")));
        Assert.Equal(record.GetProperty("name").GetString(), read.GetProperty("message").GetString());
        var session = nodes.First(n => n.GetProperty("nodeObject").GetProperty("typeId").GetInt32() == 118);
        Assert.Equal(session.GetProperty("name").GetString(),
            (await Post(client, "api/v1/EventLog/GetSessionRecordsGroup", Id(session.GetProperty("nodeObject")))).GetProperty("moduleName").GetString());
        Assert.Equal(root.GetProperty("nodeObject").GetProperty("objectId").GetInt32(), (await Post(client, "api/v1/EventLog/GetRoot")).GetProperty("objectId").GetInt32());
        var sessions = (await Post(client, "api/v1/EventLog/GetSessionRecords")).EnumerateArray().ToList();
        Assert.Contains(sessions, g => g.GetProperty("objectId").GetInt32() == session.GetProperty("nodeObject").GetProperty("objectId").GetInt32());
        var groups = sessions.ToList();
        foreach (var sessionGroup in sessions)
            groups.AddRange((await Post(client, "api/v1/EventLog/GetTransactionRecords", Id(sessionGroup))).EnumerateArray());
        var records = new List<JsonElement>();
        foreach (var recordsGroup in groups)
            records.AddRange((await Post(client, "api/v1/EventLog/GetEventRecords", Id(recordsGroup))).EnumerateArray());
        Assert.Contains(records, r => r.GetProperty("message").GetString() == read.GetProperty("message").GetString());

        // Clearing drops the closed sessions (the administrator's) and keeps the open ones (this one).
        Assert.Contains(sessions, g => g.GetProperty("sessionResult").GetInt32() != 0);
        await Post(client, "api/v1/EventLog/Clear");
        var left = (await Post(client, "api/v1/EventLog/GetSessionRecords")).EnumerateArray().ToList();
        Assert.NotEmpty(left);
        Assert.All(left, g => Assert.Equal(0, g.GetProperty("sessionResult").GetInt32()));
    }

    /// <summary>A closed session with a transaction holding a record (message returned), added to the log directly through the client API.</summary>
    private async Task<string> AddRecordsDirectlyAsync()
    {
        using var session = UserSession(fixture, await UserApi.StorageIdAsync(fixture));
        var message = "Imported " + Guid.NewGuid().ToString("N")[..8];
        var transaction = session.Objects.StartTransaction();
        session.Objects.EventLogRoot.AddSessionRecordsGroupDirectly("Import", "vm", null!, DateTime.Now.AddHours(-1), DateTime.Now, SessionRecordsGroupResult.Closed)
            .AddTransactionRecordsGroupDirectly(DateTime.Now.AddHours(-1), DateTime.Now, TransactionRecordsGroupResult.Commited)
            .AddEventRecordDirectly(message, DateTime.Now, null!, EventRecordType.Event, null!);
        transaction.Commit();
        return message;
    }

    [Fact]
    public async Task AdministratorBrowsesSetsExportsAndClearsTheEventLog()
    {
        const string events = "api/administrator/Event/";
        var message = await AddRecordsDirectlyAsync();
        var admin = await UserApi.AdministratorAsync(fixture);
        var signIn = await Post(admin, "api/administrator/Storage/SignIn",
            new { storageId = await UserApi.StorageIdAsync(fixture), userName = UserApi.Login, password = UserApi.Password });
        var sessionId = signIn.GetProperty("sessionId").GetString()!;
        var query = "?sessionId=" + sessionId;
        string Of(JsonElement node) => query + "&objectId=" + node.GetProperty("nodeObject").GetProperty("objectId") + "&typeId=" + node.GetProperty("nodeObject").GetProperty("typeId");

        // Root -> the imported session -> its transaction -> the record, each read by its own route.
        var root = await Post(admin, events + "GetEventLogTree", new { sessionId, filterString = "", refresh = true });
        var session = (await Children(admin, events + "GetEventLogTreeNode", root, sessionId)).Single(n => n.GetProperty("name").GetString() == "Import");
        Assert.Equal("Import", (await Post(admin, events + "GetSessionRecordGroup" + Of(session))).GetProperty("moduleName").GetString());
        var transaction = Assert.Single(await Children(admin, events + "GetEventLogTreeNode", session, sessionId));
        Assert.Equal(transaction.GetProperty("nodeObject").GetProperty("objectId").GetInt32(),
            (await Post(admin, events + "GetTransactionRecordGroup" + Of(transaction))).GetProperty("objectId").GetInt32());
        var record = Assert.Single(await Children(admin, events + "GetEventLogTreeNode", transaction, sessionId));
        Assert.Equal(message, (await Post(admin, events + "GetEventRecord" + Of(record))).GetProperty("message").GetString());

        // Settings: updated, answered and read back.
        var updated = await Post(admin, events + "UpdateSettings", new { sessionId, isAutoClearEnabled = true, autoClearHistoryStorageTimeInDays = 30 });
        Assert.Equal(30, updated.GetProperty("autoClearHistoryStorageTimeInDays").GetInt32());
        var settings = await Post(admin, events + "GetSettings" + query);
        Assert.True(settings.GetProperty("isAutoClearEnabled").GetBoolean());
        Assert.Equal(30, settings.GetProperty("autoClearHistoryStorageTimeInDays").GetInt32());

        // Export of the whole log: an item whose file holds the record, then deleted.
        await Post(admin, events + "Export", new { sessionId, filterString = "", all = true });
        await Post(admin, events + "GetExportWait" + query);
        await Post(admin, events + "CancelExport", new { sessionId });
        var name = Assert.Single((await Post(admin, events + "GetExportItems" + query)).EnumerateArray()).GetProperty("name").GetString()!;
        var file = await admin.PostAsync(events + "GetExportFile" + query + "&name=" + name, null);
        Assert.Contains(message, await file.Content.ReadAsStringAsync());
        await Post(admin, events + "DeleteExportItem" + query + "&name=" + name);
        Assert.Empty((await Post(admin, events + "GetExportItems" + query)).EnumerateArray());

        // Clearing removes the closed sessions with their transactions; the open ones stay.
        await Post(admin, events + "Clear" + query);
        root = await Post(admin, events + "GetEventLogTree", new { sessionId, filterString = "", refresh = true });
        var sessions = await Children(admin, events + "GetEventLogTreeNode", root, sessionId);
        Assert.NotEmpty(sessions);
        Assert.DoesNotContain(sessions, n => n.GetProperty("name").GetString() == "Import");
    }
}
