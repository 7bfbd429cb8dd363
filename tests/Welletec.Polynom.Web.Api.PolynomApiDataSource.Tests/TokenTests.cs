using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging.Abstractions;
using Microsoft.IdentityModel.JsonWebTokens;
using Welletec.Polynom.Web.Api.Core.Interfaces;
using Welletec.Polynom.Web.Api.Identity;
using Welletec.Polynom.Web.Api.Identity.Core.Interfaces;
using Welletec.Polynom.Web.Api.Identity.Core.Models;
using Welletec.Polynom.Web.Api.Identity.Data;
using Welletec.Polynom.Web.Api.Identity.Services;
using Welletec.Polynom.Web.Conf;
using Welletec.Polynom.Web.Core.Interfaces;
using Welletec.Polynom.Web.Env;
using Welletec.Polynom.Web.Exceptions;
using Welletec.Polynom.Web.Jwt;
using Xunit;

namespace Welletec.Polynom.Web.Api.PolynomApiDataSource.Tests;

/// <summary>
/// Access and refresh tokens of the web API, stored in its SQLite database (in a temporary folder).
/// </summary>
public class TokenTests : IDisposable
{
    private readonly string _folder = Path.Combine(Path.GetTempPath(), "welletec_web_" + Guid.NewGuid().ToString("N"));
    private readonly ServiceProvider _provider;
    private readonly FakePolynomApiService _sessions = new();

    public TokenTests()
    {
        WebServerEnvironment.WebDataPath = _folder;
        WebServerDbContext.DbPath = Path.Combine(_folder.EnsureDirectory(), WebServerDbContext.DbName);
        WebServerIdentityDataExtensions.CreatedDb([]);

        var configuration = new ConfigurationBuilder().AddInMemoryCollection(new Dictionary<string, string?>
        {
            ["Authentication:TokenExpires"] = "5",
            ["Authentication:PrivateKeyPath"] = Path.Combine(_folder, "key.pem"),
        }).Build();
        var services = new ServiceCollection();
        services.AddLogging();
        services.AddSingleton<IConfiguration>(configuration);
        services.AddSingleton<IHttpContextService>(new FakeHttpContext());
        services.AddSingleton<IPolynomApiService>(_sessions);
        services.AddSingleton<IAnonymousPolynomApiService>(new FakeAnonymousPolynomApiService());
        services.AddWebServerDbContext();
        services.ConfigureIdentity();
        _provider = services.BuildServiceProvider();
    }

    public void Dispose()
    {
        _provider.Dispose();
        Microsoft.Data.Sqlite.SqliteConnection.ClearAllPools();
        Directory.Delete(_folder, true);
    }

    private async Task<(IServiceScope scope, RefreshToken token)> IssueAsync(string sessionId)
    {
        var scope = _provider.CreateScope();
        var db = scope.ServiceProvider.GetRequiredService<IWebServerDbContext>();
        var user = new IdentityUser { Uid = Guid.NewGuid().ToString("N"), Login = "user" };
        db.Users.Add(user);
        await db.SaveChangesAsync();
        var token = scope.ServiceProvider.GetRequiredService<IJwtTokenService>().CreateRefreshToken(user, sessionId, Guid.NewGuid());
        await db.SaveChangesAsync();
        return (scope, token);
    }

    [Fact]
    public void Access_token_carries_the_session_and_is_signed_with_the_servers_key()
    {
        using var scope = _provider.CreateScope();
        var jwt = scope.ServiceProvider.GetRequiredService<IJwtTokenService>();
        var token = jwt.CreateAccessToken("sess1", "user1", "login1", ["r"], []);

        var conf = scope.ServiceProvider.GetRequiredService<IConfiguration>().GetAuthenticationConf();
        var result = new JsonWebTokenHandler().ValidateTokenAsync(token, JwtTokenTools.CreateValidationParameters(conf)).Result;
        Assert.True(result.IsValid, result.Exception?.Message);
        Assert.Equal("sess1", result.Claims["sid"]);
        Assert.Equal(5, jwt.TokenExpires);
    }

    [Fact]
    public async Task Refresh_replaces_and_revokes_the_token_then_refuses_the_old_one()
    {
        _sessions.Sessions.Add("sess2");
        var (scope, token) = await IssueAsync("sess2");
        using (scope)
        {
            var auth = scope.ServiceProvider.GetRequiredService<IPolynomAuthorizationService>();
            var response = await auth.UpdateTokenAsync(token.Token, default);

            Assert.NotEqual(token.Token, response.RefreshToken);
            Assert.False(string.IsNullOrEmpty(response.AccessToken));
            Assert.NotNull(token.Revoked);
            Assert.Equal(response.RefreshToken, token.ReplacedByToken);
            await Assert.ThrowsAsync<UnauthorizedException>(() => auth.UpdateTokenAsync(token.Token, default));

            // A token whose application-server session is gone is refused too.
            _sessions.Sessions.Clear();
            await Assert.ThrowsAsync<UnauthorizedException>(() => auth.UpdateTokenAsync(response.RefreshToken, default));
        }
    }

    [Fact]
    public async Task Cleanup_deletes_expired_and_old_tokens_only()
    {
        var (scope, token) = await IssueAsync("sess3");
        using (scope)
        {
            var db = scope.ServiceProvider.GetRequiredService<IWebServerDbContext>();
            var user = token.IdentityUser;
            var jwt = scope.ServiceProvider.GetRequiredService<IJwtTokenService>();
            var expired = jwt.CreateRefreshToken(user, "sess3", Guid.NewGuid());
            expired.Expires = DateTime.UtcNow.AddMinutes(-1);
            var old = jwt.CreateRefreshToken(user, "sess3", Guid.NewGuid());
            old.Created = DateTime.UtcNow.AddDays(-4);
            await db.SaveChangesAsync();
        }

        using var cleanupScope = _provider.CreateScope();
        var deleted = await cleanupScope.ServiceProvider.GetRequiredService<RefreshTokenCleanupService>()
            .CleanupExpiredRefreshTokensAsync(default, batchSize: 1);

        Assert.Equal(2, deleted);
        var left = await cleanupScope.ServiceProvider.GetRequiredService<IWebServerDbContext>().RefreshTokens.AsNoTracking().ToListAsync();
        Assert.Equal(token.Token, Assert.Single(left).Token);
    }

    [Fact]
    public void ADatabaseRecreatedAfterAFailedMigrationMigratesAtTheNextStart()
    {
        using (var db = new WebServerDbContextFactory().CreateDbContext([]))
            db.ReCreate();
        using var again = new WebServerDbContextFactory().CreateDbContext([]);
        again.Migrate();
    }
}
