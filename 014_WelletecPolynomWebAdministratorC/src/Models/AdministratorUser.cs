/*
 * Stores an administrator account with its login, normalized login and password hash, plus the
 * refresh tokens it owns. OwnsToken searches those tokens for an exact, case-sensitive string
 * match and returns false when there are none.
 */
using Welletec.Polynom.Web.Core.Models;

namespace Welletec.Polynom.Web.Administrator.Core.Models;

public class AdministratorUser : BaseEntity
{
    public string Uid { get; set; }

    public string Login { get; set; }

    public string LoginNormalized { get; set; }

    public string PasswordHash { get; set; }

    public DateTime Created { get; set; }

    public bool OwnsToken(string token)
    {
        return RefreshTokens.Any(x => x.Token == token);
    }

    public virtual ICollection<AdministratorRefreshToken> RefreshTokens { get; set; } = new HashSet<AdministratorRefreshToken>();
}
