/*
 * Adds a nullable session id to the fields inherited from `EventLogNodeRequest`.
 */
using Welletec.Polynom.Web.Administrator.Api.Interfaces.Requests.Event;
using Welletec.Polynom.Web.Api.Data.Requests.Tree;

namespace Welletec.Polynom.Web.Administrator.Api.Models.Requests.Event
{
    public class EventLogNodeBySessionIdRequest : EventLogNodeRequest, IEventLogNodeBySessionIdRequest
    {
        public string? SessionId { get; set; }
    }
}
