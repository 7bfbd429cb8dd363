/*
 * Request body with a user name, a password and a password confirmation, each nullable, so an
 * omitted field arrives as null.
 */
using System.Text.Json.Serialization;
using Welletec.Polynom.Web.Administrator.Api.Models.Requests.Auth;

namespace Welletec.Polynom.Web.Administrator.Api.Interfaces.Requests.Auth
{
    [JsonDerivedType(typeof(AuthorizationInfoRequest))]
    [JsonPolymorphic(UnknownDerivedTypeHandling =  JsonUnknownDerivedTypeHandling.FallBackToBaseType)]
    public interface IAuthorizationInfoRequest
    {
        public string? UserName {get; set;}
        public string? Password {get; set;}
        public string? ConfirmPassword {get; set;}
    }
}
