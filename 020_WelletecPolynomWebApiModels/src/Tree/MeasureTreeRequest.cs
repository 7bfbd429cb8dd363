/*
 * Holds the page number and size plus the filter text and mode for the measure tree. The filter
 * text defaults to empty, the mode defaults to Name, and it carries no tree options.
 */
using Welletec.Polynom.Web.Api.Data.Tree;
using Welletec.Polynom.Web.Api.Models.Common;
using TreeFilterOptions = Welletec.Polynom.Web.Api.Data.Interfaces.Enums.TreeFilterOptions;

namespace Welletec.Polynom.Web.Api.Models.Tree
{
    public class MeasureTreeRequest : WebApiRequest
    {
        public int PageNumber { get; set; }

        public int PageSize { get; set; }

        public string FilterString { get; set; } = "";

        public TreeFilterOptions FilterOptions { get; set; } = TreeFilterOptions.Name;
    }
}
