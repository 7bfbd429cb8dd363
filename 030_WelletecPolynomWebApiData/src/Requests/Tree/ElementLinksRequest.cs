using System.Text.Json.Serialization;
using Welletec.Polynom.Web.Api.Data.Interfaces.Enums;
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.PropertyOwners;
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Search;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Requests.Base;
using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Tree;

namespace Welletec.Polynom.Web.Api.Data.Requests.Tree;

public class ElementLinksRequest : WebApiRequest, IElementLinksRequest
{
    public int ElementId { get; set; }
    public string FilterString { get; set; } = "";
    public int PageNumber { get; set; }
    public int PageSize { get; set; }
    public ElementLinksTreeOptions Options { get; set; } = ElementLinksTreeOptions.Default;
    public TreeFilterOptions FilterOptions { get; set; } = TreeFilterOptions.Default;
}
