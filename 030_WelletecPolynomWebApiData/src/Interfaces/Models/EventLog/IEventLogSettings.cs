using System.Text.Json.Serialization;
using Welletec.Polynom.Web.Api.Data.Models.EventLog;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Models.EventLog;

[JsonPolymorphic(UnknownDerivedTypeHandling = JsonUnknownDerivedTypeHandling.FallBackToBaseType)]
[JsonDerivedType(typeof(Welletec.Polynom.Web.Api.Data.Models.EventLog.EventLogSettings))]
public interface IEventLogSettings : IAccessControlObject
{
    bool? IsLoggingEnabled { get; set; }
    bool? IsLoggingEnabledGlobal { get; set; }
    bool? IsAutoClearEnabled { get; set; }
    int? AutoClearHistoryStorageTimeInDays { get; set; }
}
