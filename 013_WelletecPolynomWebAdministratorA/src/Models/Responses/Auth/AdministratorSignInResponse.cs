/*
 * Holds the result of an administrator sign-in: an identifier, a token and a refresh token, plus a
 * lifetime that is 600 unless set. Uid and Token start empty rather than null.
 */
using Welletec.Polynom.Web.Administrator.Api.Interfaces.Responses.Auth;

namespace Welletec.Polynom.Web.Administrator.Api.Models.Responses.Auth
{
    public class AdministratorSignInResponse : IAdministratorSignInResponse
    {
        /// <inheritdoc/> 
        public string Uid { get; set; } = string.Empty;

        /// <inheritdoc/> 
        public string Token { get; set; } = string.Empty;

        /// <inheritdoc/> 
        public int ExpiresIn { get; set; } = 600;

        /// <inheritdoc/> 
        public string RefreshToken { get; set; }
    }
}
