/*
 * Copies the settings fields of an event-log update request onto an `IEventLogSettings`.
 * `ToEventLogSettings` builds a fresh `EventLogSettings` that way. The request's session id is not
 * part of the copied fields.
 */
using Welletec.Polynom.Web.Administrator.Api.Interfaces.Requests.Event;
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.EventLog;
using Welletec.Polynom.Web.Api.Data.Models.EventLog;

namespace Welletec.Polynom.Web.Administrator.Api.Mapping.Requests.Event
{
    public static class EventLogSettingsMapper
    {
        public static void Map(this IEventLogSettings dest, IEventLogUpdateSettingsBySessionIdRequest source)
        {
            // A null request leaves the destination unchanged even though the parameter is
            // declared non-nullable.
            if (source == null)
            {
                return;
            }

            dest.IsLoggingEnabled = source.IsLoggingEnabled;
            dest.IsAutoClearEnabled = source.IsAutoClearEnabled;
            dest.IsLoggingEnabledGlobal = source.IsLoggingEnabledGlobal;
            dest.AutoClearHistoryStorageTimeInDays = source.AutoClearHistoryStorageTimeInDays;
            dest.ObjectId = source.ObjectId;
            dest.TypeId = source.TypeId;
        }

        /// <summary>
        /// Returns a new `EventLogSettings` holding only the six copied settings.
        /// </summary>
        public static IEventLogSettings ToEventLogSettings(this IEventLogUpdateSettingsBySessionIdRequest source)
        {
            var target = new EventLogSettings();
            target.Map(source);
            return target;
        }
    }
}
