/*
 * Administrator sign-up request body with a password, its confirmation and a registration
 * password; all three are nullable, so missing JSON fields arrive as null.
 */
using System.Text.Json.Serialization;
using Welletec.Polynom.Web.Administrator.Api.Models.Requests.Auth;

namespace Welletec.Polynom.Web.Administrator.Api.Interfaces.Requests.Auth
{
    [JsonDerivedType(typeof(AdministratorSignUpRequest))]
    [JsonPolymorphic(UnknownDerivedTypeHandling =  JsonUnknownDerivedTypeHandling.FallBackToBaseType)]
    public interface IAdministratorSignUpRequest
    {
        public string? Password {get; set;}
        public string? ConfirmPassword {get; set;}
        public string? RegistrationPassword {get; set;}
    }
}
