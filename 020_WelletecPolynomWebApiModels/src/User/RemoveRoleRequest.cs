/*
 * Identifies a user and a role by integer ids.
 */
using Welletec.Polynom.Web.Api.Models.Common;

namespace Welletec.Polynom.Web.Api.Models.User
{
    public class RemoveRoleRequest : WebApiRequest
    {
        public int UserId { get; set; }

        public int RoleId { get; set; }
    }
}
