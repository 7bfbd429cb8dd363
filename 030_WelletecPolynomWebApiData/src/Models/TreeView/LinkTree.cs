using Welletec.Polynom.Web.Api.Data.Interfaces.Models.TreeView;
using System.Collections.Generic;

namespace Welletec.Polynom.Web.Api.Data.Models.TreeView
{
    /// <inheritdoc cref="ILinkTree"/>
    public class LinkTree : ILinkTree
    {
        /// <inheritdoc/>
        public int TotalElementsCount { get; set; }

        /// <inheritdoc/>
        public List<ILinkTreeNode> Children { get; } = new List<ILinkTreeNode>();
    }
}
