using Welletec.Polynom.Web.Api.Data.Interfaces.Models.TreeView;
using Welletec.Polynom.Web.Api.Data.Interfaces.Enums;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Models.Base;

namespace Welletec.Polynom.Web.Api.Data.Models.TreeView
{
    /// <inheritdoc cref="ITreeNode"/>
    public class TreeNode : NamedObject, ITreeNode
    {
        /// <inheritdoc cref="ITreeNode.IsSystemObject"/>
        public bool IsSystemObject { get; set; }

        /// <inheritdoc cref="ITreeNode.IconCode"/>
        public int IconCode { get; set; }

        /// <inheritdoc cref="ITreeNode.IconColor"/>
        public int? IconColor { get; set; }

        /// <inheritdoc cref="ITreeNode.Leaf"/>
        public bool Leaf { get; set; } = true;

        /// <inheritdoc cref="ITreeNode.Count"/>
        public int Count { get; set; }

        /// <inheritdoc cref="ITreeNode.Location"/>
        public string Location { get; set; }

        /// <inheritdoc cref="ITreeNode.Parent"/>
        public IAccessControlObject Parent { get; set; }

        /// <inheritdoc cref="ITreeNode.NodeObject"/>
        public IAccessControlObject NodeObject { get; set; }

        /// <inheritdoc cref="ITreeNode.AccessRight"/>
        public AccessRights AccessRight { get; set; } = AccessRights.Read;

        /// <inheritdoc cref="ITreeNode.FilterConditionApply"/>
        public bool FilterConditionApply { get; set; }

        /// <inheritdoc cref="ITreeNode.WriteAccess"/>
        [System.Obsolete("Устаревшее свойство. Используйте свойство AccessRight")]
        // ReSharper disable once InconsistentNaming
        public bool WriteAccess { get; set; }
    }
}
