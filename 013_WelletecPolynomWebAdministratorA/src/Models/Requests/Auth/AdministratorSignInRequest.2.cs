/*
 * Concrete sign-in request holding one nullable password property.
 */
using Welletec.Polynom.Web.Administrator.Api.Interfaces.Requests.Auth;

namespace Welletec.Polynom.Web.Administrator.Api.Models.Requests.Auth
{
    public class AdministratorSignInRequest : IAdministratorSignInRequest
    {
        public string? Password {get; set;}
    }
}
