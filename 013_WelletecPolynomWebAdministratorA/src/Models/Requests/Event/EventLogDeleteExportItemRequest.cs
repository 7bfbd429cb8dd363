/*
 * Request model that names an export item by a nullable name within a nullable session id, on top
 * of `WebApiRequest`.
 */
using Welletec.Polynom.Web.Administrator.Api.Interfaces.Requests.Event;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Requests.Base;

namespace Welletec.Polynom.Web.Administrator.Api.Models.Requests.Event
{
    public class EventLogDeleteExportItemRequest : WebApiRequest, IEventLogDeleteExportItemRequest
    {
        public string? SessionId { get; set; }
        public string? Name { get; set; }
    }
}
