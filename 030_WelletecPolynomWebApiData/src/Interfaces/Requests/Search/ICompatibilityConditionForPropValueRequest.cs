using System.Text.Json.Serialization;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Requests.Base;
using Welletec.Polynom.Web.Api.Data.Requests.Search;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Requests.Base;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Search;

[JsonPolymorphic(UnknownDerivedTypeHandling = JsonUnknownDerivedTypeHandling.FallBackToBaseType)]
[JsonDerivedType(typeof(Welletec.Polynom.Web.Api.Data.Requests.Search.CompatibilityConditionForPropValueRequest))]
public interface ICompatibilityConditionForPropValueRequest : IWebApiRequest
{
    bool Enabled { get; set; }
    IIdentifiableObject LinkDefinitionEnd { get; set; }
    List<IComparingConditionForPropValueRequest> ComparingConditions { get; set; }
}
