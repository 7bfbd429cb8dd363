/*
 * Carries only a nullable session id and does not derive from `WebApiRequest`.
 */
using Welletec.Polynom.Web.Administrator.Api.Interfaces.Requests.Event;

namespace Welletec.Polynom.Web.Administrator.Api.Models.Requests.Event
{
    public class EventLogCancelRequest : IEventLogCancelRequest
    {
        public string? SessionId { get; set; }
    }
}
