/*
 * Abstract proxy for a tree. The root node and the filter state are read through RequestData with
 * Meta.Tree descriptors and cached fields that SetValue fills by index. Filtering, lookups and
 * moves to the next or previous node are forwarded to ProxyClient with this tree as the target.
 * Filter and ClearFilter do not write the local filter fields themselves.
 */
using Welletec.Polynom.Api.Metadata.Meta;
using System.Collections.Generic;

namespace Welletec.Polynom.Api.Objects {
    abstract class Tree : ApiObject, ITree {
        ITreeNode _rootNode;
        string _filterString;
        TreeFilterOptions _filterOptions;
        bool _isFiltered;

        protected Tree(Metadata.Metas.ApiObjectMeta apiObjectMeta, int objectId) : base(apiObjectMeta, objectId) { }

        public ITreeNode RootNode => RequestData(Meta.Tree.RootNode, ref _rootNode);

        public string FilterString => RequestData(Meta.Tree.FilterString, ref _filterString);

        public TreeFilterOptions FilterOptions => RequestData(Meta.Tree.FilterOptions, ref _filterOptions);

        public bool IsFiltered => RequestData(Meta.Tree.IsFiltered, ref _isFiltered);

        /// <summary>
        /// Options are sent as their int value and default to TreeFilterOptions.Name when omitted,
        /// so Filter("pump") sends "pump" together with (int)TreeFilterOptions.Name.
        /// </summary>
        public void Filter(string filterString, TreeFilterOptions options = TreeFilterOptions.Name) => ProxyClient.Execute<ITree>(this, Meta.Tree.FilterByFilterStringAndOptions, filterString, (int)options);

        public void ClearFilter() => ProxyClient.Execute<ITree>(this, Meta.Tree.ClearFilter);

        /// <summary>
        /// Calls that return a list use GetReadOnlyCollection. Calls with a single result use
        /// Execute, giving the result type first and ITree second.
        /// </summary>
        public IReadOnlyList<TreeFilterOptions> GetAvailableTreeFilterOptions() => ProxyClient.GetReadOnlyCollection<TreeFilterOptions, ITree>(this, Meta.Tree.GetAvailableTreeFilterOptions);

        public ITreeNode FindNode(string location) => ProxyClient.Execute<ITreeNode, ITree>(this, Meta.Tree.FindNodeByLocation, location);

        public IReadOnlyList<ITreeNode> FindNodeRecursive(IApiObject apiObject) => ProxyClient.GetReadOnlyCollection<ITreeNode, ITree>(this, Meta.Tree.FindNodeRecursiveByApiObject, apiObject);

        /// <summary>
        /// Both hand the starting node to Execute as the only argument; nothing here reads the
        /// cached filter fields.
        /// </summary>
        public ITreeNode GetNextFilterSuitableTreeNode(ITreeNode treeNode) => ProxyClient.Execute<ITreeNode, ITree>(this, Meta.Tree.GetNextFilterSuitableTreeNodeByTreeNode, treeNode);

        public ITreeNode GetPreviousFilterSuitableTreeNode(ITreeNode treeNode) => ProxyClient.Execute<ITreeNode, ITree>(this, Meta.Tree.GetPreviousFilterSuitableTreeNodeByTreeNode, treeNode);

        /// <summary>
        /// Base indices take precedence. TreeFilterOptions and bool are value types, so a null for
        /// FilterOptions or IsFiltered fails to unbox.
        /// </summary>
        protected override bool SetValue(byte index, object value) {
            if (base.SetValue(index, value))
                return true;

            else if (Meta.Tree.RootNode.Match(index)) {
                _rootNode = (ITreeNode)value;
                return true;
            }

            else if (Meta.Tree.FilterString.Match(index)) {
                _filterString = (string)value;
                return true;
            }

            else if (Meta.Tree.FilterOptions.Match(index)) {
                _filterOptions = (TreeFilterOptions)value;
                return true;
            }

            else if (Meta.Tree.IsFiltered.Match(index)) {
                _isFiltered = (bool)value;
                return true;
            }

            else
                return false;
        }
    }
}
