using System.Security.Claims;
using System.Security.Cryptography;
using Welletec.Polynom.Web.Conf;
using Welletec.Polynom.Web.Jwt.Model.Managers;
using Welletec.Polynom.Web.Jwt.Model.Models;
using Microsoft.IdentityModel.JsonWebTokens;
using Microsoft.IdentityModel.Tokens;

namespace Welletec.Polynom.Web.Jwt;

/// <summary>
/// Creates the web server's access tokens (RS256 JWT) and refresh tokens.
/// </summary>
public static class JwtTokenTools
{
    /// <summary>Session the in-process (library) mode signs in with.</summary>
    public const string LibrarySessionId = "72d168ebebb148349e9cd9f978ad7a8a";

    /// <summary>Identifier in the form the tokens carry: 32 hex digits, no dashes.</summary>
    public static string NormalizeId(Guid id) => id.ToString("N");

    /// <summary>A GUID string in the form the tokens carry; other strings are kept as they are.</summary>
    public static string NormalizeId(string id) =>
        Guid.TryParse(id, out var guid) ? NormalizeId(guid) : id;

    /// <summary>Access token of a Polynom session, living <see cref="AuthenticationConf.TokenExpires"/> minutes.</summary>
    public static string CreateAccessToken(AuthenticationConf conf, string sessionId, string userUid,
        string login, IEnumerable<string> rolesIds, IEnumerable<string> postIds)
    {
        var claims = new List<Claim>();
        if (!string.IsNullOrEmpty(sessionId))
            claims.Add(new Claim(JwtClaimNames.SessionId, sessionId));
        claims.Add(new Claim(JwtClaimNames.UserUid, userUid ?? string.Empty));
        claims.Add(new Claim(JwtClaimNames.Login, login ?? string.Empty));
        claims.AddRange((rolesIds ?? []).Select(i => new Claim(JwtClaimNames.Role, i)));
        claims.AddRange((postIds ?? []).Select(i => new Claim(JwtClaimNames.Post, i)));

        var expires = conf.TokenExpires <= 0 ? AuthenticationConst.TokenExpires : conf.TokenExpires;
        var descriptor = new SecurityTokenDescriptor
        {
            Subject = new ClaimsIdentity(claims),
            Issuer = conf.Issuer,
            Audience = conf.Audience,
            IssuedAt = DateTime.UtcNow,
            NotBefore = DateTime.UtcNow,
            Expires = DateTime.UtcNow.AddMinutes(expires),
            SigningCredentials = new SigningCredentials(RsaKeyManager.GetSigningKey(conf), SecurityAlgorithms.RsaSha256)
        };
        return new JsonWebTokenHandler().CreateToken(descriptor);
    }

    /// <summary>Access token of the in-process (library) mode, bound to <see cref="LibrarySessionId"/>.</summary>
    public static string GenerateLibraryToken(AuthenticationConf conf, string userUid, string login,
        IEnumerable<string> rolesIds, IEnumerable<string> postIds) =>
        CreateAccessToken(conf, LibrarySessionId, userUid, login, rolesIds, postIds);

    /// <summary>Random refresh token (64 bytes, Base64).</summary>
    public static string CreateRefreshToken() => Convert.ToBase64String(RandomNumberGenerator.GetBytes(64));

    /// <summary>Parameters that check the access tokens this class makes.</summary>
    public static TokenValidationParameters CreateValidationParameters(AuthenticationConf conf) => new()
    {
        ValidIssuer = conf.Issuer,
        ValidAudience = conf.Audience,
        IssuerSigningKey = RsaKeyManager.GetValidationKey(conf),
        ValidateIssuerSigningKey = true,
        ClockSkew = TimeSpan.FromSeconds(30),
        NameClaimType = JwtClaimNames.Login,
        RoleClaimType = JwtClaimNames.Role
    };
}
