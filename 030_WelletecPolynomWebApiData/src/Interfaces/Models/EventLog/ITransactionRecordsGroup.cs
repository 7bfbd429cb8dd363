using System.Text.Json.Serialization;
using Welletec.Polynom.Web.Api.Data.Models.EventLog;
using Welletec.Polynom.Web.Api.Data.Interfaces.Enums;
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Security;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Models.EventLog;

[JsonPolymorphic(UnknownDerivedTypeHandling = JsonUnknownDerivedTypeHandling.FallBackToBaseType)]
[JsonDerivedType(typeof(Welletec.Polynom.Web.Api.Data.Models.EventLog.TransactionRecordsGroup))]
public interface ITransactionRecordsGroup : ITimedRecordsGroup
{
    int IconCode { get; set; }
    int? IconColor { get; set; }
    TransactionRecordsGroupResult TransactionResult { get; set; }
    TransactionRecordsGroupResult Result { get; set; }
    string? Name { get; set; }
    IUser? User { get; set; }
}
