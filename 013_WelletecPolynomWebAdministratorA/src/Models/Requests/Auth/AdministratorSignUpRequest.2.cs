/*
 * Plain holder for the three sign-up passwords; each starts as null until binding or code sets it.
 */
using Welletec.Polynom.Web.Administrator.Api.Interfaces.Requests.Auth;

namespace Welletec.Polynom.Web.Administrator.Api.Models.Requests.Auth
{
    public class AdministratorSignUpRequest : IAdministratorSignUpRequest
    {
        public string? Password {get; set;}
        public string? ConfirmPassword {get; set;}
        public string? RegistrationPassword {get; set;}
    }
}
