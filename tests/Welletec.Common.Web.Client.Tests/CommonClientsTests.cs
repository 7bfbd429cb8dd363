using System.Net.Http.Json;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json.Nodes;
using Microsoft.AspNetCore.Mvc.Testing;
using Npgsql;
using Welletec.Common.Web.DataModels;
using Welletec.Common.Web.Integration;
using Xunit;
using Server = Welletec.Common.Web.Server;

namespace Welletec.Common.Web.Client.Tests;

/// <summary>
/// The Common web server in-process on its own throwaway database (as in the server's tests), brought to normal mode once.
/// </summary>
public sealed class CommonServerFixture : IDisposable
{
    public WebApplicationFactory<Server.Program> Factory { get; }
    public string Database { get; }
    private readonly Lazy<Task> _Prepared;

    public CommonServerFixture()
    {
        var server = Environment.GetEnvironmentVariable("WELLETEC_TEST_PG") ?? throw new InvalidOperationException("WELLETEC_TEST_PG is not set");
        var b = new NpgsqlConnectionStringBuilder(server);
        var name = "welletec_001_" + Guid.NewGuid().ToString("N");
        using (var connection = new NpgsqlConnection(server))
        {
            connection.Open();
            new NpgsqlCommand($"CREATE DATABASE \"{name}\"", connection).ExecuteNonQuery();
        }
        Database = new NpgsqlConnectionStringBuilder(server) { Database = name }.ConnectionString;
        var location = $"pgsql://Server={b.Host};Port={b.Port};Database={name};User ID={b.Username};Password={b.Password}";

        var data = Path.Combine(AppContext.BaseDirectory, "Upload", "Products", "Data");
        Directory.CreateDirectory(data);
        using var rsa = RSA.Create(2048);
        File.WriteAllText(Path.Combine(data, "private.pem"), rsa.ExportRSAPrivateKeyPem());
        File.WriteAllText(Path.Combine(data, "public.pem"), rsa.ExportSubjectPublicKeyInfoPem());
        var config = JsonNode.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Welletec.Common.Web.Server.config")))!;
        config["repository"]!["location"] = location;
        config["authentication"]!["privateKeyPath"] = Path.Combine(data, "private.pem");
        config["authentication"]!["publicKeyPath"] = Path.Combine(data, "public.pem");
        File.WriteAllText(Path.Combine(data, "Welletec.Common.Web.Server.config"), config.ToJsonString());
        File.Copy(Path.Combine(AppContext.BaseDirectory, "Welletec.Common.Web.Server.settings"), Path.Combine(data, "Welletec.Common.Web.Server.settings"), true);

        Repositories.RepositoriesManager.Initialize();
        Factory = new WebApplicationFactory<Server.Program>();
        _Prepared = new Lazy<Task>(() => PrepareAsync(location));
    }

    /// <summary>The administrator creates the repository and switches the server to normal mode.</summary>
    private async Task PrepareAsync(string location)
    {
        var client = Factory.CreateClient();
        var login = await (await client.PostAsJsonAsync("api/administration/auth/login", new { login = "admin", password = "admin" })).Content.ReadFromJsonAsync<AuthResponseDto>();
        client.DefaultRequestHeaders.Authorization = new("Bearer", login!.AccessToken);
        var created = await client.PostAsync("api/administration/repository/create", new StringContent(location, Encoding.UTF8, "text/plain"));
        Assert.True(created.IsSuccessStatusCode, await created.Content.ReadAsStringAsync());
        Assert.True((await client.PostAsync("api/administration/server/switch-to-normal-mode", new StringContent(""))).IsSuccessStatusCode);
        for (var i = 0; i < 100 && (await client.GetFromJsonAsync<CommonServerDescriptionDto>("api/description"))!.State != 1; i++)
            await Task.Delay(100);
    }

    /// <summary>A fresh client signed in as the seeded administrator through 022's manager.</summary>
    public async Task<AuthenticationManager> SignInAsync(string login = "admin", string password = "admin")
    {
        await _Prepared.Value;
        var manager = new AuthenticationManager(Factory.CreateClient());
        var result = await manager.AuthenticateAsync(new AuthRequestDto { Login = login, Password = password });
        Assert.Equal(AuthenticationResultStatus.Success, result.Status);
        return manager;
    }

    public void Dispose() => Factory.Dispose();
}

public class CommonClientsTests(CommonServerFixture fixture) : IClassFixture<CommonServerFixture>
{
    private static readonly Guid AdministratorsRole = Guid.Parse("8606E7B8-47E4-4CB6-AA29-F757E03492E8");

    private static async Task<Guid> CreateAsync(HttpClient client, string path, object body)
    {
        var response = await client.PostAsJsonAsync(path, body);
        Assert.True(response.IsSuccessStatusCode, await response.Content.ReadAsStringAsync());
        return Guid.Parse((await response.Content.ReadAsStringAsync()).Trim('"'));
    }

    [Fact]
    public async Task AuthenticationGivesATokenAndTheServersErrorForAWrongPassword()
    {
        var manager = await fixture.SignInAsync();
        Assert.NotEmpty(manager.Authentication.AccessToken);
        Assert.Equal("admin", manager.Session.User.Login);
        Assert.Contains(manager.Session.Roles, r => r.Id == AdministratorsRole);

        var client = new AuthenticationClient(fixture.Factory.CreateClient());
        var error = Assert.IsType<AuthErrorDto>(await client.LoginAsync(new AuthRequestDto { Login = "admin", Password = "wrong" }));
        Assert.Equal("Неверный логин или пароль.", error.ErrorDescription);
        var failed = await new AuthenticationManager(fixture.Factory.CreateClient()).AuthenticateAsync(new AuthRequestDto { Login = "admin", Password = "wrong" });
        Assert.Equal((AuthenticationResultStatus.Failed, "Неверный логин или пароль."), (failed.Status, failed.ErrorMessage));

        await manager.LogoutAsync();
        Assert.False(manager.IsAuthenticated);
        Assert.Null(await new AuthenticationClient(manager.HttpClient).GetSessionAsync());
    }

    [Fact]
    public async Task OrganizationClientsReadTheUnitsPostsAndUsersCreated()
    {
        var http = (await fixture.SignInAsync()).HttpClient;
        var unit = await CreateAsync(http, "api/organization/units/create", new { name = "Отдел" });
        var post = await CreateAsync(http, "api/organization/posts/create", new { unitId = unit, name = "Инженер" });
        var user = await CreateAsync(http, "api/organization/users/create", new { login = "petrov", password = "secret1", firstName = "Пётр", lastName = "Петров" });
        Assert.True((await http.PostAsync($"api/organization/posts/{post}/users/add", new StringContent(user.ToString(), Encoding.UTF8, "text/plain"))).IsSuccessStatusCode);

        var organization = new OrganizationClient(http);
        Assert.Equal("Отдел", (await organization.Units.GetByIdAsync(unit))!.Name);
        Assert.Contains(await organization.Units.GetRootsAsync(), u => u.Id == unit);
        Assert.Contains((await organization.Units.GetUnitPostsAsync(unit))!, p => p.Id == post);
        Assert.Equal(unit, (await organization.Posts.GetByIdAsync(post))!.UnitId);
        Assert.Equal(unit, (await organization.Posts.GetPostUnitAsync(post))!.Id);
        Assert.Contains((await organization.Posts.GetPostUsersAsync(post))!, u => u.Id == user);
        Assert.Equal("petrov", (await organization.Users.GetByIdAsync(user))!.Login);
        Assert.Contains((await organization.Users.GetUserPostsAsync(user))!, p => p.Id == post);
        Assert.Contains(await organization.Users.GetAllAsync(), u => u.Login == "admin");
        Assert.Null(await organization.Users.GetByIdAsync(Guid.NewGuid()));
    }

    [Fact]
    public async Task RolesClientReadsTheAdministratorsRole()
    {
        var manager = await fixture.SignInAsync();
        var roles = new OrganizationRolesClient(manager.HttpClient);
        Assert.Contains(await roles.GetAllAsync(), r => r.Id == AdministratorsRole);
        Assert.Equal(AdministratorsRole, (await roles.GetByIdAsync(AdministratorsRole))!.Id);
        Assert.Contains((await roles.GetRoleUsersAsync(AdministratorsRole))!, u => u.Id == manager.Session.User.Id);
        Assert.Contains((await new OrganizationUsersClient(manager.HttpClient).GetUserAllRolesAsync(manager.Session.User.Id))!, r => r.Id == AdministratorsRole);
    }

    [Fact]
    public async Task ProductsAndProductsKitsClientsReadWhatIsStored()
    {
        var manager = await fixture.SignInAsync();
        var product = Guid.NewGuid();
        await using (var connection = new NpgsqlConnection(fixture.Database))
        {
            await connection.OpenAsync();
            await new NpgsqlCommand("INSERT INTO Products (Id, Name) VALUES (@id, @name)", connection) { Parameters = { new("id", product), new("name", "Изделие") } }.ExecuteNonQueryAsync();
        }
        var products = new ProductsClient(manager.HttpClient);
        Assert.Contains(await products.GetAllAsync(), p => p.Id == product && p.Name == "Изделие");
        Assert.Equal("Изделие", (await products.GetByIdAsync(product))!.Name);

        var kit = await CreateAsync(manager.HttpClient, "api/products-kits/create", new { name = "Комплект" });
        var kits = new ProductsKitsClient(manager.HttpClient);
        Assert.Contains(await kits.GetAllAsync(), k => k.Id == kit && k.Name == "Комплект");
        var snapshot = await kits.GetSnapshotAsync();
        Assert.NotEmpty(snapshot.Timestamp);
        Assert.Contains(snapshot.ProductsKits, k => k.Id == kit);
        Assert.Equal("Комплект", (await kits.GetByIdAsync(kit))!.Name);
        Assert.Contains(await manager.GetProductsKitsAsync(), k => k.Id == kit);
    }
}
