/*
 * Request model with a session id and a name, both defaulting to empty strings, so they are not
 * null unless set so.
 */
using Welletec.Polynom.Web.Administrator.Api.Interfaces.Requests.Event;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Requests.Base;

namespace Welletec.Polynom.Web.Administrator.Api.Models.Requests.Event
{
    public class EventLogExportFileRequest : WebApiRequest, IEventLogExportFileRequest
    {
        public string SessionId { get; set; } = string.Empty;

        public string Name { get; set; } = string.Empty;
    }
}
