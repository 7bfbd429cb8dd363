using System.Text.Json.Serialization;
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.TreeView;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Requests.Base;
using Welletec.Polynom.Web.Api.Data.Requests.Tree;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Tree;

[JsonPolymorphic(UnknownDerivedTypeHandling = JsonUnknownDerivedTypeHandling.FallBackToBaseType)]
[JsonDerivedType(typeof(Welletec.Polynom.Web.Api.Data.Requests.Tree.ScopeClassificationTreeRequest))]
public interface IScopeClassificationTreeRequest
{
    List<IScopeData> Scopes { get; set; }
    bool UseLinkInstance { get; set; }
}
