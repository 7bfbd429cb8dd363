/*
 * Proxy for one node of a tree. The parent, owning tree, label, icon code, wrapped object and
 * location are cached fields read through RequestData and filled by SetValue. Children is a
 * managed collection obtained through EnsureManagedCollection. The index lookup and the searches
 * for the node of a given API object are forwarded to ProxyClient with this node as the target.
 */
using Welletec.Polynom.Api.Collections;
using Welletec.Polynom.Api.Metadata.Meta;

using System.Collections.Generic;

namespace Welletec.Polynom.Api.Objects
{
    class TreeNode : ApiObject, ITreeNode
    {
        /// <summary>
        /// This field is filled only through EnsureManagedCollection by ref; SetValue has no case
        /// for it.
        /// </summary>
        ManagedApiCollection _children;
        ITreeNode _parent;
        ITree _tree;
        string _displayName;
        int _iconCode;
        IApiObject _nodeObject;
        string _location;

        public TreeNode(Metadata.Metas.ApiObjectMeta apiObjectMeta, int objectId) : base(apiObjectMeta, objectId) { }

        public IApiReadOnlyCollection<ITreeNode> Children => EnsureManagedCollection<ITreeNode>(Meta.TreeNode.Children, ref _children);

        public ITreeNode Parent => RequestData(Meta.TreeNode.Parent, ref _parent);

        public ITree Tree => RequestData(Meta.TreeNode.Tree, ref _tree);

        public string DisplayName => RequestData(Meta.TreeNode.DisplayName, ref _displayName);

        public int IconCode => RequestData(Meta.TreeNode.IconCode, ref _iconCode);

        public IApiObject NodeObject => RequestData(Meta.TreeNode.NodeObject, ref _nodeObject);

        public string Location => RequestData(Meta.TreeNode.Location, ref _location);

        /// <summary>
        /// The index is not cached, so each call goes through ProxyClient.Execute again.
        /// </summary>
        public int GetIndex() => ProxyClient.Execute<int, ITreeNode>(this, Meta.TreeNode.GetIndex);

        /// <summary>
        /// FindNode returns one node and FindNodeRecursive returns a read-only list; both search by
        /// the API object passed in.
        /// </summary>
        public ITreeNode FindNode(IApiObject apiObject) => ProxyClient.Execute<ITreeNode, ITreeNode>(this, Meta.TreeNode.FindNodeByApiObject, apiObject);

        public IReadOnlyList<ITreeNode> FindNodeRecursive(IApiObject apiObject) => ProxyClient.GetReadOnlyCollection<ITreeNode, ITreeNode>(this, Meta.TreeNode.FindNodeRecursiveByApiObject, apiObject);

        /// <summary>
        /// The base class is checked first, then Parent, Tree, DisplayName, IconCode, NodeObject
        /// and Location, and the first match returns true. IconCode is unboxed as int, so a boxed
        /// long or a null fails rather than converting.
        /// </summary>
        protected override bool SetValue(byte index, object value)
        {
            if (base.SetValue(index, value))
                return true;

            else if (Meta.TreeNode.Parent.Match(index))
            {
                _parent = (ITreeNode)value;
                return true;
            }

            else if (Meta.TreeNode.Tree.Match(index))
            {
                _tree = (ITree)value;
                return true;
            }

            else if (Meta.TreeNode.DisplayName.Match(index))
            {
                _displayName = (string)value;
                return true;
            }

            else if (Meta.TreeNode.IconCode.Match(index))
            {
                _iconCode = (int)value;
                return true;
            }

            else if (Meta.TreeNode.NodeObject.Match(index))
            {
                _nodeObject = (IApiObject)value;
                return true;
            }

            else if (Meta.TreeNode.Location.Match(index))
            {
                _location = (string)value;
                return true;
            }

            else
                return false;
        }
    }
}
