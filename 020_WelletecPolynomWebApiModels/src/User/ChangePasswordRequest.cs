/*
 * Pairs an object identifier, created empty by default, with a password string that stays null
 * until it is set.
 */
using Welletec.Polynom.Web.Api.Data.Base;
using Welletec.Polynom.Web.Api.Models.Common;

namespace Welletec.Polynom.Web.Api.Models.User
{
    public class ChangePasswordRequest : WebApiRequest
    {
        public IdentifiableObject Identifier { get; set; } = new IdentifiableObject();

        public string Password { get; set; }
    }
}
