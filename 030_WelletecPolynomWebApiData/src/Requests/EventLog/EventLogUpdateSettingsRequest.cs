using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.EventLog;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Requests.Base;

namespace Welletec.Polynom.Web.Api.Data.Requests.EventLog;

/// <inheritdoc />
public class EventLogUpdateSettingsRequest : WebApiRequest, IEventLogUpdateSettingsRequest
{
    /// <inheritdoc />
    public bool? IsLoggingEnabled { get; set; }

    /// <inheritdoc />
    public bool? IsLoggingEnabledGlobal { get; set; }

    /// <inheritdoc />
    public bool? IsAutoClearEnabled { get; set; }

    /// <inheritdoc />
    public int? AutoClearHistoryStorageTimeInDays { get; set; }
}
