using System.Text.Json.Serialization;
using Welletec.Polynom.Web.Api.Data.Models.EventLog;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Models.EventLog;

[JsonPolymorphic(UnknownDerivedTypeHandling = JsonUnknownDerivedTypeHandling.FallBackToBaseType)]
[JsonDerivedType(typeof(Welletec.Polynom.Web.Api.Data.Models.EventLog.TimedRecordsGroup))]
public interface ITimedRecordsGroup : IIdentifiableObject
{
    DateTime OpeningDateTime { get; set; }
    DateTime ClosingDateTime { get; set; }
    bool WriteAccess { get; set; }
}
