using System.Text.Json.Serialization;
using Welletec.Polynom.Web.Api.Data.Interfaces.Enums;
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.PropertyOwners;
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Search;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Requests.Base;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Tree;

[JsonPolymorphic(UnknownDerivedTypeHandling = JsonUnknownDerivedTypeHandling.FallBackToBaseType)]
[JsonDerivedType(typeof(Data.Requests.Tree.ElementLinksRequest))]
public interface IElementLinksRequest : IWebApiRequest
{
    int ElementId { get; set; }
    string FilterString { get; set; }
    int PageNumber { get; set; }
    int PageSize { get; set; }
    ElementLinksTreeOptions Options { get; set; }
    TreeFilterOptions FilterOptions { get; set; }
}
