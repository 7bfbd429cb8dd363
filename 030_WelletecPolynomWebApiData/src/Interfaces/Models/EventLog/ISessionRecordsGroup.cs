using System.Text.Json.Serialization;
using Welletec.Polynom.Web.Api.Data.Models.EventLog;
using Welletec.Polynom.Web.Api.Data.Interfaces.Enums;
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Security;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Models.EventLog;

[JsonPolymorphic(UnknownDerivedTypeHandling = JsonUnknownDerivedTypeHandling.FallBackToBaseType)]
[JsonDerivedType(typeof(Welletec.Polynom.Web.Api.Data.Models.EventLog.SessionRecordsGroup))]
public interface ISessionRecordsGroup : ITimedRecordsGroup
{
    int IconCode { get; set; }
    int? IconColor { get; set; }
    string MachineName { get; set; }
    string ModuleName { get; set; }
    SessionRecordsGroupResult SessionResult { get; set; }
    IUser? User { get; set; }
}
