using System.Text.Json.Serialization;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Requests.Base;
using Welletec.Polynom.Web.Api.Data.Requests.Search;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Requests.Base;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Search;

[JsonPolymorphic(UnknownDerivedTypeHandling = JsonUnknownDerivedTypeHandling.FallBackToBaseType)]
[JsonDerivedType(typeof(Welletec.Polynom.Web.Api.Data.Requests.Search.CompatibilityConditionForElementRequest))]
public interface ICompatibilityConditionForElementRequest : IWebApiRequest
{
    bool Enabled { get; set; }
    IIdentifiableObject Element { get; set; }
    IIdentifiableObject LinkDefinitionEnd { get; set; }
    List<IIdentifiableObject> EnabledComparingConditionDefinitions { get; set; }
}
