/*
 * Request model that names a session by nullable storage and session ids, both strings, on top of
 * `WebApiRequest`.
 */
using Welletec.Polynom.Web.Administrator.Api.Interfaces.Requests.Session;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Requests.Base;

namespace Welletec.Polynom.Web.Administrator.Api.Models.Requests.Session
{
    public class DeleteSessionRequest : WebApiRequest, IDeleteSessionRequest
    {
        public string? StorageId { get; set; }

        public string? SessionId { get; set; }
    }
}
