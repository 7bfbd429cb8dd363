using Welletec.Polynom.Web.Api.Data.Interfaces.Models.TreeView;
using Welletec.Polynom.Web.Api.Data.Interfaces.Enums;

namespace Welletec.Polynom.Web.Api.Data.Models.TreeView
{
    /// <inheritdoc cref="IFavoritesTreeNode"/>
    public class FavoritesTreeNode : TreeNode, IFavoritesTreeNode 
    {
        /// <inheritdoc/>
        public string Id { get; set; }

        /// <inheritdoc/>
        public Applicability Applicability { get; set; } = Applicability.Applicable;
    }
}
