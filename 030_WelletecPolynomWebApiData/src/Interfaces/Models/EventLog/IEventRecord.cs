using System.Text.Json.Serialization;
using Welletec.Polynom.Web.Api.Data.Models.EventLog;
using Welletec.Polynom.Web.Api.Data.Interfaces.Enums;
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Security;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Models.EventLog;

[JsonPolymorphic(UnknownDerivedTypeHandling = JsonUnknownDerivedTypeHandling.FallBackToBaseType)]
[JsonDerivedType(typeof(Welletec.Polynom.Web.Api.Data.Models.EventLog.EventRecord))]
public interface IEventRecord : INamedObject
{
    int IconCode { get; set; }
    int? IconColor { get; set; }
    string? Message { get; set; }
    EventRecordTypes Type { get; set; }
    DateTime DateTime { get; set; }
    ILoggedObject? LoggedObject { get; set; }
    ILoggedObject? Reference { get; set; }
    IUser? User { get; set; }
    TransactionRecordsGroupResult Result { get; set; }
    bool WriteAccess { get; set; }
}
