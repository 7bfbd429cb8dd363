/*
 * Serves the API for a wrapped tree. Filtering, node lookup and stepping to the next or previous
 * node that passes the filter are forwarded to the wrapped tree, and its root node and filter
 * state can be read as values. Like the other model objects, it lets the base class try each
 * member index first and answers false when nothing matches. Besides plain property-change
 * notifications, it receives tree view events from the wrapper. It resolves the affected element
 * to its API tree node object and queues either a property event on that node or a
 * children-changed event built from the event's added and removed items.
 */
using System;
using System.Collections.Specialized;
using System.Linq;
using Welletec.Polynom.Api.Metadata.Meta;
using Welletec.Polynom.Api.Metadata.Metas;
using Welletec.Polynom.Api.Service.Implementations.Collections;
using Welletec.Polynom.Api.Service.Implementations.Interfaces;
using Welletec.Polynom.Api.Service.Implementations.Operations;
using Welletec.Polynom.Api.Service.Internal;
using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.VirtualTreeView;
using Welletec.Polynom.Wrapper.FullMdm.Capabilities;
using Welletec.Polynom.Wrapper.FullMdm.Collections;
using Welletec.Polynom.Wrapper.FullMdm.DataServices;
using Welletec.Polynom.Api;
using Welletec.Polynom.Wrapper.FullMdm.Interfaces;
using Welletec.Polynom.Engine.Core.Entity.Subscriptions;

namespace Welletec.Polynom.Api.Service.Implementations.Objects;

/// <summary>
/// Abstract, so each concrete tree passes its own metadata; this class adds the Meta.Tree members
/// on top of the base model object.
/// </summary>
internal abstract class TreeImpl : ModelObjectImpl, ITreeImpl
{
    internal TreeImpl(ObjectManager objectManager, ApiObjectMeta apiObjectMeta, ITree fullMdmTree)
        : base(objectManager, apiObjectMeta, fullMdmTree, true)
    {
        Tree = fullMdmTree;
    }

    public ITree Tree { get; }

    public override bool ExecuteOperation(SyncOverAsyncOperationImpl operationImpl, byte index)
    {
        if (base.ExecuteOperation(operationImpl, index))
            return true;
        if (Meta.Tree.FilterByFilterStringAndOptions.Match(index))
        {
            var filterString = operationImpl.GetParam<string>(0);
            // Filter options arrive as an int and are cast straight to TreeFilterOptions, matching
            // the int that the FilterOptions value is read back as.
            var filterOptions = operationImpl.GetParam<int>(1);
            Tree.Filter(filterString, (TreeFilterOptions)filterOptions);
            return operationImpl.ReturnVoid();
        }
        if (Meta.Tree.ClearFilter.Match(index))
        {
            Tree.ClearFilter();
            return operationImpl.ReturnVoid();
        }
        if (Meta.Tree.GetAvailableTreeFilterOptions.Match(index))
            return operationImpl.ReturnResult(ObjectManager.GetApiObjectEnumList(Tree.GetAvailableTreeFilterOptions()));
        if (Meta.Tree.FindNodeByLocation.Match(index))
        {
            var location = operationImpl.GetParam<string>(0);
            return operationImpl.ReturnResult(ObjectManager.GetApiObjectData(Tree.FindNode(location)));
        }
        if (Meta.Tree.FindNodeRecursiveByApiObject.Match(index))
        {
            // The same parameter is read both as a model object and as a data object. The wrapped
            // model object takes precedence when present, otherwise the data object's wrapped
            // object is used, and anything that is not an IApiObject becomes null before the
            // search.
            var modelObject = operationImpl.GetParamImpl<ModelObjectImpl>(0);
            var dataObject = operationImpl.GetParamImpl<DataObjectImpl>(0);
            modelObject.EnsureValidOrNull(nameof(modelObject));
            dataObject.EnsureValidOrNull(nameof(dataObject));
            IApiObject apiObject = ((object)modelObject?.ModelObject ?? dataObject?.DataObject) as IApiObject;
            // The search can yield several nodes, so the result is a list of API object data.
            return operationImpl.ReturnResult(ObjectManager.GetApiObjectDataList(Tree.FindNodeRecursive(apiObject)));
        }
        if (Meta.Tree.GetNextFilterSuitableTreeNodeByTreeNode.Match(index))
        {
            var treeNodeImpl = operationImpl.GetParamImpl<TreeNodeImpl>(0);
            treeNodeImpl.EnsureValidOrNull(nameof(treeNodeImpl));
            // A null tree node argument stays null and is handed to the wrapped tree unchanged.
            ITreeNode fullMdmNode = treeNodeImpl?.TreeNode;
            return operationImpl.ReturnResult(ObjectManager.GetApiObjectData(Tree.GetNextFilterSuitableTreeNode(fullMdmNode)));
        }
        if (Meta.Tree.GetPreviousFilterSuitableTreeNodeByTreeNode.Match(index))
        {
            var treeNodeImpl = operationImpl.GetParamImpl<TreeNodeImpl>(0);
            treeNodeImpl.EnsureValidOrNull(nameof(treeNodeImpl));
            ITreeNode fullMdmNode = treeNodeImpl?.TreeNode;
            return operationImpl.ReturnResult(ObjectManager.GetApiObjectData(Tree.GetPreviousFilterSuitableTreeNode(fullMdmNode)));
        }
        return false;
    }

    protected override bool GetValue(byte index, out object value)
    {
        if (base.GetValue(index, out value))
            return true;
        if (Meta.Tree.RootNode.Match(index))
        {
            value = ObjectManager.GetApiObjectData(Tree.RootNode);
            return true;
        }
        if (Meta.Tree.FilterString.Match(index))
        {
            value = Tree.FilterString;
            return true;
        }
        if (Meta.Tree.FilterOptions.Match(index))
        {
            value = (int)Tree.FilterOptions;
            return true;
        }
        if (Meta.Tree.IsFiltered.Match(index))
        {
            value = Tree.IsFiltered;
            return true;
        }
        return false;
    }

    protected override bool SetValue(byte index, object value)
    {
        if (base.SetValue(index, value))
            return true;
        return false;
    }

    protected override void ProcessPropertyChangedEvent(IPublisher publisher, string propertyName)
    {
        base.ProcessPropertyChangedEvent(publisher, propertyName);
        switch (propertyName)
        {
            case "RootNode":
                EnqueuePropertyEvent(Meta.Tree.RootNode);
                break;
            case "FilterString":
                EnqueuePropertyEvent(Meta.Tree.FilterString);
                break;
            // The wrapper raises this property as TreeFilterOptions while the API member is
            // FilterOptions, so the case label must keep the wrapper's name.
            case "TreeFilterOptions":
                EnqueuePropertyEvent(Meta.Tree.FilterOptions);
                break;
            case "IsFiltered":
                EnqueuePropertyEvent(Meta.Tree.IsFiltered);
                break;
        }
    }

    /// <summary>
    /// Runs the base handling first, then checks whether the event is a tree view event that needs
    /// translating.
    /// </summary>
    protected override void OnEventProcessing(IPublisher publisher, ISubscriber subscriber, SubscriptionInfo info, Event anEvent)
    {
        base.OnEventProcessing(publisher, subscriber, info, anEvent);
        ProcessVirtualTreeViewEvent(anEvent);
    }

    private void ProcessVirtualTreeViewEvent(Event anEvent)
    {
        if (anEvent is not VirtualTreeViewEvent vtvEvent) return;
        // The element is mapped from its wrapper identifier to an API identifier and then to the
        // live TreeNodeImpl. A null element leaves treeNodeImpl null, and the null-conditional
        // calls below then queue nothing.
        TreeNodeImpl treeNodeImpl = vtvEvent.Element == null
            ? null
            : ObjectManager.GetObjectImpl<TreeNodeImpl>(ObjectManager.ApiObjectIdentifierConverter.CreateApiObjectIdentifier(ObjectManager.ObjectIdMapper.GetFullMdmApiObjectIdentifier(vtvEvent.Element)));
        switch (vtvEvent.Reason)
        {
            // Display text and icon changes become property events on the node itself, not on the
            // tree.
            case VirtualTreeViewEventReason.DisplayValueChanged:
                treeNodeImpl?.EnqueuePropertyEvent(Meta.TreeNode.DisplayName);
                break;
            case VirtualTreeViewEventReason.IconCodeChanged:
                treeNodeImpl?.EnqueuePropertyEvent(Meta.TreeNode.IconCode);
                break;
            case VirtualTreeViewEventReason.ItemsInsertion:
            case VirtualTreeViewEventReason.ItemsRemoving:
            case VirtualTreeViewEventReason.ContentChanged:
            // The reasons the wrappers' trees raise for the same change of a node's children.
            case VirtualTreeViewEventReason.Reset:
            case VirtualTreeViewEventReason.ChildrenChanged:
            case VirtualTreeViewEventReason.ChildrenOrderChanged:
            case VirtualTreeViewEventReason.ChildMoved:
            case VirtualTreeViewEventReason.HierarchyChanged:
                // The tree's subscription wrapper is passed as the publisher, and GetEventArgs
                // rebuilds the event arguments from the items the event carries.
                treeNodeImpl?.OnChildrenChanged(Tree.GetWrapper<ISubscriptionMember>()!, new CollectionChangedEvent(GetEventArgs(vtvEvent)));
                break;
            // These reasons queue nothing.
            case VirtualTreeViewEventReason.FilteringThresholdReached:
            case VirtualTreeViewEventReason.SelectionChanged:
                break;
            default:
                // Any reason not listed throws, so a reason added to the enum must be given a case
                // here.
                throw new ArgumentOutOfRangeException(nameof(vtvEvent.Reason), vtvEvent.Reason, null);
        }
    }

    /// <summary>
    /// Derives standard collection-change arguments. A Move keeps the new items and both starting
    /// indexes; otherwise the action is inferred from which item lists are non-empty, not from the
    /// original action. For example, two new items and a null old list give Add with those two
    /// items, one of each gives Replace, and two empty lists give Reset.
    /// </summary>
    private static NotifyCollectionChangedEventArgs GetEventArgs(VirtualTreeViewEvent virtualTreeViewEvent)
    {
        if (virtualTreeViewEvent.EventArgs.Action == NotifyCollectionChangedAction.Move)
            return new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Move,
                                                        virtualTreeViewEvent.NewItems.ToList(),
                                                        virtualTreeViewEvent.EventArgs.NewStartingIndex,
                                                        virtualTreeViewEvent.EventArgs.OldStartingIndex);
        var newItemsIsEmpty = EventArgsCollectionIsEmpty(virtualTreeViewEvent.NewItems);
        var oldItemsIsEmpty = EventArgsCollectionIsEmpty(virtualTreeViewEvent.OldItems);
        if (!newItemsIsEmpty && !oldItemsIsEmpty)
            return new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Replace,
                                                        virtualTreeViewEvent.NewItems.ToList(),
                                                        virtualTreeViewEvent.OldItems.ToList());
        if (!newItemsIsEmpty)
            return new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add,
                                                        virtualTreeViewEvent.NewItems.ToList());
        if (!oldItemsIsEmpty)
            return new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Remove,
                                                        virtualTreeViewEvent.OldItems.ToList());
        return new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset);
    }

    /// <summary>
    /// Null and a zero count are both treated as empty, so in the non-move branches only non-empty
    /// lists reach ToList.
    /// </summary>
    private static bool EventArgsCollectionIsEmpty(System.Collections.Generic.IList<TreeElement> collection) => collection == null || collection.Count == 0;
}
