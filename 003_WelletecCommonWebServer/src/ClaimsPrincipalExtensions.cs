/*
 * Role checks across all of a principal's identities. A role claim is one whose type equals its
 * identity's RoleClaimType, and matching is a case-insensitive substring test.
 */
using System.Linq;
using System.Security.Claims;

namespace Welletec.Common.Web.Server
{
    internal static class ClaimsPrincipalExtensions
    {
        public static bool HasRole(this ClaimsPrincipal principal, string name)
        {
            var roles = principal.Identities.SelectMany(item => item.Claims.Where(claim => claim.Type == item.RoleClaimType));
            return roles.Any(item => item.Value.Contains(name, System.StringComparison.OrdinalIgnoreCase));
        }

        public static bool HasAdministratorsRole(this ClaimsPrincipal principal)
        {
            // Format "N" gives 32 hex digits with no hyphens, and that string is what role claim
            // values are searched for.
            return principal.HasRole(SystemElements.AdministratorsRoleId.ToString("N"));
        }
    }
}
