using Welletec.Polynom.Web.Core.Models;

namespace Welletec.Polynom.Web.Api.Identity.Core.Models;

/// <summary>
/// Пользователь Polynom, вошедший через веб-сервер.
/// </summary>
public class IdentityUser : BaseEntity
{
    public string Uid { get; set; }

    public string Login { get; set; }

    public bool IsAdministrator { get; set; }

    public bool UseSso { get; set; }

    public virtual ICollection<RefreshToken> RefreshTokens { get; set; } = new HashSet<RefreshToken>();
}
