using System.Collections.Concurrent;
using System.Data.Common;
using System.Net.Http.Headers;
using System.Net.Http.Json;
using System.Runtime.CompilerServices;
using System.Text.Json;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Welletec.Polynom.StorageService;
using Welletec.Polynom.Tools;
using Welletec.Polynom.Tools.Config;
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

    private static readonly DbConnectionStringBuilder Pg = new()
    {
        ConnectionString = Environment.GetEnvironmentVariable("WELLETEC_TEST_PG")
                           ?? throw new InvalidOperationException("WELLETEC_TEST_PG is not set")
    };

    private static DatabaseConfiguration Database(string catalog) => new()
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
        })).GetProperty("id").GetString()!;
        await Post(admin, "CreateBlank", new { storageId = id, initialCatalog = catalog });
        await Post(admin, "CreatePolynomUser", new { storageId = id, userName = Login, password = Password, confirmPassword = Password });
        return id;
    }

    private static async Task<JsonElement> Post(HttpClient client, string action, object body)
    {
        var response = await client.PostAsJsonAsync("api/administrator/Storage/" + action, body);
        var text = await response.Content.ReadAsStringAsync();
        Assert.True(response.IsSuccessStatusCode, action + ": " + text);
        return text.Length == 0 ? default : JsonDocument.Parse(text).RootElement;
    }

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
