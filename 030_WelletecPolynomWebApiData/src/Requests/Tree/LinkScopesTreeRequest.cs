/*
 * Carries the query for a link-scopes tree: an element id, paging, and a filter string with filter
 * and tree options.
 */
using Welletec.Polynom.Web.Api.Data.Interfaces.Enums;
using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Tree;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Requests.Base;

namespace Welletec.Polynom.Web.Api.Data.Requests.Tree;

public class LinkScopesTreeRequest : WebApiRequest, ILinkScopesTreeRequest {
    public int ElementId { get; set; }
    public int PageNumber { get; set; }
    public int PageSize { get; set; }
    /// <summary>
    /// The defaults are an empty filter string, TreeFilterOptions.Default and
    /// LinkDefClassificationTreeOptions.ShowLinkDefinitionEnds, so an unset request still holds
    /// defined values.
    /// </summary>
    public string FilterString { get; set; } = "";
    public TreeFilterOptions FilterOptions { get; set; } = TreeFilterOptions.Default;
    public LinkDefClassificationTreeOptions Options { get; set; } = LinkDefClassificationTreeOptions.ShowLinkDefinitionEnds;
}
