using System.Text.Json.Serialization;
using Welletec.Polynom.Web.Api.Data.Interfaces.Enums;
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.PropertyOwners;
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Search;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Requests.Base;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Tree;

[JsonPolymorphic(UnknownDerivedTypeHandling = JsonUnknownDerivedTypeHandling.FallBackToBaseType)]
[JsonDerivedType(typeof(Data.Requests.Tree.FavoritesTreeNodeChildrenRequest))]
public interface IFavoritesTreeNodeChildrenRequest : IFavoritesTreeRequest
{
    IIdentifiableObject NodeObject { get; set; }
    int PageNumber { get; set; }
    int PageSize { get; set; }
}
