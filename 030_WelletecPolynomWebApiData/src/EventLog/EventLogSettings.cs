/*
 * Holds logging switches and an auto-clear retention in days, all nullable so unset stays distinct
 * from false or zero.
 */
namespace Welletec.Polynom.Web.Api.Data.EventLog;

public class EventLogSettings
{
    public bool? IsLoggingEnabled { get; set; }

    public bool? IsLoggingEnabledGlobal { get; set; }

    public bool? IsAutoClearEnabled { get; set; }

    public int? AutoClearHistoryStorageTimeInDays { get; set; }
}
