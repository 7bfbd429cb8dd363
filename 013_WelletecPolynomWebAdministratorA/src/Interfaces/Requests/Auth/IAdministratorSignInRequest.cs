/*
 * Administrator sign-in request body that carries only a password; the password is null when the
 * client omits it.
 */
using System.Text.Json.Serialization;
using Welletec.Polynom.Web.Administrator.Api.Models.Requests.Auth;

namespace Welletec.Polynom.Web.Administrator.Api.Interfaces.Requests.Auth
{
    [JsonDerivedType(typeof(AdministratorSignInRequest))]
    [JsonPolymorphic(UnknownDerivedTypeHandling =  JsonUnknownDerivedTypeHandling.FallBackToBaseType)]
    public interface IAdministratorSignInRequest
    {
        public string? Password {get; set;}
    }
}
