using System;
using System.Collections.Generic;
using System.Linq;
using Welletec.Polynom.Engine.Common.Interfaces;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.BOSimpleProvider;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.VirtualTreeView;
using WrapperFilterOptions = Welletec.Polynom.Wrapper.Common.Extensions.Model.VirtualTreeView.TreeFilterOptions;

namespace Welletec.Polynom.Api.Service
{
    /// <summary>
    /// The tree calls in the form the API gives them, where the wrappers' trees and tree elements take them in
    /// another form: the filter is the tree's filter object, a node's location is the tree's location of its
    /// element, and nodes are found through the elements' children and the tree's object paths.
    /// </summary>
    public static partial class ApiObjectCreateMembers
    {
        extension(ITreeNode apiObject)
        {
            public string Location => apiObject.WrapperTreeNode!.Tree.GetLocation(apiObject.WrapperTreeNode).ToString();

            // The root node stands first in its tree.
            public int GetIndex() => apiObject.WrapperTreeNode!.Parent?.Children.IndexOf(apiObject.WrapperTreeNode) ?? 0;

            public ITreeNode FindNode(IApiObject nodeObject) =>
                apiObject.ToApiObject<ITreeNode>(apiObject.WrapperTreeNode!.GetChild(nodeObject.GetWrapper<object>()!));

            public IReadOnlyList<ITreeNode> FindNodeRecursive(IApiObject nodeObject) =>
                FindNodes(apiObject, apiObject.WrapperTreeNode!, nodeObject);
        }

        extension(ITree apiObject)
        {
            public void Filter(string filterString, TreeFilterOptions options) =>
                Tree(apiObject).Filter.Filter(filterString, (WrapperFilterOptions)(int)options);

            public void ClearFilter() => Tree(apiObject).Filter.ClearFilter();

            public IReadOnlyList<TreeFilterOptions> GetAvailableTreeFilterOptions() =>
                (Tree(apiObject) as CoreTree)?.CoreFilter.GetAvailableTreeFilterOptions().Select(o => (TreeFilterOptions)(int)o).ToList() ?? [];

            public ITreeNode FindNode(string location) =>
                apiObject.ToApiObject<ITreeNode>(Tree(apiObject).EnsureTreeElementByLocation(new Location(location, apiObject.GetRegistry().CommonModelRegistry)));

            public IReadOnlyList<ITreeNode> FindNodeRecursive(IApiObject nodeObject) => FindNodes(apiObject, Tree(apiObject).RootNode, nodeObject);

            public ITreeNode GetNextFilterSuitableTreeNode(ITreeNode treeNode) =>
                apiObject.ToApiObject<ITreeNode>(((CoreTree)Tree(apiObject)).CoreFilter.GetNextFilterSuitableTreeNode(treeNode.WrapperTreeNode!));

            public ITreeNode GetPreviousFilterSuitableTreeNode(ITreeNode treeNode) =>
                apiObject.ToApiObject<ITreeNode>(((CoreTree)Tree(apiObject)).CoreFilter.GetPreviousFilterSuitableTreeNode(treeNode.WrapperTreeNode!));
        }

        /// <summary>
        /// The link trees of an object that links (element, multi-cataloged item, factory table row): the
        /// session's trees over a scope of that object alone.
        /// </summary>
        extension(IApiObject apiObject)
        {
            public ILinkableEndsTree CreateLinkableEndsTree(LinkDefClassificationTreeOptions options, ISet<LinkEndMultiplicity> showMultiplicities) =>
                apiObject.ToApiObject<ILinkableEndsTree>(apiObject.GetSessionObjectsSource().CreateLinkableEndsTree(OwnScope(apiObject), options, showMultiplicities));

            public IElementLinksTree CreateLinksTree(ElementLinksTreeOptions options) =>
                apiObject.ToApiObject<IElementLinksTree>(apiObject.GetSessionObjectsSource().CreateLinksTree(OwnScope(apiObject), null, options));
        }

        private static Welletec.Polynom.Wrapper.Properties.Extensions.Model.Scopes.IPropertyOwnerScope[] OwnScope(IApiObject apiObject) =>
            [apiObject.GetRegistry().ScopesPackageRegistry.CreateFixedPropertyOwnerScope(
                [apiObject.GetWrapper<Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership.IPropertyOwner>()!], false)];

        /// <summary>
        /// The link definition trees keep their options as the wrapper's switches and hidden multiplicities.
        /// </summary>
        extension(ILinkDefClassificationTree apiObject)
        {
            public LinkDefClassificationTreeOptions Options => LinkDefTree(apiObject) is var tree &&
                tree.ShowLinkDefinitionEnds ? LinkDefClassificationTreeOptions.ShowLinkDefinitionEnds | OnlyWithConditions(tree) : OnlyWithConditions(tree);

            public ISet<LinkEndMultiplicity> ShowMultiplicities =>
                Enum.GetValues<LinkEndMultiplicity>().Where(m => m != LinkEndMultiplicity.None && ((uint)LinkDefTree(apiObject).HideMultiplicity & (uint)m) == 0).ToHashSet();
        }

        private static Welletec.Polynom.Wrapper.Properties.Extensions.Model.Links.TreeView.LinkDefClassificationTree LinkDefTree(ILinkDefClassificationTree apiObject) =>
            apiObject.GetWrapper<Welletec.Polynom.Wrapper.Properties.Extensions.Model.Links.TreeView.LinkDefClassificationTree>()!;

        private static LinkDefClassificationTreeOptions OnlyWithConditions(Welletec.Polynom.Wrapper.Properties.Extensions.Model.Links.TreeView.LinkDefClassificationTree tree) =>
            tree.ShowOnlyLinksWithCompatibilityConditions ? LinkDefClassificationTreeOptions.ShowOnlyLinksWithCompatibilityConditions : LinkDefClassificationTreeOptions.None;

        private static Tree Tree(ITree apiObject) => apiObject.GetWrapper<Tree>()!;

        // The nodes under the element, at any depth, that show the object.
        private static IReadOnlyList<ITreeNode> FindNodes(IApiObject apiObject, TreeElement element, IApiObject nodeObject) =>
            ((CoreTree)element.Tree).GetChildTreeElementsWithThatInnerObject(element, nodeObject.GetWrapper<IIdentificable>()!)
                .Select(apiObject.ToApiObject<ITreeNode>).ToList();
    }
}
