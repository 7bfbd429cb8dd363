using System.Text.Json.Serialization;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;
using Welletec.Polynom.Web.Api.Data.Requests.Tree;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Tree;

[JsonPolymorphic(UnknownDerivedTypeHandling = JsonUnknownDerivedTypeHandling.FallBackToBaseType)]
[JsonDerivedType(typeof(Welletec.Polynom.Web.Api.Data.Requests.Tree.PropDefClassificationTreeNodeChildrenRequest))]
public interface IPropDefClassificationTreeNodeChildrenRequest : IPropDefClassificationTreeRequest
{
    IIdentifiableObject NodeObject { get; set; }
}
