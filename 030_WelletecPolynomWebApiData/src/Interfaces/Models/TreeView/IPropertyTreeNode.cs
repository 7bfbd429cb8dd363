using System.Text.Json.Serialization;
using Welletec.Polynom.Web.Api.Data.Models.TreeView;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Models.TreeView;

[JsonPolymorphic(UnknownDerivedTypeHandling = JsonUnknownDerivedTypeHandling.FallBackToBaseType)]
[JsonDerivedType(typeof(Welletec.Polynom.Web.Api.Data.Models.TreeView.PropertyTreeNode))]
public interface IPropertyTreeNode : ITreeNode
{
}
