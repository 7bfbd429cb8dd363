/*
 * Manages which console events are written to the database log and reads logged entries back.
 * LogEvents keeps one settings row per CONSOLE_EVENT value, merges the trace flags stored in the
 * database into them, and saves them back. Log writes an entry only when that event's tracing is
 * on and the engine is enabled. LogData reloads log rows into simple models.
 */
using Welletec.GARVANEX.Console.ConsoleCommon;
using Welletec.GARVANEX.Common;
using Welletec.GARVANEX.Grpc;
using Npgsql;
using System;

namespace Welletec.GARVANEX.Console.Data
{
    public class LogEventModel
    {
        public int Id { get; set; }
        public string Name { get; set; } = "";
        public string Desc { get; set; } = "";
        public bool Trace { get; set; }
        public bool IsSelected { get; set; } = false;
    }

    public class LogDataModel
    {
        public int Id { get; set; }
        public int? LogEvent { get; set; }
        public string? LogText { get; set; }
        public string? EventData { get; set; }
        public string? EventName { get; set; }
        public string? Username { get; set; }
        public DateTime? LogDate { get; set; }
    }

    public class LogEvents
    {
        public List<LogEventModel> logEvents = new List<LogEventModel>();
        public void GetEventsSettings(ConsolePGSQLEngine pgEngine, NpgsqlConnection? conn=null)
        {
            if (pgEngine.Enabled)
            {
                List<LogEventModel> dbevents = new List<LogEventModel>();
                var events = pgEngine.GetLogEventsSettings(conn);
                if (events != null && events.Count() > 0)
                {
                    foreach (var ev in events)
                    {
                        var logEvent = new LogEventModel
                        {
                            Id = CommonFunc.DBInt(ev[0]),
                            Name = CommonFunc.DBString(ev[1]),
                            Desc = CommonFunc.DBString(ev[2]),
                            Trace = CommonFunc.DBBool(ev[3]),
                        };
                        dbevents.Add(logEvent);
                    }
                }
                // The list is filled from the enum only while it is empty, so rows from the
                // database never add entries. They only set trace flags on enum-defined events.
                if (logEvents.Count == 0)
                {
                    foreach (CONSOLE_EVENT val in Enum.GetValues(typeof(CONSOLE_EVENT)))
                    {
                        var logEvent = new LogEventModel
                        {
                            Id = (int)val,
                            Name = val.ToString(),
                            Desc = val.ToName(),
                            Trace = true,
                        };
                        logEvents.Add(logEvent);
                    }
                }
                // Events with id 10 or lower are always traced. Higher ids are traced only when
                // the database holds a row with the same id and its trace flag on. For example, if
                // id 12 has no database row it is switched off, even though the seed set it to
                // true.
                logEvents.ForEach(ev => ev.Trace = ((ev.Id <= 10) || (ev.Id > 10 && dbevents.Any(dev => (dev.Id == ev.Id) && dev.Trace))));

            }
        }
        /// <summary>
        /// Every in-memory setting is written. Unless addOnly is set, the settings are then read
        /// back so the trace flags reflect what the database now holds.
        /// </summary>
        public void SaveEventsSettings(ConsolePGSQLEngine pgEngine, NpgsqlConnection conn, bool addOnly)
        {
            logEvents.ForEach(ev => pgEngine.SaveLogEventSettings(conn, ev.Id, ev.Name, ev.Desc, ev.Trace, addOnly));
            if(!addOnly)
            GetEventsSettings(pgEngine, conn);
        }
        /// <summary>
        /// An empty list means no event is logged.
        /// </summary>
        public bool IsLogging(CONSOLE_EVENT consoleEvent)
        {
            if (logEvents != null && logEvents.Count() > 0)
            {
                return logEvents.Any(ev => ev.Id == (int)consoleEvent && ev.Trace == true);
            }
            return false;
        }
        /// <summary>
        /// Errors thrown while writing the log entry are swallowed, so logging never interrupts the
        /// caller.
        /// </summary>
        public void Log(ConsolePGSQLEngine pgEngine, CONSOLE_EVENT consoleEvent, string logText, string eventData, string username)
        {
            if (IsLogging(consoleEvent))
            {
                if (pgEngine != null && pgEngine.Enabled)
                {
                    try
                    {
                        pgEngine.Log(consoleEvent, logText, eventData, username);
                    }
                    catch { }
                }
            }
        }
    }
    public class LogData
    {
        public List<LogDataModel> data = new List<LogDataModel>();

        public void Get(ConsolePGSQLEngine pgEngine, string eventIds = "")
        {
            data.Clear();
            var logData = pgEngine.GetLogData(eventIds);
            if (logData != null && logData.Count() > 0)
            {
                foreach (var el in logData)
                {
                    var eventData = new LogDataModel
                    {
                        Id = CommonFunc.DBInt(el[0]),
                        LogEvent = DBNull.Value.Equals(el[1]) ? null : CommonFunc.DBInt(el[1]),
                        EventName = CommonFunc.DBString(el[2]),
                        LogDate = CommonFunc.DBDate(el[3], null),
                        LogText = CommonFunc.DBString(el[4]),
                        EventData = CommonFunc.DBString(el[5]),
                        Username = CommonFunc.DBString(el[6]),
                    };
                    data.Add(eventData);
                }
            }
        }
    }
}
