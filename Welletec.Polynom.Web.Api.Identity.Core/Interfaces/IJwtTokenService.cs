using Welletec.Polynom.Web.Api.Identity.Core.Models;

namespace Welletec.Polynom.Web.Api.Identity.Core.Interfaces;

/// <summary>
/// Сервис работы с токенами доступа api.
/// </summary>
public interface IJwtTokenService
{
    int TokenExpires { get; }

    int RefreshTokenExpires { get; }

    string CreateAccessToken(string sessionId, string userUid, string login,
        IEnumerable<string> rolesIds, IEnumerable<string> postIds);

    RefreshToken CreateRefreshToken(IdentityUser user, string sessionId, Guid storageId);
}
