/*
 * Holds the paging, tree options and filter settings for the concept classification tree. Options
 * default to ShowConcepts, the filter string defaults to empty and the filter mode defaults to
 * Name.
 */
using Welletec.Polynom.Web.Api.Data.Tree;
using Welletec.Polynom.Web.Api.Models.Common;
using TreeFilterOptions = Welletec.Polynom.Web.Api.Data.Interfaces.Enums.TreeFilterOptions;

namespace Welletec.Polynom.Web.Api.Models.Tree
{
    public class ConceptClassificationTreeRequest : WebApiRequest
    {
        public int PageNumber { get; set; }

        public int PageSize { get; set; }

        public ConceptClassificationTreeOptions Options { get; set; } = ConceptClassificationTreeOptions.ShowConcepts;

        public string FilterString { get; set; } = "";

        public TreeFilterOptions FilterOptions { get; set; } = TreeFilterOptions.Name;
    }
}
