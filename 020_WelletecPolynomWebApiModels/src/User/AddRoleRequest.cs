/*
 * Pairs the identifier of the target object with the identifier of a role. Both start as new empty
 * objects rather than null.
 */
using Welletec.Polynom.Web.Api.Data.Base;
using Welletec.Polynom.Web.Api.Models.Common;

namespace Welletec.Polynom.Web.Api.Models.User
{
    public class AddRoleRequest : WebApiRequest
    {
        public IdentifiableObject Identifier { get; set; } = new IdentifiableObject();

        public IdentifiableObject RoleIdentifier { get; set; } = new IdentifiableObject();
    }
}
