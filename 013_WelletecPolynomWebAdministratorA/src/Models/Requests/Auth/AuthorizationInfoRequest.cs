/*
 * Request model carrying a user name, a password and its confirmation, all nullable, on top of
 * `WebApiRequest`.
 */
using Welletec.Polynom.Web.Administrator.Api.Interfaces.Requests.Auth;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Requests.Base;

namespace Welletec.Polynom.Web.Administrator.Api.Models.Requests.Auth
{
    public class AuthorizationInfoRequest : WebApiRequest, IAuthorizationInfoRequest
    {
        public string? UserName { get; set; }

        public string? Password { get; set; }

        public string? ConfirmPassword { get; set; }
    }
}
