using Welletec.Polynom.Web.Api.Data.Interfaces.Models.TreeView;

namespace Welletec.Polynom.Web.Api.Data.Models.TreeView
{
    /// <inheritdoc cref="IPropertyTreeNode"/>
    public class PropertyTreeNode : TreeNode, IPropertyTreeNode
    {
    }
}
