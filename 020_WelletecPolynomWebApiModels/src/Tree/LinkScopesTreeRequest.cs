/*
 * Holds the element id, the filter settings, the link definition classification options and a
 * ShortPath flag for the link scopes tree.
 */
using Welletec.Polynom.Web.Api.Data.Tree;
using Welletec.Polynom.Web.Api.Models.Common;
using TreeFilterOptions = Welletec.Polynom.Web.Api.Data.Interfaces.Enums.TreeFilterOptions;

namespace Welletec.Polynom.Web.Api.Models.Tree
{
    public class LinkScopesTreeRequest : WebApiRequest
    {
        public int ElementId {  get; set; }

        public string FilterString { get; set; } = "";

        public TreeFilterOptions FilterOptions { get; set; } = TreeFilterOptions.Name;

        public LinkDefClassificationTreeOptions Options { get; set; } = LinkDefClassificationTreeOptions.GenericDefinitionWithScopes;

        /// <summary>
        /// Nullable but defaults to false, so it is null only when a caller assigns null.
        /// </summary>
        public bool? ShortPath { get; set; } = false;
    }
}
