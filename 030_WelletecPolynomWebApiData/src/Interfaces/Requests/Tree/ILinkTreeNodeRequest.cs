using System.Text.Json.Serialization;
using Welletec.Polynom.Web.Api.Data.Requests.Base;
using Welletec.Polynom.Web.Api.Data.Requests.Tree;
using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Base;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Tree;

[JsonPolymorphic(UnknownDerivedTypeHandling = JsonUnknownDerivedTypeHandling.FallBackToBaseType)]
[JsonDerivedType(typeof(Welletec.Polynom.Web.Api.Data.Requests.Tree.LinkTreeNodeRequest))]
public interface ILinkTreeNodeRequest : IIdentifierRequest
{
    int ElementId { get; set; }
    int LinkDefinitionEndId { get; set; }
}
