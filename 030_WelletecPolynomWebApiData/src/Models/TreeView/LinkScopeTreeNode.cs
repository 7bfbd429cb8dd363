using Welletec.Polynom.Web.Api.Data.Interfaces.Enums;
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.TreeView;

namespace Welletec.Polynom.Web.Api.Data.Models.TreeView
{
    /// <inheritdoc cref="ILinkScopeTreeNode"/>
    public class LinkScopeTreeNode : TreeNode, ILinkScopeTreeNode 
    {
        /// <inheritdoc/>
        public bool IsSystemObject { get; set; }

        /// <inheritdoc/>
        public string RefersAs { get; set; }

        /// <inheritdoc/>
        public string ThisEndName { get; set; }

        /// <inheritdoc/>
        public string OtherEndName { get; set; }

        /// <inheritdoc/>
        public LinkDefinitionDirection Direction { get; set; }
    }
}
