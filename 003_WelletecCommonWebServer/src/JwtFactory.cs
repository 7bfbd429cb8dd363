/*
 * Builds RS512-signed JWT strings along three paths: from a user with role and post ids, by
 * reissuing an existing claims principal under a new access token, and for a superuser session.
 * Each path assembles claims, signs with the caller's key and takes not-before and expiry from the
 * access token. Issuer, audience and the kid header are the fixed value Welletec on every path.
 */
namespace Welletec.Common.Web.Server;

using System.IdentityModel.Tokens.Jwt;
using System.Security.Claims;

using Welletec.Common.Web.Repositories.DataModels;

using Microsoft.IdentityModel.Tokens;

internal static class JwtFactory
{
    /// <summary>
    /// Products-kit claims are emitted only when productsKitId has a value; a timestamp alone
    /// produces nothing, and a null timestamp is written as an empty string.
    /// </summary>
    public static string Create(
        Session                session,
        AccessToken            accessToken,
        SecurityKey            securityKey,
        User                   user,
        List<Guid>             rolesIds,
        List<Guid>             postsIds,
        Guid?                  productsKitId,
        string?                productsKitsTimestamp)
    {
        // Guids use format N, 32 hex digits without hyphens; roles and posts each become one
        // semicolon-joined claim, an empty string for an empty list. The long type is the standard
        // .NET role claim type.
        var claims = new List<Claim>()
        {
            new("jti", accessToken.Id.ToString("N")),
            new("name", user.Login),
            new("nameidentifier", user.Id.ToString("N")),
            new("session", session.Id.ToString("N")),
            new("roles", string.Join(';', rolesIds.Select(item => item.ToString("N")))),
            new("posts", string.Join(';', postsIds.Select(item => item.ToString("N")))),
            new("http://schemas.microsoft.com/ws/2008/06/identity/claims/role", "User")
        };

        // Administrators get a second role claim, so they carry both User and Admin.
        if (rolesIds.Contains(SystemElements.AdministratorsRoleId))
        {
            claims.Add(new("http://schemas.microsoft.com/ws/2008/06/identity/claims/role", "Admin"));
        }

        if (productsKitId is not null)
        {
            claims.Add(new("pkid", productsKitId.Value.ToString("N")));
            claims.Add(new("pkts", productsKitsTimestamp ?? string.Empty));
        }

        // Signature provider caching is off, so signing builds a fresh provider for this key
        // instead of reusing a cached one.
        var signingCredentials = new SigningCredentials(key: securityKey, algorithm: "RS512")
        {
            CryptoProviderFactory = new CryptoProviderFactory() { CacheSignatureProviders = false }
        };

        var token = new JwtSecurityToken(issuer:             "Welletec",
                                         audience:           "Welletec",
                                         claims:             claims,
                                         notBefore:          accessToken.CreationTime,
                                         expires:            accessToken.ExpirationTime,
                                         signingCredentials: signingCredentials);
        // Added after construction; every token gets the same kid value.
        token.Header.Add("kid", "Welletec");

        return new JwtSecurityTokenHandler()
        {
        }.WriteToken(token);
    }

    /// <summary>
    /// Reissues for a new access token: every principal claim is copied except jti, which takes the
    /// new id. For example jti=A, name=bob, pkid=X, pkts=old becomes jti=new id, name=bob, pkid=X,
    /// pkts=the passed timestamp.
    /// </summary>
    public static string Create(
        AccessToken      accessToken,
        SecurityKey      securityKey,
        ClaimsPrincipal  principal,
        string?          productsKitsTimestamp)
    {
        var claims = new List<Claim>();
        claims.Add(new("jti", accessToken.Id.ToString("N")));
        foreach (var claim in principal.Claims)
        {
            if (claim.Type != "jti")
            {
                claims.Add(new(claim.Type, claim.Value));
            }
        }

        // pkts is refreshed only when pkid exists; all old pkts claims go first so exactly one
        // remains. Without pkid, copied pkts claims stay unchanged.
        if (claims.Any(item => item.Type == "pkid"))
        {
            claims.RemoveAll(item => item.Type == "pkts");
            claims.Add(new("pkts", productsKitsTimestamp ?? string.Empty));
        }

        var signingCredentials = new SigningCredentials(key: securityKey, algorithm: "RS512")
        {
            CryptoProviderFactory = new CryptoProviderFactory() { CacheSignatureProviders = false }
        };

        var token = new JwtSecurityToken(issuer:             "Welletec",
                                         audience:           "Welletec",
                                         claims:             claims,
                                         notBefore:          accessToken.CreationTime,
                                         expires:            accessToken.ExpirationTime,
                                         signingCredentials: signingCredentials);
        token.Header.Add("kid", "Welletec");

        return new JwtSecurityTokenHandler()
        {
        }.WriteToken(token);
    }

    /// <summary>
    /// Emits only identity, session and the SuperUser role; no roles, posts or products-kit claims,
    /// and the user id comes from the session.
    /// </summary>
    public static string CreateForSuperUser(Session session, AccessToken accessToken, string userName, SecurityKey securityKey)
    {
        var claims = new List<Claim>()
        {
            new("jti", accessToken.Id.ToString("N")),
            new("name", userName),
            new("nameidentifier", session.UserId.ToString("N")),
            new("session", session.Id.ToString("N")),
            new("http://schemas.microsoft.com/ws/2008/06/identity/claims/role", "SuperUser")
        };

        var signingCredentials = new SigningCredentials(key: securityKey, algorithm: "RS512")
        {
            CryptoProviderFactory = new CryptoProviderFactory() { CacheSignatureProviders = false }
        };

        var token = new JwtSecurityToken(issuer:             "Welletec",
                                         audience:           "Welletec",
                                         claims:             claims,
                                         notBefore:          accessToken.CreationTime,
                                         expires:            accessToken.ExpirationTime,
                                         signingCredentials: signingCredentials);
        token.Header.Add("kid", "Welletec");

        return new JwtSecurityTokenHandler()
        {
        }.WriteToken(token);
    }
}
