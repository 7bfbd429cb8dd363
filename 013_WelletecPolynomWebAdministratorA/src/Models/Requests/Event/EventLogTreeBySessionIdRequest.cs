/*
 * Adds a nullable session id and a `Refresh` flag, false unless set, to `EventLogTreeRequest`.
 */
using Welletec.Polynom.Web.Administrator.Api.Interfaces.Requests.Event;
using Welletec.Polynom.Web.Api.Data.Requests.Tree;

namespace Welletec.Polynom.Web.Administrator.Api.Models.Requests.Event
{
    public class EventLogTreeBySessionIdRequest : EventLogTreeRequest, IEventLogTreeBySessionIdRequest
    {
        public string? SessionId { get; set; }

        public bool Refresh { get; set; }
    }
}
