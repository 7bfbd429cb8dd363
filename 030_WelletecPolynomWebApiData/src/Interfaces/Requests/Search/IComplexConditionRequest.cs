using System.Text.Json.Serialization;
using Welletec.Polynom.Web.Api.Data.Interfaces.Enums;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Requests.Base;
using Welletec.Polynom.Web.Api.Data.Requests.Search;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Requests.Base;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Search;

[JsonPolymorphic(UnknownDerivedTypeHandling = JsonUnknownDerivedTypeHandling.FallBackToBaseType)]
[JsonDerivedType(typeof(Welletec.Polynom.Web.Api.Data.Requests.Search.ComplexConditionRequest))]
public interface IComplexConditionRequest : IWebApiRequest
{
    bool Enabled { get; set; }
    IntersectionType IntersectionType { get; set; }
    List<ISimpleConditionRequest> SimpleConditions { get; set; }
    List<IComplexConditionRequest> ComplexConditions { get; set; }
    List<ICompatibilityConditionForElementRequest> ElementConditions { get; set; }
    List<ICompatibilityConditionForPropValueRequest> PropValueConditions { get; set; }
}
