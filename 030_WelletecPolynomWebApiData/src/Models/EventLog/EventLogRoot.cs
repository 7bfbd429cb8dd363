/*
 * Access-controlled holder of the event-log configuration, with four non-nullable values.
 */
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.EventLog;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Models.Base;
namespace Welletec.Polynom.Web.Api.Data.Models.EventLog;

public class EventLogRoot : AccessControlObject, IEventLogRoot
{
    /// <summary>
    /// Typed as the concrete class rather than the interface, so callers get EventLogRoot members
    /// directly; each read yields a fresh object.
    /// </summary>
    public new static EventLogRoot DefaultObject => new EventLogRoot();

    #region IEventLogRoot

    /// <summary>
    /// Non-nullable, so a new instance reads false rather than "unset", unlike the nullable fields
    /// in EventLogSettings.
    /// </summary>
    public bool IsLoggingEnabled { get; set; }
    public bool IsLoggingEnabledGlobal { get; set; }
    public bool IsAutoClearEnabled { get; set; }
    /// <summary>
    /// Defaults to 0 on a new instance.
    /// </summary>
    public int AutoClearHistoryStorageTimeInDays { get; set; }

    #endregion
}
