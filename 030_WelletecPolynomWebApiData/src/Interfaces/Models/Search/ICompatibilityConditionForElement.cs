using System.Text.Json.Serialization;
using System.Collections.Generic;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;
using Welletec.Polynom.Web.Api.Data.Models.Search;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Models.Search;

[JsonPolymorphic(UnknownDerivedTypeHandling = JsonUnknownDerivedTypeHandling.FallBackToBaseType)]
[JsonDerivedType(typeof(Welletec.Polynom.Web.Api.Data.Models.Search.CompatibilityConditionForElement))]
public interface ICompatibilityConditionForElement : ICompatibilityCondition
{
    INamedObject Element { get; set; }
    List<IIdentifiableObject> EnabledComparingConditionDefinitions { get; set; }
}
