/*
 * Holds the filter, options and paging settings for the concept property source tree.
 */
using Welletec.Polynom.Web.Api.Data.Tree;
using Welletec.Polynom.Web.Api.Models.Common;
using TreeFilterOptions = Welletec.Polynom.Web.Api.Data.Interfaces.Enums.TreeFilterOptions;

namespace Welletec.Polynom.Web.Api.Models.Tree
{
    public class ConceptPropertySourceTreeRequest : WebApiRequest
    {
        public string FilterString { get; set; } = "";

        public TreeFilterOptions FilterOptions { get; set; } = TreeFilterOptions.Name;

        /// <summary>
        /// Unlike the filter fields it has no initializer, so it starts at the enum's zero value.
        /// </summary>
        public ConceptPropertySourcesTreeOptions Options { get; set; }

        public int PageNumber { get; set; }

        public int PageSize { get; set; }
    }
}
