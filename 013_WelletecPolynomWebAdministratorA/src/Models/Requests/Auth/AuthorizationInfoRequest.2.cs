/*
 * Plain holder for a user name, a password and a confirmation; each starts as null until binding
 * or code sets it.
 */
using Welletec.Polynom.Web.Administrator.Api.Interfaces.Requests.Auth;

namespace Welletec.Polynom.Web.Administrator.Api.Models.Requests.Auth
{
    public class AuthorizationInfoRequest : IAuthorizationInfoRequest
    {
        public string? UserName {get; set;}
        public string? Password {get; set;}
        public string? ConfirmPassword {get; set;}
    }
}
