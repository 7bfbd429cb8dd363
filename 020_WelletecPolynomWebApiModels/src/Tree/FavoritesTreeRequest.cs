/*
 * Holds the options and filter settings for the favorites tree. Options default to ShowCounter
 * alone, the filter string is nullable with no default, and the filter mode defaults to Name.
 */
using Welletec.Polynom.Web.Api.Data.Tree;
using Welletec.Polynom.Web.Api.Models.Common;
using TreeFilterOptions = Welletec.Polynom.Web.Api.Data.Interfaces.Enums.TreeFilterOptions;

namespace Welletec.Polynom.Web.Api.Models.Tree
{
    public class FavoritesTreeRequest : WebApiRequest
    {
        public FavoritesTreeOptions Options { get; set; } = FavoritesTreeOptions.ShowCounter;

        public string? FilterString { get; set; }

        public TreeFilterOptions FilterOptions { get; set; } = TreeFilterOptions.Name;
    }
}
