/*
 * Holds paging and filter settings for the security tree; FilterString starts empty and
 * FilterOptions starts at TreeFilterOptions.Default, while page number and size default to 0.
 */
using Welletec.Polynom.Web.Api.Data.Interfaces.Enums;
using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Tree;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Requests.Base;

namespace Welletec.Polynom.Web.Api.Data.Requests.Tree;
public class SecurityTreeRequest : WebApiRequest, ISecurityTreeRequest {
    public int PageNumber { get; set; }
    public int PageSize { get; set; }
    public string FilterString { get; set; } = "";
    public TreeFilterOptions FilterOptions { get; set; } = TreeFilterOptions.Default;
}
