using Welletec.Polynom.Web.Administrator.Api.Interfaces.Responses.Auth;

namespace Welletec.Polynom.Web.Administrator.Api.Models.Responses.Auth
{
    /// <summary>
    /// Ответ на запрос GetRegistered.
    /// </summary>
    public class RegisteredResponse : IRegisteredResponse
    {
        /// <inheritdoc/>
        public bool Registered { get; set; }
    }
}
