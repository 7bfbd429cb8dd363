global using static Welletec.Polynom.Web.Host.Tests.UserApi;
using System.Collections.Concurrent;
using System.Data.Common;
using System.Net.Http.Headers;
using System.Net.Http.Json;
using System.Runtime.CompilerServices;
using System.Text.Json;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Welletec.Polynom.Api;
using Welletec.Polynom.Engine.Concurrency.Session;
using Welletec.Polynom.StorageService;
using Welletec.Polynom.Tools;
using Welletec.Polynom.Tools.Config;
using Welletec.Polynom.Tools.Config.Factory;
using Welletec.Polynom.Tools.User;
using Xunit;

namespace Welletec.Polynom.Web.Host.Tests;

/// <summary>
/// A Polynom user of the web API: the administrator API creates a storage on the test PostgreSQL
/// (WELLETEC_TEST_PG) and its Polynom user, and the V1 login route signs that user in through the
/// application server. One storage per host fixture; its database is dropped when the test run ends.
/// </summary>
public static class UserApi
{
    public const string Login = "user1", Password = "Secret-3";
    private const string Storage = "api/administrator/Storage/";

    private static readonly ConditionalWeakTable<HostFixture, Task<string>> Storages = new();
    private static readonly ConcurrentDictionary<string, bool> Catalogs = new();

    static UserApi() => AppDomain.CurrentDomain.ProcessExit += (_, _) =>
    {
        foreach (var catalog in Catalogs.Keys)
            Drop(catalog);
    };

    /// <summary>Drops a storage database of the test server once (the engine ends its sessions first).</summary>
    private static void Drop(string catalog)
    {
        if (!Catalogs.TryRemove(catalog, out _))
            return;
        try { DatabaseServiceFactory.Create(Database(catalog)).DropDatabase(); }
        catch (Exception) { } // never created
    }

    public static readonly DbConnectionStringBuilder Pg = new()
    {
        ConnectionString = Environment.GetEnvironmentVariable("WELLETEC_TEST_PG")
                           ?? throw new InvalidOperationException("WELLETEC_TEST_PG is not set")
    };

    /// <summary>The engine's own view of a database on the test server.</summary>
    public static DatabaseConfiguration Database(string catalog) => new()
    {
        ProviderType = "PostgreSql", DataSource = (string)Pg["Host"], Port = int.Parse((string)Pg["Port"]),
        InitialCatalog = catalog, SchemaName = "POLYNOM",
        AuthorizationInfo = AuthorizationInfo.Create((string)Pg["Username"], (string)Pg["Password"])
    };

    /// <summary>A client signed in as the Polynom user (an administrator of the storage) with a bearer token.</summary>
    public static async Task<HttpClient> SignedInAsync(HostFixture fixture)
    {
        var client = fixture.Factory.CreateClient();
        var response = await SignInAsync(client, await StorageIdAsync(fixture), Login, Password);
        var text = await response.Content.ReadAsStringAsync();
        Assert.True(response.IsSuccessStatusCode, "SignIn: " + text);
        client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer",
            JsonDocument.Parse(text).RootElement.GetProperty("access_token").GetString());
        return client;
    }

    /// <summary>The V1 sign-in with a Polynom user name and password.</summary>
    public static Task<HttpResponseMessage> SignInAsync(HttpClient client, string storageId, string login, string password) =>
        client.PostAsJsonAsync("api/v1/Login/SignIn", new { storageId, login, password });

    /// <summary>The fixture's storage (created with its Polynom user on first use).</summary>
    public static Task<string> StorageIdAsync(HostFixture fixture)
    {
        lock (Storages)
            return Storages.GetValue(fixture, CreateStorageAsync);
    }

    private static async Task<string> CreateStorageAsync(HostFixture fixture)
    {
        var admin = await AdministratorAsync(fixture);
        var catalog = "welletec_065_" + Guid.NewGuid().ToString("N");
        Catalogs[catalog] = true;
        // The database goes when the fixture's host stops.
        fixture.Factory.Services.GetRequiredService<IHostApplicationLifetime>().ApplicationStopping.Register(() => Drop(catalog));
        var id = (await Post(admin, "Create", new
        {
            name = catalog, providerType = 1, dataSource = (string)Pg["Host"], port = int.Parse((string)Pg["Port"]),
            userName = (string)Pg["Username"], password = (string)Pg["Password"]
        }, Storage)).GetProperty("id").GetString()!;
        await Post(admin, "CreateBlank", new { storageId = id, initialCatalog = catalog }, Storage);
        await Post(admin, "CreatePolynomUser", new { storageId = id, userName = Login, password = Password, confirmPassword = Password }, Storage);
        return id;
    }

    /// <summary>A POST of the body (an empty object when none) to prefix + route that must succeed: the answer's text.</summary>
    public static async Task<string> Text(HttpClient client, string route, object? body = null, string prefix = "api/v1/")
    {
        var response = await client.PostAsJsonAsync(prefix + route, body ?? new { });
        var text = await response.Content.ReadAsStringAsync();
        Assert.True(response.IsSuccessStatusCode, route + ": " + text);
        return text;
    }

    /// <summary>As <see cref="Text"/>, the answer's JSON (default when empty).</summary>
    public static async Task<JsonElement> Post(HttpClient client, string route, object? body = null, string prefix = "api/v1/")
    {
        var text = await Text(client, route, body, prefix);
        return text.Length == 0 ? default : JsonDocument.Parse(text).RootElement;
    }

    public static async Task<JsonElement> Json(HttpResponseMessage response) =>
        JsonDocument.Parse(await response.Content.ReadAsStringAsync()).RootElement;

    /// <summary>The identifier (objectId, typeId) of an object of an answer.</summary>
    public static object Id(JsonElement item) => new { objectId = item.GetProperty("objectId").GetInt32(), typeId = item.GetProperty("typeId").GetInt32() };

    public static IEnumerable<string?> Names(JsonElement items) => items.EnumerateArray().Select(i => i.GetProperty("name").GetString());

    public static string Suffix() => Guid.NewGuid().ToString("N")[..8];

    public static string NewName(string prefix) => prefix + " " + Suffix();

    /// <summary>A storage's session definition as the fixture's application server lists it.</summary>
    public static SessionDefinition Definition(HostFixture fixture, string storageId)
    {
        var connection = ServiceConnectionFactory.Create();
        connection.Address = "127.0.0.1";
        connection.Port = fixture.AppServerPort.ToString();
        return SessionFactory.GetSessionDefinitions(connection).Single(d => d.StorageId == Guid.Parse(storageId));
    }

    /// <summary>A client session of the fixture's application server, as the storage's Polynom user.</summary>
    public static ISession UserSession(HostFixture fixture, string storageId) =>
        SessionFactory.Create(UserAccount.Create(Login, Password), Definition(fixture, storageId), new SessionOptions(), ClientType.Client, false, null);

    /// <summary>A client of the host's administrator (signed up on first use).</summary>
    public static async Task<HttpClient> AdministratorAsync(HostFixture fixture)
    {
        var client = fixture.Factory.CreateClient();
        var registered = JsonDocument.Parse(await client.GetStringAsync("api/administrator/Auth/Registered"));
        if (!registered.RootElement.GetProperty("registered").GetBoolean())
        {
            var path = JsonDocument.Parse(await client.GetStringAsync("api/administrator/Auth/GetRegistrationPasswordPath"))
                .RootElement.GetProperty("registrationPasswordPath").GetString()!;
            (await client.PostAsJsonAsync("api/administrator/Auth/SignUp", new
                { registrationPassword = await File.ReadAllTextAsync(path), password = "Secret-1", confirmPassword = "Secret-1" }))
                .EnsureSuccessStatusCode();
        }
        var signIn = await client.PostAsJsonAsync("api/administrator/Auth/SignIn", new { password = "Secret-1" });
        var token = JsonDocument.Parse(await signIn.Content.ReadAsStringAsync()).RootElement.GetProperty("token").GetString();
        client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", token);
        return client;
    }
}
