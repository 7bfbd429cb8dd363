using System.Text.Json.Serialization;
using System.Collections.Generic;
using Welletec.Polynom.Web.Api.Data.Interfaces.Enums;
using Welletec.Polynom.Web.Api.Data.Models.Search;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Models.Search;

[JsonPolymorphic(UnknownDerivedTypeHandling = JsonUnknownDerivedTypeHandling.FallBackToBaseType)]
[JsonDerivedType(typeof(Welletec.Polynom.Web.Api.Data.Models.Search.ComplexCondition))]
public interface IComplexCondition : ICondition
{
    IntersectionType IntersectionType { get; set; }
    List<ISimpleCondition> SimpleConditions { get; set; }
    List<IComplexCondition> ComplexConditions { get; set; }
    List<ICompatibilityConditionForElement> ElementConditions { get; set; }
    List<ICompatibilityConditionForPropValue> PropValueConditions { get; set; }
}
