using Welletec.Polynom.Web.Api.Data.Interfaces.Models.TreeView;

namespace Welletec.Polynom.Web.Api.Data.Models.TreeView
{
    /// <inheritdoc cref="ILinkScopeElementTreeNode"/>
    public class LinkScopeElementTreeNode : TreeNode, ILinkScopeElementTreeNode
    {
    }
}
