/*
 * Extends `EventLogTreeRequest` with a nullable session id and an `All` flag, which is false
 * unless set.
 */
using Welletec.Polynom.Web.Administrator.Api.Interfaces.Requests.Event;
using Welletec.Polynom.Web.Api.Data.Requests.Tree;

namespace Welletec.Polynom.Web.Administrator.Api.Models.Requests.Event
{
    public class EventLogExportRequest : EventLogTreeRequest, IEventLogExportRequest
    {
        public string? SessionId { get; set; }

        public bool All { get; set; }
    }
}
