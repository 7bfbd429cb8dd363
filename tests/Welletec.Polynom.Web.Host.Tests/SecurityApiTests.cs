using System.Net;
using System.Net.Http.Json;
using System.Text.Json;
using Welletec.Polynom.Web.Exceptions;
using Welletec.Polynom.Web.Localization.Resources;
using Xunit;

namespace Welletec.Polynom.Web.Host.Tests;

/// <summary>Users, roles, storage settings, licences, the part library and the external authorization.</summary>
[Collection("WebHost")]
public class SecurityApiTests(HostFixture fixture) : IClassFixture<HostFixture>
{
    [Fact]
    public async Task UserIsCreatedAndListedBesideTheRoles()
    {
        var client = await UserApi.SignedInAsync(fixture);
        var login = "u_" + Guid.NewGuid().ToString("N")[..8];

        var user = await Post(client, "User/Create", new { login, password = "Secret-4" });
        Assert.Equal(login, user.GetProperty("login").GetString());
        Assert.False(user.GetProperty("isAdministrator").GetBoolean());

        // The filter matches the login; the page holds the matches.
        var page = await Post(client, "User/GetAll", new { filterString = login, pageNumber = 1, pageSize = 10 });
        Assert.Equal(new[] { login }, page.GetProperty("items").EnumerateArray().Select(u => u.GetProperty("login").GetString()));

        var roles = await Post(client, "Role/GetAll");
        Assert.NotEmpty(roles.EnumerateArray());
        Assert.All(roles.EnumerateArray(), r => Assert.False(string.IsNullOrEmpty(r.GetProperty("name").GetString())));
    }

    [Fact]
    public async Task AdministratorSignsInToTheStorageAndEditsItsExternalAuthorization()
    {
        var client = await UserApi.SignedInAsync(fixture);
        var login = "u_" + Guid.NewGuid().ToString("N")[..8];
        await Post(client, "User/Create", new { login, password = "Secret-4" });
        var admin = await UserApi.AdministratorAsync(fixture);
        var storageId = await UserApi.StorageIdAsync(fixture);

        var signIn = await admin.PostAsJsonAsync("api/administrator/Storage/SignIn", new { storageId, userName = UserApi.Login, password = UserApi.Password });
        var text = await signIn.Content.ReadAsStringAsync();
        Assert.True(signIn.IsSuccessStatusCode, text);
        var sessionId = JsonDocument.Parse(text).RootElement.GetProperty("sessionId").GetString();

        // The storage's external authorization, read and changed through that session.
        const string external = "api/administrator/ExternalAuthorization/";
        var update = await admin.PostAsJsonAsync(external + "Update", new { sessionId, url = "http://127.0.0.1:9" });
        Assert.True(update.IsSuccessStatusCode, await update.Content.ReadAsStringAsync());
        var read = JsonDocument.Parse(await (await admin.PostAsync(external + "Get?sessionId=" + sessionId, null)).Content.ReadAsStringAsync()).RootElement;
        Assert.Equal("http://127.0.0.1:9", read.GetProperty("url").GetString());
        Assert.False(read.GetProperty("usage").GetBoolean());
        var rabbit = await admin.PostAsJsonAsync(external + "UpdateRabbitMq", new { sessionId, host = "127.0.0.1", port = 5673, virtualHost = "/", useSsl = true });
        Assert.True(rabbit.IsSuccessStatusCode, await rabbit.Content.ReadAsStringAsync());
        var broker = JsonDocument.Parse(await (await admin.PostAsync(external + "GetRabbitMq?sessionId=" + sessionId, null)).Content.ReadAsStringAsync()).RootElement;
        Assert.Equal(("127.0.0.1", 5673, "/", true), (broker.GetProperty("host").GetString(), broker.GetProperty("port").GetInt32(),
            broker.GetProperty("virtualHost").GetString(), broker.GetProperty("useSsl").GetBoolean()));

        // The application server's consumer of the storage's queue: switched on, read back, refreshed, switched off.
        async Task<JsonElement> Consumer(string action, object? body = null)
        {
            var response = body == null ? await admin.PostAsync(external + action + "?sessionId=" + sessionId, null) : await admin.PostAsJsonAsync(external + action, body);
            var content = await response.Content.ReadAsStringAsync();
            Assert.True(response.IsSuccessStatusCode, action + ": " + content);
            return content.Length == 0 ? default : JsonDocument.Parse(content).RootElement;
        }
        Assert.False((await Consumer("GetConsumer")).GetProperty("useServerForConsume").GetBoolean());
        await Consumer("UseConsumer", new { sessionId, useServerForConsume = true });
        var consumer = await Consumer("GetConsumer");
        Assert.True(consumer.GetProperty("useServerForConsume").GetBoolean());
        Assert.False(string.IsNullOrEmpty(consumer.GetProperty("serverName").GetString()));
        Assert.True((await Consumer("RefreshConsumer", new { sessionId })).GetProperty("useServerForConsume").GetBoolean());
        await Consumer("UseConsumer", new { sessionId, useServerForConsume = false });
        Assert.False((await Consumer("GetConsumer")).GetProperty("useServerForConsume").GetBoolean());

        // A user the storage does not admit (here one without roles) is refused as a bad request carrying the unauthorized code.
        var refused = await admin.PostAsJsonAsync("api/administrator/Storage/SignIn", new { storageId, userName = login, password = "Secret-4" });
        Assert.Equal(HttpStatusCode.BadRequest, refused.StatusCode);
        Assert.Equal(ErrorCodes.Unauthorized, JsonDocument.Parse(await refused.Content.ReadAsStringAsync()).RootElement.GetProperty("code").GetInt32());
    }

    [Fact]
    public async Task StorageSettingIsSetAndRead()
    {
        var client = await UserApi.SignedInAsync(fixture);
        Assert.Equal(0, (await Post(client, "Storage/GetStorageSettings")).GetProperty("allowDuplicateNames").GetInt32());

        Assert.Equal(2, (await Post(client, "Storage/SetStorageSettings", new { allowDuplicateNames = 2 })).GetProperty("allowDuplicateNames").GetInt32());
        // A request without the setting leaves it as it is.
        Assert.Equal(2, (await Post(client, "Storage/SetStorageSettings", new { })).GetProperty("allowDuplicateNames").GetInt32());
        Assert.Equal(2, (await Post(client, "Storage/GetStorageSettings")).GetProperty("allowDuplicateNames").GetInt32());
        await Post(client, "Storage/SetStorageSettings", new { allowDuplicateNames = 0 });
    }

    [Fact]
    public async Task LicencesAreListedAndThePartLibraryIsUnavailable()
    {
        var client = await UserApi.SignedInAsync(fixture);
        Assert.Equal(JsonValueKind.Array, (await Post(client, "License/GetAll")).ValueKind);

        Assert.False((await Post(client, "AllPartSizes/IsAvailable", new { objectId = 1, typeId = 4 })).GetBoolean());
        var classInfo = await client.PostAsJsonAsync("api/v1/AllPartSizes/GetClassInfo", new { objectId = 1, typeId = 4 });
        Assert.Equal(HttpStatusCode.NotFound, classInfo.StatusCode);
        Assert.Equal(ErrorStrings.ComponentLibraryNotFound,
            JsonDocument.Parse(await classInfo.Content.ReadAsStringAsync()).RootElement.GetProperty("message").GetString());
    }
}
