using System.Net;
using System.Net.Http.Headers;
using System.Net.Http.Json;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;
using Microsoft.AspNetCore.Mvc.Testing;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Npgsql;
using Xunit;

namespace Welletec.Common.Web.Server.Tests;

/// <summary>
/// The server in-process on its own throwaway database: the settings it reads at start are written to
/// Upload/Products/Data, the administrator creates the repository and switches the server to normal mode.
/// </summary>
public sealed class ServerFixture : IDisposable
{
    public WebApplicationFactory<Program> Factory { get; }
    public string Location { get; }

    public ServerFixture()
    {
        var server = Environment.GetEnvironmentVariable("WELLETEC_TEST_PG")
            ?? throw new InvalidOperationException("WELLETEC_TEST_PG is not set");
        var b = new NpgsqlConnectionStringBuilder(server);
        var name = "welletec_003_" + Guid.NewGuid().ToString("N");
        using (var connection = new NpgsqlConnection(server))
        {
            connection.Open();
            using var command = new NpgsqlCommand($"CREATE DATABASE \"{name}\"", connection);
            command.ExecuteNonQuery();
        }
        Location = $"pgsql://Server={b.Host};Port={b.Port};Database={name};User ID={b.Username};Password={b.Password}";

        var data = Path.Combine(AppContext.BaseDirectory, "Upload", "Products", "Data");
        Directory.CreateDirectory(data);
        using var rsa = RSA.Create(2048);
        File.WriteAllText(Path.Combine(data, "private.pem"), rsa.ExportRSAPrivateKeyPem());
        File.WriteAllText(Path.Combine(data, "public.pem"), rsa.ExportSubjectPublicKeyInfoPem());
        var config = JsonNode.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Welletec.Common.Web.Server.config")))!;
        config["repository"]!["location"] = Location;
        config["authentication"]!["privateKeyPath"] = Path.Combine(data, "private.pem");
        config["authentication"]!["publicKeyPath"] = Path.Combine(data, "public.pem");
        File.WriteAllText(Path.Combine(data, "Welletec.Common.Web.Server.config"), config.ToJsonString());
        File.Copy(Path.Combine(AppContext.BaseDirectory, "Welletec.Common.Web.Server.settings"), Path.Combine(data, "Welletec.Common.Web.Server.settings"), true);

        // The factory builds the host from Program.CreateHostBuilder, so what Main does before it is done here.
        Repositories.RepositoriesManager.Initialize();
        Factory = new WebApplicationFactory<Program>();
    }

    public void Dispose() => Factory.Dispose();
}

public class ServerTests(ServerFixture fixture) : IClassFixture<ServerFixture>
{
    private readonly HttpClient _Client = fixture.Factory.CreateClient();

    private async Task<string> LoginAsync(string path, string login, string password)
    {
        var response = await _Client.PostAsJsonAsync(path, new { login, password });
        Assert.Equal(HttpStatusCode.OK, response.StatusCode);
        return (await response.Content.ReadFromJsonAsync<JsonElement>()).GetProperty("access_token").GetString()!;
    }

    private async Task<HttpResponseMessage> PostAsync(string path, string token, HttpContent content)
    {
        using var request = new HttpRequestMessage(HttpMethod.Post, path) { Content = content };
        request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", token);
        return await _Client.SendAsync(request);
    }

    private static async Task<Guid> ReadIdAsync(HttpResponseMessage response)
    {
        Assert.Equal(HttpStatusCode.OK, response.StatusCode);
        return Guid.Parse((await response.Content.ReadAsStringAsync()).Trim('"'));
    }

    private async Task PrepareAsync()
    {
        var description = await _Client.GetFromJsonAsync<JsonElement>("/api/description");
        if (description.GetProperty("state").GetInt32() == 1)
            return;
        var superUser = await LoginAsync("/api/administration/auth/login", "admin", "admin");
        var created = await PostAsync("/api/administration/repository/create", superUser, new StringContent(fixture.Location, Encoding.UTF8, "text/plain"));
        Assert.True(created.StatusCode == HttpStatusCode.NoContent, await created.Content.ReadAsStringAsync());
        Assert.Equal(HttpStatusCode.NoContent, (await PostAsync("/api/administration/server/switch-to-normal-mode", superUser, new StringContent(""))).StatusCode);
        for (var i = 0; i < 100 && (await _Client.GetFromJsonAsync<JsonElement>("/api/description")).GetProperty("state").GetInt32() != 1; i++)
            await Task.Delay(100);
    }

    [Fact]
    public async Task AdministratorBuildsTheOrganizationAndAUserLogsIn()
    {
        await PrepareAsync();
        var admin = await LoginAsync("/api/auth/login", "admin", "admin");

        var unit = await ReadIdAsync(await PostAsync("/api/organization/units/create", admin, JsonContent.Create(new { name = "Отдел" })));
        var post = await ReadIdAsync(await PostAsync("/api/organization/posts/create", admin, JsonContent.Create(new { unitId = unit, name = "Инженер" })));
        var user = await ReadIdAsync(await PostAsync("/api/organization/users/create", admin, JsonContent.Create(new { login = "ivanov", password = "secret1", firstName = "Иван", lastName = "Иванов" })));
        Assert.Equal(HttpStatusCode.NoContent, (await PostAsync($"/api/organization/posts/{post}/users/add", admin, new StringContent(user.ToString(), Encoding.UTF8, "text/plain"))).StatusCode);

        // A second user with the same login is refused by the server's own check.
        var duplicate = await PostAsync("/api/organization/users/create", admin, JsonContent.Create(new { login = "IVANOV", password = "secret2", firstName = "Иван", lastName = "Другой" }));
        Assert.False(duplicate.IsSuccessStatusCode);

        var token = await LoginAsync("/api/auth/login", "ivanov", "secret1");
        var session = await (await PostAsync("/api/auth/get-session", token, new StringContent(""))).Content.ReadFromJsonAsync<JsonElement>();
        Assert.Equal(user, session.GetProperty("user").GetProperty("id").GetGuid());
        Assert.Equal(post, session.GetProperty("posts")[0].GetProperty("id").GetGuid());

        // Plain users may read but not change the organization.
        Assert.Equal(HttpStatusCode.Forbidden, (await PostAsync("/api/organization/units/create", token, JsonContent.Create(new { name = "Чужой" }))).StatusCode);
        Assert.Equal(HttpStatusCode.Forbidden, (await PostAsync($"/api/organization/units/{unit}/move-to", token, new StringContent(Guid.Empty.ToString(), Encoding.UTF8, "text/plain"))).StatusCode);
        Assert.Equal(HttpStatusCode.Forbidden, (await PostAsync($"/api/organization/units/{unit}/copy-to", token, new StringContent(Guid.Empty.ToString(), Encoding.UTF8, "text/plain"))).StatusCode);
    }

    [Fact]
    public async Task AUnitCopiedIntoItsOwnSubunitIsCopiedOnce()
    {
        _Client.Timeout = TimeSpan.FromSeconds(20);
        await PrepareAsync();
        var admin = await LoginAsync("/api/auth/login", "admin", "admin");
        var plant = await ReadIdAsync(await PostAsync("/api/organization/units/create", admin, JsonContent.Create(new { name = "Завод" })));
        var shop = await ReadIdAsync(await PostAsync("/api/organization/units/create", admin, JsonContent.Create(new { name = "Цех", parentId = plant })));

        await ReadJsonAsync(await PostAsync($"/api/organization/units/{plant}/copy-to", admin, new StringContent(shop.ToString(), Encoding.UTF8, "text/plain")));
        async Task<JsonElement> ChildrenAsync(Guid id) => await ReadJsonAsync(await PostAsync($"/api/organization/units/{id}/get-children", admin, new StringContent("")));
        var copy = Assert.Single((await ChildrenAsync(shop)).EnumerateArray());
        Assert.Equal("Завод", copy.GetProperty("name").GetString());
        var shopCopy = Assert.Single((await ChildrenAsync(copy.GetProperty("id").GetGuid())).EnumerateArray());
        Assert.Empty((await ChildrenAsync(shopCopy.GetProperty("id").GetGuid())).EnumerateArray());
    }

    private async Task<JsonElement> ReadJsonAsync(HttpResponseMessage response)
    {
        Assert.True(response.IsSuccessStatusCode, await response.Content.ReadAsStringAsync());
        return await response.Content.ReadFromJsonAsync<JsonElement>();
    }

    /// <summary>Reads until done (10 s at most) and gives the last answer.</summary>
    private static async Task<JsonElement> PollAsync(Func<Task<JsonElement>> read, Func<JsonElement, bool> done)
    {
        var answer = await read();
        for (var i = 0; i < 100 && !done(answer); i++, await Task.Delay(100))
            answer = await read();
        return answer;
    }

    /// <summary>
    /// The LDAP settings of the server's configuration file point at the directory (as README shows them) and are
    /// read again; the hostnamectl stand-in goes first on the PATH for the LDAP client's operating system check.
    /// </summary>
    private void UseDirectory(Slapd ldap)
    {
        var file = Path.Combine(AppContext.BaseDirectory, "Upload", "Products", "Data", "Welletec.Common.Web.Server.config");
        var config = JsonNode.Parse(File.ReadAllText(file))!;
        config["integration"] = JsonNode.Parse($$$"""
            {"ldap":{"controllerHost":"127.0.0.1:{{{ldap.Port}}}","domainName":"{{{Slapd.Domain}}}","login":"{{{Slapd.Account}}}","password":"{{{Slapd.Password}}}",
             "authenticationType":"Basic","domainType":"ALD","usersAttributes":[{"name":"entryUUID","destinationName":"ExternalId"},
             {"name":"uid","destinationName":"Login"},{"name":"givenName","destinationName":"FirstName"},{"name":"sn","destinationName":"LastName"}]}}
            """);
        File.WriteAllText(file, config.ToJsonString());
        ((IConfigurationRoot)fixture.Factory.Services.GetRequiredService<IConfiguration>()).Reload();
        var root = new DirectoryInfo(AppContext.BaseDirectory);
        while (!File.Exists(Path.Combine(root.FullName, "stubs", "hostnamectl")))
            root = root.Parent!;
        var (stubs, path) = (Path.Combine(root.FullName, "stubs"), Environment.GetEnvironmentVariable("PATH")!);
        if (!path.StartsWith(stubs + ":"))
            Environment.SetEnvironmentVariable("PATH", stubs + ":" + path);
    }

    [Fact]
    public async Task AnUpdateRefusedForItsPasswordChangesNothing()
    {
        await PrepareAsync();
        var admin = await LoginAsync("/api/auth/login", "admin", "admin");
        var id = await ReadIdAsync(await PostAsync("/api/organization/users/create", admin, JsonContent.Create(new { login = "sidorov", password = "secret1", firstName = "Сидор", lastName = "Сидоров" })));
        var user = JsonNode.Parse((await ReadJsonAsync(await PostAsync("/api/organization/users/get-by-id", admin, new StringContent(id.ToString(), Encoding.UTF8, "text/plain")))).GetRawText())!;

        user["lastName"] = "Петров";
        user["password"] = "123";
        Assert.Equal(HttpStatusCode.UnprocessableEntity, (await PostAsync("/api/organization/users/update", admin, JsonContent.Create(user))).StatusCode);

        var stored = await ReadJsonAsync(await PostAsync("/api/organization/users/get-by-id", admin, new StringContent(id.ToString(), Encoding.UTF8, "text/plain")));
        Assert.Equal("Сидоров", stored.GetProperty("lastName").GetString());
    }

    [Fact]
    public async Task APostMovedByUpdateToAUnitWithAPostOfItsNameIsRefused()
    {
        await PrepareAsync();
        var admin = await LoginAsync("/api/auth/login", "admin", "admin");
        var first = await ReadIdAsync(await PostAsync("/api/organization/units/create", admin, JsonContent.Create(new { name = "Цех 1" })));
        var second = await ReadIdAsync(await PostAsync("/api/organization/units/create", admin, JsonContent.Create(new { name = "Цех 2" })));
        await ReadIdAsync(await PostAsync("/api/organization/posts/create", admin, JsonContent.Create(new { unitId = first, name = "Мастер" })));
        var post = await ReadIdAsync(await PostAsync("/api/organization/posts/create", admin, JsonContent.Create(new { unitId = second, name = "Мастер" })));

        var moved = JsonNode.Parse((await ReadJsonAsync(await PostAsync("/api/organization/posts/get-by-id", admin, new StringContent(post.ToString(), Encoding.UTF8, "text/plain")))).GetRawText())!;
        moved["unitId"] = first.ToString();
        Assert.Equal(HttpStatusCode.UnprocessableEntity, (await PostAsync("/api/organization/posts/update", admin, JsonContent.Create(moved))).StatusCode);
    }

    [Fact]
    public async Task ASeededProductTakesAWebServerThatItsKitsSnapshotShows()
    {
        await PrepareAsync();
        var admin = await LoginAsync("/api/auth/login", "admin", "admin");
        var polynom = Guid.Parse("27188154-5086-4F1D-AE78-B63914F4ACC0");
        var webServer = await ReadIdAsync(await PostAsync("/api/products/web-servers/create", admin,
            JsonContent.Create(new { productId = polynom, name = "Web API", identifier = "web-api", remoteAddress = "http://127.0.0.1:5000/" })));
        var kit = await ReadIdAsync(await PostAsync("/api/products-kits/create", admin, JsonContent.Create(new { name = "Комплект продуктов" })));
        Assert.Equal(HttpStatusCode.NoContent, (await PostAsync($"/api/products-kits/{kit}/products/update-by-components-ids", admin, JsonContent.Create(new[] { webServer }))).StatusCode);

        var snapshot = await ReadJsonAsync(await PostAsync("/api/products-kits/get-snapshot", admin, new StringContent("")));
        var product = Assert.Single(snapshot.GetProperty("productsKits").EnumerateArray().Single(item => item.GetProperty("id").GetGuid() == kit).GetProperty("products").EnumerateArray());
        Assert.Equal(polynom, product.GetProperty("id").GetGuid());
        Assert.Equal("http://127.0.0.1:5000/", product.GetProperty("webServer").GetProperty("remoteAddress").GetString());
    }

    [Fact]
    public async Task AChangeMadeThroughTheApiReachesASynchronizationQueue()
    {
        var broker = new Uri(Environment.GetEnvironmentVariable("WELLETEC_TEST_RABBITMQ") ?? throw new InvalidOperationException("WELLETEC_TEST_RABBITMQ is not set"));
        var api = new Uri(Environment.GetEnvironmentVariable("WELLETEC_TEST_RABBITMQ_API") ?? throw new InvalidOperationException("WELLETEC_TEST_RABBITMQ_API is not set"));
        var (user, password) = (broker.UserInfo.Split(':')[0], broker.UserInfo.Split(':')[1]);
        await PrepareAsync();
        var superUser = await LoginAsync("/api/administration/auth/login", "admin", "admin");
        Assert.Equal(HttpStatusCode.NoContent, (await PostAsync("/api/administration/configuration/update-synchronization-config", superUser, JsonContent.Create(new
        {
            enabled = true,
            rabbitMq = new { host = broker.Host, port = broker.Port, apiPort = api.Port, virtualHost = "/", user, password, ssl = new { enabled = false } },
        }))).StatusCode);

        // A consumer's queue, named as the server's synchronization queues are.
        using var management = new HttpClient { BaseAddress = api };
        management.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Basic", Convert.ToBase64String(Encoding.UTF8.GetBytes(broker.UserInfo)));
        var queue = $"api/queues/%2F/{Guid.NewGuid():N}";
        Assert.True((await management.PutAsJsonAsync(queue, new { durable = true })).IsSuccessStatusCode);
        try
        {
            var admin = await LoginAsync("/api/auth/login", "admin", "admin");
            var unit = await ReadIdAsync(await PostAsync("/api/organization/units/create", admin, JsonContent.Create(new { name = "Синхронизируемый отдел" })));

            var messages = await PollAsync(async () => await ReadJsonAsync(await management.PostAsJsonAsync(queue + "/get", new { count = 1, ackmode = "ack_requeue_false", encoding = "auto" })),
                answer => answer.GetArrayLength() > 0);
            var message = JsonDocument.Parse(Assert.Single(messages.EnumerateArray()).GetProperty("payload").GetString()!).RootElement;
            Assert.Equal(unit, JsonDocument.Parse(message.GetProperty("data").GetString()!).RootElement.GetProperty("id").GetGuid());
        }
        finally
        {
            await management.DeleteAsync(queue);
        }
    }

    [Fact]
    public async Task TwoUsersOfTheDirectoryAreImportedAndOneLogsIn()
    {
        using var ldap = new Slapd("ivan", "petr");
        UseDirectory(ldap);
        await PrepareAsync();
        var admin = await LoginAsync("/api/auth/login", "admin", "admin");

        var organization = await PostAsync("/api/synchronization/get-organization-from-domain", admin, new StringContent(""));
        var data = await organization.Content.ReadAsStringAsync();
        Assert.True(organization.IsSuccessStatusCode, data);
        Assert.Equal(HttpStatusCode.OK, (await PostAsync("/api/organization/start-import", admin, new MultipartFormDataContent { { new StringContent(data), "data", "organization.json" } })).StatusCode);
        var process = await PollAsync(async () => await ReadJsonAsync(await PostAsync("/api/organization/get-import-process", admin, new StringContent(""))),
            answer => answer.GetProperty("state").GetInt32() != 1);
        Assert.Equal(2, process.GetProperty("state").GetInt32());

        var users = (await ReadJsonAsync(await PostAsync("/api/organization/users/get-all", admin, new StringContent("")))).EnumerateArray()
            .Where(item => item.GetProperty("isExternal").GetBoolean()).ToDictionary(item => item.GetProperty("login").GetString()!);
        Assert.Equal(["ivan", "petr"], users.Keys.Order());
        Assert.Equal("petrov", users["petr"].GetProperty("lastName").GetString());

        // The server signs in no external user: the administrator gives ivan a password of his own.
        Assert.Equal(HttpStatusCode.BadRequest, (await _Client.PostAsJsonAsync("/api/auth/login", new { login = "ivan", password = "secret1" })).StatusCode);
        var ivan = JsonNode.Parse(users["ivan"].GetRawText())!;
        ivan["isExternal"] = false;
        ivan["password"] = "secret1";
        Assert.Equal(HttpStatusCode.NoContent, (await PostAsync("/api/organization/users/update", admin, JsonContent.Create(ivan))).StatusCode);
        await LoginAsync("/api/auth/login", "ivan", "secret1");
    }

    [Fact]
    public async Task AnOrganizationByIdsWithoutRolesIsImported()
    {
        await PrepareAsync();
        var admin = await LoginAsync("/api/auth/login", "admin", "admin");
        var (unit, post) = (Guid.NewGuid(), Guid.NewGuid());
        var data = JsonSerializer.Serialize(new
        {
            users = new[] { new { id = Guid.NewGuid(), login = "kozlov", firstName = "Козьма", lastName = "Козлов" }, new { id = Guid.NewGuid(), login = "orlov", firstName = "Олег", lastName = "Орлов" } },
            units = new[] { new { id = unit, name = "Участок" } },
            posts = new[] { new { id = post, unitId = unit, name = "Мастер" } },
        });
        Assert.Equal(HttpStatusCode.OK, (await PostAsync("/api/organization/start-import", admin, new MultipartFormDataContent { { new StringContent(data), "data", "organization.json" } })).StatusCode);
        var process = await PollAsync(async () => await ReadJsonAsync(await PostAsync("/api/organization/get-import-process", admin, new StringContent(""))),
            answer => answer.GetProperty("state").GetInt32() != 1);
        Assert.Equal(2, process.GetProperty("state").GetInt32());

        var units = await ReadJsonAsync(await PostAsync("/api/organization/units/get-roots", admin, new StringContent("")));
        var imported = units.EnumerateArray().Single(item => item.GetProperty("name").GetString() == "Участок").GetProperty("id").GetGuid();
        var posts = await ReadJsonAsync(await PostAsync($"/api/organization/units/{imported}/posts/get-all", admin, new StringContent("")));
        Assert.Equal("Мастер", Assert.Single(posts.EnumerateArray()).GetProperty("name").GetString());
    }

    [Fact]
    public async Task AKnownUserImportedWithoutAPasswordKeepsItsOwn()
    {
        await PrepareAsync();
        var admin = await LoginAsync("/api/auth/login", "admin", "admin");
        await ReadIdAsync(await PostAsync("/api/organization/users/create", admin, JsonContent.Create(new { login = "fomin", password = "secret3", firstName = "Фома", lastName = "Фомин" })));
        var data = JsonSerializer.Serialize(new { users = new[] { new { id = Guid.NewGuid(), login = "fomin", firstName = "Фома", lastName = "Фомин" } } });
        Assert.Equal(HttpStatusCode.OK, (await PostAsync("/api/organization/start-import", admin, new MultipartFormDataContent { { new StringContent(data), "data", "organization.json" } })).StatusCode);
        var process = await PollAsync(async () => await ReadJsonAsync(await PostAsync("/api/organization/get-import-process", admin, new StringContent(""))),
            answer => answer.GetProperty("state").GetInt32() != 1);
        Assert.Equal(2, process.GetProperty("state").GetInt32());
        await LoginAsync("/api/auth/login", "fomin", "secret3");
    }

    [Fact]
    public async Task TheAdministratorsPasswordIsChangedAndTheNewOneLogsIn()
    {
        await PrepareAsync();
        var superUser = await LoginAsync("/api/administration/auth/login", "admin", "admin");
        var config = JsonNode.Parse((await ReadJsonAsync(await PostAsync("/api/administration/configuration/get", superUser, new StringContent("")))).GetRawText())!;

        var security = config["security"]!.DeepClone();
        security["superUserPassword"] = "n3w-secret";
        Assert.Equal(HttpStatusCode.NoContent, (await PostAsync("/api/administration/configuration/update-security-config", superUser, JsonContent.Create(security))).StatusCode);
        Assert.Equal(HttpStatusCode.BadRequest, (await _Client.PostAsJsonAsync("/api/administration/auth/login", new { login = "admin", password = "admin" })).StatusCode);
        superUser = await LoginAsync("/api/administration/auth/login", "admin", "n3w-secret");

        // The whole configuration without a password keeps the stored one; with one, it is changed.
        Assert.Equal(HttpStatusCode.NoContent, (await PostAsync("/api/administration/configuration/update", superUser, JsonContent.Create(config))).StatusCode);
        superUser = await LoginAsync("/api/administration/auth/login", "admin", "n3w-secret");
        config["security"]!["superUserPassword"] = "admin";
        Assert.Equal(HttpStatusCode.NoContent, (await PostAsync("/api/administration/configuration/update", superUser, JsonContent.Create(config))).StatusCode);
        await LoginAsync("/api/administration/auth/login", "admin", "admin");
    }

    [Fact]
    public async Task MaintenanceLdapCheckConnectsWithTheDirectorysAccountOnly()
    {
        using var ldap = new Slapd("ivan");
        UseDirectory(ldap);
        await PrepareAsync();
        var admin = await LoginAsync("/api/auth/login", "admin", "admin");
        object Request(string password) => new { controller = $"127.0.0.1:{ldap.Port}", domain = Slapd.Domain, user = Slapd.Account, password };

        Assert.Equal(HttpStatusCode.NoContent, (await PostAsync("/api/maintenance/ldap/_/check", admin, JsonContent.Create(Request(Slapd.Password)))).StatusCode);
        Assert.Equal(HttpStatusCode.BadRequest, (await PostAsync("/api/maintenance/ldap/_/check", admin, JsonContent.Create(Request("wrong")))).StatusCode);
    }

    [Fact]
    public async Task MaintenanceBackupWritesAnArchiveOfTheRepository()
    {
        await PrepareAsync();
        var admin = await LoginAsync("/api/auth/login", "admin", "admin");
        var started = await PostAsync("/api/maintenance/repository/_/backup", admin, new StringContent(fixture.Location, Encoding.UTF8, "text/plain"));
        var process = await started.Content.ReadAsStringAsync();
        Assert.True(started.IsSuccessStatusCode, process);

        async Task<JsonElement> GetAsync(string path)
        {
            using var request = new HttpRequestMessage(HttpMethod.Get, path);
            request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", admin);
            return await ReadJsonAsync(await _Client.SendAsync(request));
        }
        var state = await PollAsync(() => GetAsync($"/api/maintenance/repository/_/backup?processId={process}"), answer => answer.GetProperty("state").GetInt32() != 1);
        Assert.Equal(2, state.GetProperty("state").GetInt32());
        var database = fixture.Location.Split("Database=")[1].Split(';')[0];
        Assert.Contains((await GetAsync("/api/maintenance/repository/archives")).EnumerateArray(), item => item.GetString()!.StartsWith($"pgsql {database} "));
    }

    [Fact]
    public async Task WrongPasswordGetsTheServersError()
    {
        await PrepareAsync();
        var response = await _Client.PostAsJsonAsync("/api/auth/login", new { login = "admin", password = "wrong" });
        Assert.Equal(HttpStatusCode.BadRequest, response.StatusCode);
        var error = await response.Content.ReadFromJsonAsync<JsonElement>();
        Assert.Equal("Неверный логин или пароль.", error.GetProperty("error_description").GetString());
    }
}
