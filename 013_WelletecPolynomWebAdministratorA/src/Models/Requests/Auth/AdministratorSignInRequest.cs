/*
 * Request model implementing `IAdministratorSignInRequest` that adds a nullable password to the
 * `WebApiRequest` base.
 */
using Welletec.Polynom.Web.Administrator.Api.Interfaces.Requests.Auth;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Requests.Base;

namespace Welletec.Polynom.Web.Administrator.Api.Models.Requests.Auth
{
    public class AdministratorSignInRequest : WebApiRequest, IAdministratorSignInRequest
    {
        public string? Password { get; set; }
    }
}
