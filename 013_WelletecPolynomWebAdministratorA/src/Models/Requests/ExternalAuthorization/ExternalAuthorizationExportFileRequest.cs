/*
 * Request model with a session id and a file name, both defaulting to empty strings, on top of
 * `WebApiRequest`.
 */
using Welletec.Polynom.Web.Administrator.Api.Interfaces.Requests.ExternalAuthorization;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Requests.Base;

namespace Welletec.Polynom.Web.Administrator.Api.Models.Requests.ExternalAuthorization
{
    public class ExternalAuthorizationExportFileRequest : WebApiRequest, IExternalAuthorizationExportFileRequest
    {
        public string SessionId { get; set; } = string.Empty;

        public string Name { get; set; } = string.Empty;
    }
}
