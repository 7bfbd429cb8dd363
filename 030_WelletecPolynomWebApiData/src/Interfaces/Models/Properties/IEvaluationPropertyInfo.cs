/*
 * Bundles a formula, an appointed formula and a UsePropertyValue switch. EvaluationPropertyInfo is
 * the registered subtype, and both formula members are interface-typed references.
 */
using System.Text.Json.Serialization;
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Formulas;
using Welletec.Polynom.Web.Api.Data.Models.Properties;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Models.Properties;

[JsonPolymorphic(UnknownDerivedTypeHandling = JsonUnknownDerivedTypeHandling.FallBackToBaseType)]
[JsonDerivedType(typeof(EvaluationPropertyInfo))]
public interface IEvaluationPropertyInfo
{
    public IFormula Formula { get; set; }
    public IAppointedFormula AppointedFormula { get; set; }
    public bool UsePropertyValue { get; set; }
}
