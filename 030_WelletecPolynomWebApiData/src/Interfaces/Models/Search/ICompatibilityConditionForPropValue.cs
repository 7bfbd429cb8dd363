using System.Text.Json.Serialization;
using System.Collections.Generic;
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Properties;
using Welletec.Polynom.Web.Api.Data.Models.Search;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Models.Search;

[JsonPolymorphic(UnknownDerivedTypeHandling = JsonUnknownDerivedTypeHandling.FallBackToBaseType)]
[JsonDerivedType(typeof(Welletec.Polynom.Web.Api.Data.Models.Search.CompatibilityConditionForPropValue))]
public interface ICompatibilityConditionForPropValue : ICompatibilityCondition
{
    List<IComparingConditionForPropValue> ComparingConditions { get; set; }
}
