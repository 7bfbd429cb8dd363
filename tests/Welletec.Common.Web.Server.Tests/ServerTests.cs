using System.Net;
using System.Net.Http.Headers;
using System.Net.Http.Json;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;
using Microsoft.AspNetCore.Mvc.Testing;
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
