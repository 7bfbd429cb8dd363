/*
 * Request model with a plain nullable session id and two values wrapped in `Optional`: a nullable
 * URL string and a nullable usage flag.
 */
using Welletec.Polynom.Web.Administrator.Api.Interfaces.Requests.ExternalAuthorization;
using Welletec.Polynom.Web.Api.Data;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Requests.Base;

namespace Welletec.Polynom.Web.Administrator.Api.Models.Requests.ExternalAuthorization
{
    public class ExternalAuthorizationUpdateRequest : WebApiRequest, IExternalAuthorizationUpdateRequest
    {
        public string? SessionId { get; set; }
        public Optional<string?> Url { get; set; }
        public Optional<bool?> Usage { get; set; }
    }
}
