using System.Net;
using System.Net.Http.Json;
using System.Text.Json;
using Welletec.Polynom.Api;
using Welletec.Polynom.Engine.Concurrency.Session;
using Welletec.Polynom.StorageService;
using Welletec.Polynom.Tools;
using Welletec.Polynom.Tools.Config;
using Welletec.Polynom.Tools.Config.Factory;
using Welletec.Polynom.Tools.User;
using Xunit;

namespace Welletec.Polynom.Web.Host.Tests;

/// <summary>The administrator's storage jobs against the throwaway PostgreSQL (WELLETEC_TEST_PG).</summary>
[Collection("WebHost")]
public class StorageTests(HostFixture fixture) : IClassFixture<HostFixture>
{
    private const string Storage = "api/administrator/Storage/";

    private static readonly string Host = (string)Pg["Host"], User = (string)Pg["Username"], Password = (string)Pg["Password"];
    private static readonly int Port = int.Parse((string)Pg["Port"]);

    /// <summary>A create, update or database-list request for the test server.</summary>
    private static object Server(string name, string? id = null) =>
        new { storageId = id, name, providerType = 1, dataSource = Host, port = Port, userName = User, password = Password };

    /// <summary>Drops a test database through the engine (it ends the database's sessions first).</summary>
    private static void Drop(string catalog)
    {
        try
        {
            DatabaseServiceFactory.Create(Database(catalog)).DropDatabase();
        }
        catch (Exception) { } // never created
    }

    private static string NewCatalog() => "welletec_013_" + Guid.NewGuid().ToString("N");

    private static Task<JsonElement> Post(HttpClient client, string action, object? body = null) => UserApi.Post(client, action, body, Storage);

    private static async Task<string> CreateStorage(HttpClient client, string name) =>
        (await Post(client, "Create", Server(name))).GetProperty("id").GetString()!;

    [Fact]
    public async Task StorageIsCreatedListedUpdatedRenamedAndDeleted()
    {
        var client = await AdministratorAsync(fixture);
        var name = "s_" + Guid.NewGuid().ToString("N");
        var id = await CreateStorage(client, name);

        // The same name again, or a server that cannot be reached, is refused and nothing is saved.
        Assert.Equal(HttpStatusCode.BadRequest, (await client.PostAsJsonAsync(Storage + "Create", Server(name.ToUpperInvariant()))).StatusCode);
        var unreachable = await client.PostAsJsonAsync(Storage + "Create",
            new { name = name + "x", providerType = 1, dataSource = "127.0.0.1", port = 1, userName = "u", password = "p" });
        Assert.Equal(HttpStatusCode.BadRequest, unreachable.StatusCode);
        var all = (await Post(client, "GetAll")).EnumerateArray().Select(s => s.GetProperty("name").GetString()).ToList();
        Assert.Contains(name, all);
        Assert.DoesNotContain(name + "x", all);

        await Post(client, "Update", Server(name + "u", id));
        await Post(client, "Rename", new { storageId = id, name = name + "r" });
        var storage = await Post(client, "GetById?storageId=" + id);
        Assert.Equal(name + "r", storage.GetProperty("name").GetString());
        Assert.Equal(User, storage.GetProperty("userName").GetString());

        await Post(client, "Delete?storageId=" + id);
        Assert.DoesNotContain((await Post(client, "GetAll")).EnumerateArray(), s => s.GetProperty("id").GetString() == id);
        Assert.Equal(HttpStatusCode.NotFound, (await client.PostAsync(Storage + "Delete?storageId=" + id, null)).StatusCode);
    }

    [Fact]
    public async Task BlankDatabaseIsCreatedCheckedAndRebuilt()
    {
        var client = await AdministratorAsync(fixture);
        var catalog = NewCatalog();
        try
        {
            var id = await CreateStorage(client, catalog);
            await Post(client, "CreateBlank", new { storageId = id, initialCatalog = catalog });

            Assert.Contains(catalog, (await Post(client, "GetDatabases", Server(""))).EnumerateArray().Select(d => d.GetString()));
            var info = await Post(client, "GetInfo?storageId=" + id);
            Assert.Equal(catalog, info.GetProperty("initialCatalog").GetString());
            Assert.True((await Post(client, "CheckStorageVersion?storageId=" + id)).GetProperty("areEqual").GetBoolean());
            await Post(client, "TestConnection?storageId=" + id);
            await Post(client, "TestConnectionServer?storageId=" + id);
            await Post(client, "RebuildAllIndexes", new { storageId = id });
            await Post(client, "RecreateBlank", new { storageId = id });
            await Post(client, "MigrateStorage", new { storageId = id });
            // The server trusts any password here; the new one is what the storage configuration keeps.
            await Post(client, "ChangeAuthorizationInfo", new { storageId = id, userName = User, password = "changed-1", confirmPassword = "changed-1" });
            Assert.Equal("changed-1", ConfigurationFactory.EnsureGet().GetStorage(Guid.Parse(id)).AuthorizationInfo.Password);

            // A second storage is pointed at the existing database.
            var second = await CreateStorage(client, catalog + "_2");
            await Post(client, "SetExists", new { storageId = second, initialCatalog = catalog });
            Assert.Equal(info.GetProperty("version").GetString(), (await Post(client, "GetInfo?storageId=" + second)).GetProperty("version").GetString());
        }
        finally
        {
            Drop(catalog);
        }
    }

    [Fact]
    public async Task StorageIsCreatedFromTemplate()
    {
        var client = await AdministratorAsync(fixture);
        string source = NewCatalog(), target = NewCatalog();
        try
        {
            var sourceId = await CreateStorage(client, source);
            await Post(client, "CreateBlank", new { storageId = sourceId, initialCatalog = source });
            // The engine packs the database's backup into a template in the default backup folder.
            var backupFolder = Path.Combine(Welletec.Polynom.Common.Environment.DataPath, "Backup");
            Directory.CreateDirectory(backupFolder);
            DatabaseServiceFactory.Create(Database(source)).CreateTemplateFromDatabase(Path.Combine(backupFolder, source + ".zip"), 100);

            var template = (await Post(client, "GetTemplates?storageId=" + sourceId)).EnumerateArray()
                .Single(t => t.GetProperty("name").GetString() == source);
            var targetId = await CreateStorage(client, target);
            await Post(client, "CreateFromTemplate", new { storageId = targetId, initialCatalog = target, databaseTemplate = template });

            Assert.Equal(target, (await Post(client, "GetInfo?storageId=" + targetId)).GetProperty("initialCatalog").GetString());
        }
        finally
        {
            Drop(source);
            Drop(target);
        }
    }

    [Fact]
    public async Task ClientSessionsAreListedAndKilled()
    {
        var client = await AdministratorAsync(fixture);
        var catalog = NewCatalog();
        try
        {
            var id = await CreateStorage(client, catalog);
            await Post(client, "CreateBlank", new { storageId = id, initialCatalog = catalog });
            const string sessions = "api/administrator/Session/";
            async Task<JsonElement[]> All() =>
                (await (await client.PostAsync(sessions + "GetAll?storageId=" + id, null)).Content.ReadFromJsonAsync<JsonElement[]>())!;

            // Two clients log in through the application server: each client session is listed under its own id.
            using var session = SessionFactory.CreateAnonymous(Definition(fixture, id), new SessionOptions(), ClientType.Client, false);
            using var other = SessionFactory.CreateAnonymous(Definition(fixture, id), new SessionOptions(), ClientType.Client, false);
            var ids = (await All()).Select(s => Guid.Parse(s.GetProperty("id").GetString()!)).ToList();
            Assert.Contains(session.Id, ids);
            Assert.Contains(other.Id, ids);
            var sessionId = session.Id.ToString();
            var byId = await client.PostAsync(sessions + $"GetById?storageId={id}&sessionId={sessionId}", null);
            Assert.Equal(Environment.MachineName, (await byId.Content.ReadFromJsonAsync<JsonElement>()).GetProperty("machineName").GetString());

            // A killed client session is gone from the list, and the server's heartbeat ends it: the client's next call fails.
            var faulted = 0;
            session.Faulted += (_, _) => faulted++;
            (await client.PostAsync(sessions + $"Delete?storageId={id}&sessionId={sessionId}", null)).EnsureSuccessStatusCode();
            Assert.DoesNotContain(await All(), s => s.GetProperty("id").GetString() == sessionId);
            Assert.Equal(HttpStatusCode.NotFound, (await client.PostAsync(sessions + $"GetById?storageId={id}&sessionId={sessionId}", null)).StatusCode);
            Exception? error = null;
            for (var i = 0; i < 100 && error == null; i++)
            {
                error = Record.Exception(() => session.Objects.StartTransaction());
                await Task.Delay(100);
            }
            Assert.IsType<FaultException<SessionDisconnectedFault>>(error);
            Assert.Equal(1, faulted);
            Assert.Contains(await All(), s => s.GetProperty("id").GetString() == other.Id.ToString());

            // Sessions of processes that work on the storage directly: kill all ends them.
            var direct = new SessionInfoRepository(DatabaseServiceFactory.CreateDriver(Database(catalog)));
            var count = (await All()).Length;
            direct.Open(SessionInfoFactory.Create(ConcurrencyMode.ReadWrite, "first"));
            direct.Open(SessionInfoFactory.Create(ConcurrencyMode.ReadWrite, "second"));
            Assert.Equal(count + 2, (await All()).Length);
            (await client.PostAsync(sessions + "DeleteAll?storageId=" + id, null)).EnsureSuccessStatusCode();
            Assert.Empty(await All());
        }
        finally
        {
            Drop(catalog);
        }
    }

    [Fact]
    public async Task PolynomUserIsCreatedAndLogsIn()
    {
        var client = await AdministratorAsync(fixture);
        var catalog = NewCatalog();
        try
        {
            var id = await CreateStorage(client, catalog);
            await Post(client, "CreateBlank", new { storageId = id, initialCatalog = catalog });
            await Post(client, "CreatePolynomUser", new { storageId = id, userName = "admin1", password = "Secret-2", confirmPassword = "Secret-2" });

            using var session = SessionFactory.Create(UserAccount.Create("admin1", "Secret-2"), Definition(fixture, id), new SessionOptions(),
                ClientType.Client, false, SessionFactory.GetClientConnectionInfo());
            Assert.True(session.SecurityManager.CurrentUser.IsAdministrator);
        }
        finally
        {
            Drop(catalog);
        }
    }

    [Fact]
    public async Task PartLibrariesAreListedCreatedConnectedAndDisconnected()
    {
        var client = await AdministratorAsync(fixture);
        var root = Path.Combine(fixture.DataPath, "PartLib");
        Directory.CreateDirectory(Path.Combine(root, "lib1", "DataSets"));

        var response = await client.PostAsync("api/administrator/PartLib/GetAll", null);
        Assert.Equal(["lib1"], (await response.Content.ReadFromJsonAsync<string[]>())!);

        // The archive the web server ships beside its program (here a library of two empty folders).
        var archive = Path.Combine(AppContext.BaseDirectory, "PartLib.zip");
        if (!File.Exists(archive))
        {
            var source = Directory.CreateDirectory(Path.Combine(fixture.DataPath, "archive", "DataSets")).Parent!;
            source.CreateSubdirectory("userdata");
            System.IO.Compression.ZipFile.CreateFromDirectory(source.FullName, archive);
        }
        var sessionId = (await Post(client, "SignIn", new { storageId = await UserApi.StorageIdAsync(fixture), userName = UserApi.Login, password = UserApi.Password }))
            .GetProperty("sessionId").GetString();
        async Task<string?> PartLib(string action, object body)
        {
            var answer = await client.PostAsJsonAsync("api/administrator/PartLib/" + action, body);
            var text = await answer.Content.ReadAsStringAsync();
            Assert.True(answer.IsSuccessStatusCode, action + ": " + text);
            return text.Length == 0 ? null : JsonSerializer.Deserialize<string>(text);
        }

        // A new library is unpacked from the archive and becomes the storage's; another is connected by its folder name; then none.
        await PartLib("Create", new { sessionId, name = "lib2" });
        Assert.True(Directory.Exists(Path.Combine(root, "lib2", "DataSets")));
        Assert.Equal(Path.Combine(root, "lib2"), await PartLib("GetPath", new { sessionId }));
        await PartLib("ExistsPath", new { sessionId });
        Assert.Equal(HttpStatusCode.BadRequest, (await client.PostAsJsonAsync("api/administrator/PartLib/Create", new { sessionId, name = "LIB2" })).StatusCode);
        await PartLib("Connect", new { sessionId, name = "LIB1" });
        Assert.Equal(Path.Combine(root, "lib1"), await PartLib("GetPath", new { sessionId }));
        await PartLib("Disconnect", new { sessionId });
        Assert.Equal("", await PartLib("GetPath", new { sessionId }));
    }
}
