/*
 * Selects an element by id and carries the filter, paging and tree options for its links tree.
 */
using Welletec.Polynom.Web.Api.Data.Tree;
using Welletec.Polynom.Web.Api.Models.Common;
using TreeFilterOptions = Welletec.Polynom.Web.Api.Data.Interfaces.Enums.TreeFilterOptions;

namespace Welletec.Polynom.Web.Api.Models.Tree
{
    public class ElementLinksRequest : WebApiRequest
    {
        public int ElementId { get; set; }
        public TreeFilterOptions FilterOptions { get; set; } = TreeFilterOptions.Name;
        /// <summary>
        /// Nullable with no default, unlike FilterOptions, which defaults to Name. Options below
        /// also has no initializer and starts at its enum's zero value.
        /// </summary>
        public string? FilterString { get; set; }
        public int PageNumber { get; set; }
        public int PageSize { get; set; }
        public ElementLinksTreeOptions Options { get; set; }
    }
}
