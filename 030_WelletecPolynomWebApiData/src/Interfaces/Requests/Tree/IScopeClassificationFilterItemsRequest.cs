using System.Text.Json.Serialization;
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.TreeView;
using Welletec.Polynom.Web.Api.Data.Requests.Tree;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Tree;

[JsonPolymorphic(UnknownDerivedTypeHandling = JsonUnknownDerivedTypeHandling.FallBackToBaseType)]
[JsonDerivedType(typeof(Welletec.Polynom.Web.Api.Data.Requests.Tree.ScopeClassificationFilterItemsRequest))]
public interface IScopeClassificationFilterItemsRequest
{
    List<IScopeData> Scopes { get; set; }
}
