/*
 * Records one issued refresh token, its revocation and replacement details, and the key of the
 * administrator who owns it; whether it can be used is computed rather than stored.
 */
using Welletec.Polynom.Web.Core.Models;

namespace Welletec.Polynom.Web.Administrator.Core.Models;

public class AdministratorRefreshToken : BaseEntity
{
    public string Token { get; set; }

    public DateTime Expires { get; set; }

    /// <summary>
    /// This is compared with UTC time, so Expires must be stored in UTC. A token whose expiry
    /// equals the current moment already counts as expired.
    /// </summary>
    public bool IsExpired => DateTime.UtcNow >= Expires;

    /// <summary>
    /// For example, a token with Revoked null and Expires an hour ahead is active.
    /// </summary>
    public bool IsActive => Revoked == null && !IsExpired;

    public DateTime Created { get; set; }

    public string CreatedByIp { get; set; }

    public DateTime? Revoked { get; set; }

    public string RevokedByIp { get; set; }

    public string ReplacedByToken { get; set; }

    public long UserId { get; set; }

    public virtual AdministratorUser User { get; set; } = null!;
}
