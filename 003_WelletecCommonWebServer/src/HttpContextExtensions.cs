/*
 * Reads identifiers for the current request from claims. Session and access token ids come from
 * the authenticated principal. The user id comes from the principal or, failing that, from the raw
 * JWT in the request headers.
 */
using System;
using System.Linq;
using Welletec.Common.Web.Extensions;
using Microsoft.AspNetCore.Http;
using System.IdentityModel.Tokens.Jwt;
using System.Security.Claims;

namespace Welletec.Common.Web.Server;

internal static class HttpContextExtensions
{
	/// <summary>
	///  Получить идентификатор сессии.
	/// </summary>
	/// <param name="httpContext">Контекст HTTP запроса.</param>
	public static Guid GetSessionId(this HttpContext httpContext)
	{
		// A missing or blank claim gives Guid.Empty. Text that is not a GUID makes new Guid throw
		// a FormatException, whereas GetUserId uses TryParse.
		string? value = httpContext.User.FindFirstValue("session");
		return string.IsNullOrWhiteSpace(value) ? Guid.Empty : new Guid(value);
	}

	/// <summary>
	///  Получить идентификатор токена доступа.
	/// </summary>
	/// <param name="httpContext">Контекст HTTP запроса.</param>
	public static Guid GetAccessTokenId(this HttpContext httpContext)
	{
		string? value = httpContext.User.FindFirstValue("jti");
		return string.IsNullOrWhiteSpace(value) ? Guid.Empty : new Guid(value);
	}

    /// <summary>
    ///  Получить идентификатор пользователя.
    /// </summary>
    /// <param name="httpContext">Контекст HTTP запроса.</param>
    public static Guid? GetUserId(this HttpContext httpContext)
    {
        // The principal is tried first. If the claim is absent or not a GUID, the method falls
        // back to the token found in the headers.
        string? value = httpContext.User.FindFirstValue("nameidentifier");
        if (!string.IsNullOrWhiteSpace(value) && Guid.TryParse(value, out var userId))
        {
            return userId;
        }

        string? token = httpContext.Request.Headers.GetJwtAccessToken();
        if (string.IsNullOrEmpty(token))
        {
            return null;
        }

        JwtSecurityTokenHandler jwtSecurityTokenHandler = new();
        // ReadJwtToken decodes the token text into its claims and throws if the text is not in JWT
        // form.
        JwtSecurityToken? jwtSecurityToken = jwtSecurityTokenHandler.ReadJwtToken(token);

        if (jwtSecurityToken?.Claims is null)
        {
            return null;
        }

        value = jwtSecurityToken.Claims.FirstOrDefault(item => item.Type == "nameidentifier")?.Value;
        // Returns null when the token has no nameidentifier claim or its value is not a GUID.
        return string.IsNullOrWhiteSpace(value) || !Guid.TryParse(value, out userId) ? null : userId;
    }
}
