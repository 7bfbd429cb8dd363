/*
 * Holds the filter string, filter mode and options for the link definition classification tree,
 * with options defaulting to GenericDefinitionWithScopes. It derives from no base class.
 */
using Welletec.Polynom.Web.Api.Data.Tree;
using TreeFilterOptions = Welletec.Polynom.Web.Api.Data.Interfaces.Enums.TreeFilterOptions;

namespace Welletec.Polynom.Web.Api.Models.Tree
{
    public class LinkDefClassificationTreeRequest
    {
        public string FilterString { get; set; } = "";

        public TreeFilterOptions FilterOptions { get; set; } = TreeFilterOptions.Name;

        public LinkDefClassificationTreeOptions Options { get; set; } = LinkDefClassificationTreeOptions.GenericDefinitionWithScopes;
    }
}
