using Welletec.Polynom.Web.Api.Data.Interfaces.Models.TreeView;
using System;

namespace Welletec.Polynom.Web.Api.Data.Models.TreeView
{
    /// <inheritdoc cref="IMeasureTreeNode"/>
    public class MeasureTreeNode : TreeNode, IMeasureTreeNode
    {
        /// <inheritdoc/>
        public bool IsSystemObject { get; set; }

        /// <inheritdoc/>
        public Nullable<bool> IsBasicMeasureUnit { get; set; }
    }
}
