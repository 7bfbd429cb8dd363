using System.Net;
using System.Net.Sockets;
using System.Net.Http.Headers;
using System.Net.Http.Json;
using System.Text;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Mvc.Testing;
using Welletec.Polynom.Api.Service.Remote;
using Welletec.Polynom.Remote.Client.Tcp;
using Xunit;

namespace Welletec.Polynom.Web.Host.Tests;

/// <summary>
/// The web host in-process, its sign-in data and Polynom configuration files in a folder of its own, and the
/// application server (021) on a free loopback port, which the host's AppServer setting names.
/// </summary>
public sealed class HostFixture : IDisposable
{
    private readonly CancellationTokenSource _stop = new();
    private readonly TcpRpcServer _appServer;

    public string DataPath { get; } = Path.Combine(Path.GetTempPath(), "welletec_webhost_" + Guid.NewGuid().ToString("N"));

    public WebApplicationFactory<Program> Factory { get; }

    public int AppServerPort { get; }

    public HostFixture()
    {
        Environment.SetEnvironmentVariable("WebDataPath", DataPath);
        Welletec.Polynom.Common.Environment.DataPath = Path.Combine(DataPath, "Polynom");
        // The web API's user database path is fixed at first use: point it at this host's folder.
        Welletec.Polynom.Web.Api.Identity.Data.WebServerDbContext.DbPath =
            Path.Combine(Directory.CreateDirectory(Path.Combine(DataPath, "Auth")).FullName, "WebServerData.db");
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        AppServerPort = ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
        _appServer = TcpRpcServer.Create("127.0.0.1", AppServerPort.ToString(), new ApiServersideClientFactory());
        Task.Run(async () =>
        {
            while (!_stop.IsCancellationRequested)
                await _appServer.ProcessConnection(_stop.Token);
        });
        Factory = new WebApplicationFactory<Program>().WithWebHostBuilder(b => b.UseEnvironment("Production")
            .UseSetting("AppServer:Address", "127.0.0.1").UseSetting("AppServer:Port", AppServerPort.ToString()));
    }

    public void Dispose()
    {
        _stop.Cancel();
        _appServer.Dispose();
        Factory.Dispose();
        try { Directory.Delete(DataPath, true); } catch (IOException) { }
    }
}

// The test classes share process-wide paths (environment variable, Polynom data folder): one at a time.
[CollectionDefinition("WebHost")]
public class WebHostCollection;

[Collection("WebHost")]
public class WebHostTests(HostFixture fixture) : IClassFixture<HostFixture>
{
    private const string Admin = "api/administrator/";

    [Fact]
    public async Task UnauthenticatedCallsAreRefusedAndDescriptionAnswers()
    {
        var client = fixture.Factory.CreateClient();

        var description = await client.GetAsync("api/description");
        Assert.Equal(HttpStatusCode.OK, description.StatusCode);
        Assert.Equal("00000000-0000-0000-0000-000000000000", (await Json(description)).GetProperty("identifier").GetString());

        var v1 = await client.PostAsync("api/v1/Storage/GetStorageSettings", null);
        Assert.Equal(HttpStatusCode.Unauthorized, v1.StatusCode);

        // The administrator API checks in its handlers; the error carries the invalid-token code.
        var sessions = await client.PostAsync(Admin + "Session/GetAll?storageId=" + Guid.NewGuid(), null);
        Assert.Equal(HttpStatusCode.Unauthorized, sessions.StatusCode);
        Assert.Equal(802, (await Json(sessions)).GetProperty("code").GetInt32());
    }

    [Fact]
    public async Task AdministratorSignsUpSignsInAndUpdatesToken()
    {
        var client = fixture.Factory.CreateClient();
        Assert.False((await Json(await client.GetAsync(Admin + "Auth/Registered"))).GetProperty("registered").GetBoolean());

        var path = (await Json(await client.GetAsync(Admin + "Auth/GetRegistrationPasswordPath")))
            .GetProperty("registrationPasswordPath").GetString()!;
        var registrationPassword = await File.ReadAllTextAsync(path);

        var wrong = await client.PostAsJsonAsync(Admin + "Auth/SignUp",
            new { registrationPassword = "wrong", password = "Secret-1", confirmPassword = "Secret-1" });
        Assert.Equal(HttpStatusCode.BadRequest, wrong.StatusCode);

        var signUp = await client.PostAsJsonAsync(Admin + "Auth/SignUp",
            new { registrationPassword, password = "Secret-1", confirmPassword = "Secret-1" });
        Assert.Equal(HttpStatusCode.OK, signUp.StatusCode);
        Assert.False(File.Exists(path));
        Assert.True((await Json(await client.GetAsync(Admin + "Auth/Registered"))).GetProperty("registered").GetBoolean());

        var badSignIn = await client.PostAsJsonAsync(Admin + "Auth/SignIn", new { password = "other" });
        Assert.Equal(HttpStatusCode.Unauthorized, badSignIn.StatusCode);

        var signIn = await Json(await client.PostAsJsonAsync(Admin + "Auth/SignIn", new { password = "Secret-1" }));
        var refreshToken = signIn.GetProperty("refreshToken").GetString()!;

        // The access token opens the administrator's calls.
        var request = new HttpRequestMessage(HttpMethod.Post, Admin + "PartLib/GetRootPath");
        request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", signIn.GetProperty("token").GetString());
        Assert.Equal(HttpStatusCode.OK, (await client.SendAsync(request)).StatusCode);

        var updated = await client.PatchAsync(Admin + "Auth/UpdateToken", new StringContent(refreshToken, Encoding.UTF8, "text/plain"));
        Assert.Equal(HttpStatusCode.OK, updated.StatusCode);
        Assert.NotEqual(refreshToken, (await Json(updated)).GetProperty("refreshToken").GetString());

        // A refresh token is exchanged once only.
        var again = await client.PatchAsync(Admin + "Auth/UpdateToken", new StringContent(refreshToken, Encoding.UTF8, "text/plain"));
        Assert.Equal(HttpStatusCode.Unauthorized, again.StatusCode);
    }

    [Fact]
    public async Task StorageCreateWithEmptyNameGetsValidatorMessage()
    {
        var client = fixture.Factory.CreateClient();

        var response = await client.PostAsJsonAsync(Admin + "Storage/Create",
            new { name = "", dataSource = "127.0.0.1", port = 5432, providerType = 1, initialCatalog = "polynom" });

        Assert.Equal(HttpStatusCode.BadRequest, response.StatusCode);
        var errors = (await Json(response)).GetProperty("errors");
        Assert.Equal(["Name"], errors.EnumerateObject().Select(e => e.Name));
        Assert.Equal("The specified condition was not met for 'Name'.", errors.GetProperty("Name")[0].GetString());
    }

    [Fact]
    public async Task SessionQueryWithoutSessionIdGetsValidatorMessage()
    {
        var client = fixture.Factory.CreateClient();

        var response = await client.PostAsync(Admin + "Session/GetById?storageId=" + Guid.NewGuid(), null);

        Assert.Equal(HttpStatusCode.BadRequest, response.StatusCode);
        var errors = (await Json(response)).GetProperty("errors");
        Assert.Equal(["SessionId"], errors.EnumerateObject().Select(e => e.Name));
    }
}
