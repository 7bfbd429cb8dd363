using System.Text.Json.Serialization;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Requests.Base;
using Welletec.Polynom.Web.Api.Data.Requests.EventLog;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Requests.Base;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Requests.EventLog;

[JsonPolymorphic(UnknownDerivedTypeHandling = JsonUnknownDerivedTypeHandling.FallBackToBaseType)]
[JsonDerivedType(typeof(Welletec.Polynom.Web.Api.Data.Requests.EventLog.EventLogUpdateSettingsRequest))]
public interface IEventLogUpdateSettingsRequest : IWebApiRequest
{
    bool? IsLoggingEnabled { get; set; }
    bool? IsLoggingEnabledGlobal { get; set; }
    bool? IsAutoClearEnabled { get; set; }
    int? AutoClearHistoryStorageTimeInDays { get; set; }
}
