/*
 * Access-controlled event-log settings whose four values are nullable, so each one can be left
 * unset.
 */
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.EventLog;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Models.Base;
namespace Welletec.Polynom.Web.Api.Data.Models.EventLog;

public class EventLogSettings : AccessControlObject, IEventLogSettings
{
    /// <summary>
    /// Hides the base DefaultObject; each read returns a new object with all four values null.
    /// </summary>
    public new static IEventLogSettings DefaultObject => new EventLogSettings();

    #region IEventLogSettings

    /// <summary>
    /// A null here is distinct from false, so "not given" and "disabled" can be told apart.
    /// </summary>
    public bool? IsLoggingEnabled { get; set; }
    public bool? IsLoggingEnabledGlobal { get; set; }
    public bool? IsAutoClearEnabled { get; set; }
    /// <summary>
    /// Null means no retention period is given, whereas 0 is an explicit value.
    /// </summary>
    public int? AutoClearHistoryStorageTimeInDays { get; set; }

    #endregion
}
