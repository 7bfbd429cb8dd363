/*
 * Derives from `EventLogSettings` itself and adds a session id; `EventLogSettingsMapper` copies
 * the settings fields back out of it.
 */
using Welletec.Polynom.Web.Administrator.Api.Interfaces.Requests.Event;
using Welletec.Polynom.Web.Api.Data.Models.EventLog;

namespace Welletec.Polynom.Web.Administrator.Api.Models.Requests.Event
{
    public class EventLogUpdateSettingsBySessionIdRequest : EventLogSettings, IEventLogUpdateSettingsBySessionIdRequest
    {
        public string? SessionId { get; set; }
    }
}
