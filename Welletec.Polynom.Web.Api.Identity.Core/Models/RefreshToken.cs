using Welletec.Polynom.Web.Core.Models;

namespace Welletec.Polynom.Web.Api.Identity.Core.Models;

/// <summary>
/// Токен обновления, выданный на сессию Polynom.
/// </summary>
public class RefreshToken : BaseEntity
{
    public string Token { get; set; }

    public string SessionId { get; set; }

    public string StorageId { get; set; }

    public DateTime Expires { get; set; }

    public DateTime Created { get; set; }

    public string? CreatedByIp { get; set; }

    public DateTime? Revoked { get; set; }

    public string? RevokedByIp { get; set; }

    public string? ReplacedByToken { get; set; }

    public long UserId { get; set; }

    public virtual IdentityUser IdentityUser { get; set; } = null!;
}
