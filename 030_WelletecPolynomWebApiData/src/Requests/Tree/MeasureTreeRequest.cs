/*
 * Holds paging and filtering for the measure tree; FilterString starts empty and FilterOptions
 * starts at TreeFilterOptions.Default, so both are set even when the caller omits them.
 */
using Welletec.Polynom.Web.Api.Data.Interfaces.Enums;
using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Tree;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Requests.Base;

namespace Welletec.Polynom.Web.Api.Data.Requests.Tree;
public class MeasureTreeRequest : WebApiRequest, IMeasureTreeRequest {

    public int PageNumber { get; set; }

    public int PageSize { get; set; }

    public string FilterString { get; set; } = "";

    public TreeFilterOptions FilterOptions { get; set; } = TreeFilterOptions.Default;
}
