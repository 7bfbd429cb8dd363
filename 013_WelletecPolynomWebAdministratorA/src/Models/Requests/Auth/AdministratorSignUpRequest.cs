/*
 * Request model that adds a registration password plus a password and its confirmation.
 * `RegistrationPassword` defaults to an empty string; the other two may be null.
 */
using Welletec.Polynom.Web.Administrator.Api.Interfaces.Requests.Auth;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Requests.Base;

namespace Welletec.Polynom.Web.Administrator.Api.Models.Requests.Auth
{
    public class AdministratorSignUpRequest : WebApiRequest, IAdministratorSignUpRequest
    {
        public string RegistrationPassword { get; set; } = string.Empty;

        public string? Password { get; set; }

        public string? ConfirmPassword { get; set; }
    }
}
