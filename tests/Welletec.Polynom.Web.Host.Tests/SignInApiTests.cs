using System.Net;
using System.Net.Http.Headers;
using System.Net.Http.Json;
using System.Text;
using Welletec.Polynom.Web.Localization.Resources;
using Xunit;

namespace Welletec.Polynom.Web.Host.Tests;

/// <summary>The V1 sign-in of a Polynom user through the application server, its tokens and sign-out.</summary>
[Collection("WebHost")]
public class SignInApiTests(HostFixture fixture) : IClassFixture<HostFixture>
{
    private const string Login = "api/v1/Login/";

    [Fact]
    public async Task UserSignsInSeesHimselfAndSignsOut()
    {
        var client = await UserApi.SignedInAsync(fixture);

        var user = await Json(await client.GetAsync(Login + "CurrentUserInfo"));
        Assert.Equal(UserApi.Login, user.GetProperty("login").GetString());
        Assert.True(user.GetProperty("isAdministrator").GetBoolean());
        var storage = await Json(await client.GetAsync(Login + "CurrentStorageInfo"));
        Assert.Equal(await UserApi.StorageIdAsync(fixture), storage.GetProperty("storageId").GetString());
        var definitions = await Json(await client.GetAsync(Login + "StorageDefinitions"));
        Assert.Contains(definitions.EnumerateArray(), d => d.GetProperty("storageId").GetString() == storage.GetProperty("storageId").GetString());

        // Signing in again with the access token alone renews the tokens of the same session.
        var renewed = await Json(await client.PostAsJsonAsync(Login + "SignIn", new { }));
        Assert.False(string.IsNullOrEmpty(renewed.GetProperty("refresh_token").GetString()));

        Assert.Equal(HttpStatusCode.OK, (await client.DeleteAsync(Login + "SignOut")).StatusCode);
        // The token still passes authentication, but its session is gone.
        Assert.Equal(HttpStatusCode.Unauthorized, (await client.GetAsync(Login + "CurrentUserInfo")).StatusCode);
    }

    [Fact]
    public async Task RefreshTokenGivesNewTokensOnce()
    {
        var client = fixture.Factory.CreateClient();
        var signIn = await Json(await UserApi.SignInAsync(client, await UserApi.StorageIdAsync(fixture), UserApi.Login, UserApi.Password));
        var refreshToken = signIn.GetProperty("refresh_token").GetString()!;

        var updated = await client.PatchAsync(Login + "UpdateToken", new StringContent(refreshToken, Encoding.UTF8, "text/plain"));
        Assert.Equal(HttpStatusCode.OK, updated.StatusCode);
        var tokens = await Json(updated);
        Assert.NotEqual(refreshToken, tokens.GetProperty("refresh_token").GetString());
        client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", tokens.GetProperty("access_token").GetString());
        Assert.Equal(HttpStatusCode.OK, (await client.GetAsync(Login + "CurrentUserInfo")).StatusCode);

        // The replaced refresh token is revoked.
        var again = await client.PatchAsync(Login + "UpdateToken", new StringContent(refreshToken, Encoding.UTF8, "text/plain"));
        Assert.Equal(HttpStatusCode.Unauthorized, again.StatusCode);
    }

    [Fact]
    public async Task WrongSignInsAreRefusedWithTheirMessages()
    {
        var client = fixture.Factory.CreateClient();
        var storageId = await UserApi.StorageIdAsync(fixture);

        var wrongPassword = await UserApi.SignInAsync(client, storageId, UserApi.Login, "wrong");
        Assert.Equal(HttpStatusCode.Unauthorized, wrongPassword.StatusCode);
        Assert.Equal(WrongPasswordMessage, (await Json(wrongPassword)).GetProperty("message").GetString());

        var unknownStorage = await UserApi.SignInAsync(client, Guid.NewGuid().ToString(), UserApi.Login, UserApi.Password);
        Assert.Equal(HttpStatusCode.Unauthorized, unknownStorage.StatusCode);
        Assert.Equal(ErrorStrings.SessionDefinitionNotFound, (await Json(unknownStorage)).GetProperty("message").GetString());

        var noStorage = await UserApi.SignInAsync(client, "", UserApi.Login, UserApi.Password);
        Assert.False(noStorage.IsSuccessStatusCode);
        Assert.Equal(ErrorStrings.StorageIdCannotBeEmpty, (await Json(noStorage)).GetProperty("message").GetString());

        Assert.Equal(HttpStatusCode.Unauthorized, (await client.GetAsync(Login + "CurrentUserInfo")).StatusCode);
    }

    [Fact]
    public async Task CallerWithoutSignInGetsTheAnonymousSessionOfANamedStorage()
    {
        var client = fixture.Factory.CreateClient();
        var storageId = await UserApi.StorageIdAsync(fixture);
        var storageName = (await Json(await client.GetAsync(Login + "StorageDefinitions"))).EnumerateArray()
            .Single(d => d.GetProperty("storageId").GetString() == storageId).GetProperty("displayName").GetString();

        // The storage is found by its name; the engine refuses an anonymous session to a storage that has an administrator.
        var entities = await client.PostAsJsonAsync("api/v1/MeasureEntity/GetAll", new { storageName });
        Assert.False(entities.IsSuccessStatusCode);
        Assert.Equal(AnonymousRefusedMessage, (await Json(entities)).GetProperty("message").GetString());

        var unknown = await client.PostAsJsonAsync("api/v1/MeasureEntity/GetAll", new { storageName = "no such storage" });
        Assert.Equal(HttpStatusCode.BadRequest, unknown.StatusCode);
        Assert.Equal(ErrorStrings.StorageNotFound, (await Json(unknown)).GetProperty("message").GetString());
    }

    /// <summary>The security wrapper's (036) message when a storage with users is entered anonymously.</summary>
    private const string AnonymousRefusedMessage =
        "Невозможно войти в систему как анонимный пользователь, когда уже используется какой-либо другой пользователь.";

    /// <summary>The security wrapper's (036) message for a wrong user name or password.</summary>
    private const string WrongPasswordMessage = "Ошибка при выполнении входа. Неверное имя пользователя или пароль.";
}
