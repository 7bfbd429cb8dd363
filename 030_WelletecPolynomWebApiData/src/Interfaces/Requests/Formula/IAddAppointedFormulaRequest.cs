using System.Text.Json.Serialization;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Requests.Base;
using Welletec.Polynom.Web.Api.Data.Requests.Formula;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Requests.Base;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Formula;

[JsonPolymorphic(UnknownDerivedTypeHandling = JsonUnknownDerivedTypeHandling.FallBackToBaseType)]
[JsonDerivedType(typeof(Welletec.Polynom.Web.Api.Data.Requests.Formula.AddAppointedFormulaRequest))]
public interface IAddAppointedFormulaRequest : IWebApiRequest
{
    IIdentifiableObject? FormulaAppointer { get; set; }
    IIdentifiableObject? FormulaTargetQualifier { get; set; }
    IIdentifiableObject? Formula { get; set; }
}
