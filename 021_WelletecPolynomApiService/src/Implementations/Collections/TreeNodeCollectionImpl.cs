/*
 * Exposes a tree node's children as an API collection. The children are read lazily from the node.
 * Construction subscribes the node's tree to display value and icon code changes for this node.
 * Subscribe does its work once per instance, guarded by the Subscribed flag.
 */
using Welletec.Polynom.Api.Service.Implementations.Interfaces;
using Welletec.Polynom.Api.Service.Internal;
using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Wrapper.FullMdm.Interfaces;
using System;

namespace Welletec.Polynom.Api.Service.Implementations.Collections;

internal class TreeNodeCollectionImpl : CollectionImpl
{
    private readonly ITreeNode _treeElement;

    public TreeNodeCollectionImpl(ObjectManager objectManager, IModelRegistry registry, IObjectImpl ownerImpl, ITreeNode treeElement, ApiObjectIdentifier collectionIdentifier)
        : base(objectManager, registry, ownerImpl, new Lazy<IModelCollection<ITreeNode>>(() => (IModelCollection<ITreeNode>)treeElement.Children), collectionIdentifier)
    {
        _treeElement = treeElement;
        // WrapperTreeNode must be non-null here, or construction throws.
        treeElement.WrapperTreeNode!.Tree.SubscribeDisplayValue(treeElement.WrapperTreeNode);
        treeElement.WrapperTreeNode.Tree.SubscribeIconCode(treeElement.WrapperTreeNode);
    }

    public void SetChildren(IModelCollection<ITreeNode> children)
    {
        SetCollection(children);
    }

    public override void Subscribe()
    {
        // Later calls do nothing, so the children are not read again.
        if (Subscribed)
        {
            return;
        }

        Subscribed = true;
        // Reading the children builds them and subscribes the node to their changes.
        _ = _treeElement.WrapperTreeNode!.Children;
    }
}
