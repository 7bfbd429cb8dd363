using System.Text.Json.Serialization;
using Welletec.Polynom.Web.Api.Data.Interfaces.Enums;
using Welletec.Polynom.Web.Api.Data.Models.TreeView;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Models.TreeView;

[JsonPolymorphic(UnknownDerivedTypeHandling = JsonUnknownDerivedTypeHandling.FallBackToBaseType)]
[JsonDerivedType(typeof(Welletec.Polynom.Web.Api.Data.Models.TreeView.FavoritesTreeNode))]
public interface IFavoritesTreeNode : ITreeNode
{
    string Id { get; set; }
    Applicability Applicability { get; set; }
}
