using Welletec.Polynom.Web.Conf;
using Welletec.Polynom.Web.Core.Interfaces;
using Welletec.Polynom.Web.Jwt.Model.Models;
using Microsoft.Net.Http.Headers;

namespace Welletec.Polynom.Web.Host;

/// <summary>
/// The current request as the web API's services see it: the access token's claims (session id in
/// "sid", user id in "sub"), the caller's address and the storage named by the "StorageName" header.
/// </summary>
public class HttpContextService(IHttpContextAccessor accessor, IConfiguration configuration) : IHttpContextService
{
    public const string StorageNameHeader = "StorageName";

    private HttpContext Context => accessor.HttpContext;

    public string GetRemoteIpAddress() => Context?.Connection.RemoteIpAddress?.ToString();

    public bool IsAuthenticated => Context?.User.Identity?.IsAuthenticated == true;

    public bool HasAccessToken => !string.IsNullOrEmpty(AccessToken);

    /// <summary>A token this server signed passes authentication; another one comes from the SSO server.</summary>
    public AccessTokenPublishers? AccessTokenPublisher =>
        !HasAccessToken ? AccessTokenPublishers.None
        : IsAuthenticated ? AccessTokenPublishers.Polynom
        : configuration.GetSsoConf().Available ? AccessTokenPublishers.Sso : AccessTokenPublishers.None;

    public bool UseSso => AccessTokenPublisher == AccessTokenPublishers.Sso;

    public string AccessToken
    {
        get
        {
            var header = Context?.Request.Headers[HeaderNames.Authorization].ToString();
            return header != null && header.StartsWith("Bearer ", StringComparison.OrdinalIgnoreCase)
                ? header["Bearer ".Length..].Trim()
                : null;
        }
    }

    public string UserUid => Context?.User.FindFirst(JwtClaimNames.UserUid)?.Value;

    public string PrincipalUserName => Context?.User.Identity?.Name;

    public string SessionId => Context?.User.FindFirst(JwtClaimNames.SessionId)?.Value;

    public string StorageName => Context?.Request.Headers[StorageNameHeader].ToString();
}
