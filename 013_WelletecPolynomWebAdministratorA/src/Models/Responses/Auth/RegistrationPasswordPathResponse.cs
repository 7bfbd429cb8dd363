using Welletec.Polynom.Web.Administrator.Api.Interfaces.Responses.Auth;

namespace Welletec.Polynom.Web.Administrator.Api.Models.Responses.Auth
{
    /// <summary>
    /// Ответ на запрос GetRegistrationPasswordPath.
    /// </summary>
    public class RegistrationPasswordPathResponse : IRegistrationPasswordPathResponse
    {
        /// <inheritdoc/>
        public string RegistrationPasswordPath { get; set; }
    }
}
