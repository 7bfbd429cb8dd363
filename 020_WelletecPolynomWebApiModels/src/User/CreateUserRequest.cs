/*
 * Carries a login and a password. Neither has a default, so both start as null.
 */
using Welletec.Polynom.Web.Api.Models.Common;

namespace Welletec.Polynom.Web.Api.Models.User
{
    public class CreateUserRequest : WebApiRequest
    {
        public string Login { get; set; }

        public string Password { get; set; }
    }
}
