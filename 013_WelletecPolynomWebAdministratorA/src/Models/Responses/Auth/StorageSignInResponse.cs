/*
 * Carries the session identifier that a sign-in to one storage returns.
 */
using Welletec.Polynom.Web.Administrator.Api.Interfaces.Responses.Auth;

namespace Welletec.Polynom.Web.Administrator.Api.Models.Responses.Auth
{
    public class StorageSignInResponse : IStorageSignInResponse
    {
        /// <inheritdoc/>
        public string SessionId { get; set; }
    }
}
