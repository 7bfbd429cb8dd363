/*
 * Describes a property definition classification tree query. Options has no initializer and takes
 * the enum's zero value, while FilterString starts empty and FilterOptions starts at
 * TreeFilterOptions.Default.
 */
using Welletec.Polynom.Web.Api.Data.Interfaces.Enums;
using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Tree;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Requests.Base;

namespace Welletec.Polynom.Web.Api.Data.Requests.Tree;
public class PropDefClassificationTreeRequest : WebApiRequest, IPropDefClassificationTreeRequest {
    public PropDefClassificationTreeOptions Options { get; set; }
    public int PageNumber { get; set; }
    public int PageSize { get; set; }
    public string FilterString { get; set; } = "";
    public TreeFilterOptions FilterOptions { get; set; } = TreeFilterOptions.Default;
}
