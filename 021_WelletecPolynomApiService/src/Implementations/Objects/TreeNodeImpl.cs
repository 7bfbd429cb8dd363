/*
 * Exposes a wrapped ITreeNode through the API's index-based object model. Operations, member
 * collections, property reads and change events each go to the base class first, and only then is
 * the byte index matched against Meta.TreeNode members here. Property-changed notifications from
 * the node arrive by property name and become queued property events. A TreeElementDeletedEvent
 * becomes a Deleted state change. The children collection is cached in _children and reused while
 * callers ask for the same identifier, and OnChildrenChanged forwards collection changes only once
 * that cache exists.
 */
using Welletec.Polynom.Api.DataContract.Objects;
using Welletec.Polynom.Api.Enums;
using Welletec.Polynom.Api.Metadata.Meta;
using Welletec.Polynom.Api.Service.Implementations.Collections;
using Welletec.Polynom.Api.Service.Implementations.Interfaces;
using Welletec.Polynom.Api.Service.Implementations.Operations;
using Welletec.Polynom.Api.Service.Internal;
using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Engine.Core.Entity.Subscriptions;
using Welletec.Polynom.Wrapper.FullMdm.Interfaces;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.VirtualTreeView;

namespace Welletec.Polynom.Api.Service.Implementations.Objects
{
    internal class TreeNodeImpl : ModelObjectImpl, ITreeNodeImpl
    {
        /// <summary>
        /// Null until GetChildren is first called. Until then OnChildrenChanged drops every change,
        /// since no collection exists to forward it to.
        /// </summary>
        private TreeNodeCollectionImpl? _children;

        internal TreeNodeImpl(ObjectManager objectManager, ITreeNode fullMdmTreeNode) :
            base(objectManager, Meta.TreeNode, fullMdmTreeNode, true)
        {
            TreeNode = fullMdmTreeNode;
        }

        public ITreeNode TreeNode { get; }

        /// <summary>
        /// A false return means neither this class nor its base matched the index. When an
        /// operation is matched, the value returned by ReturnResult is passed back as the handled
        /// flag.
        /// </summary>
        public override bool ExecuteOperation(SyncOverAsyncOperationImpl operationImpl, byte index)
        {
            if (base.ExecuteOperation(operationImpl, index))
                return true;

            if (Meta.TreeNode.GetIndex.Match(index))
            {
                int result = TreeNode.GetIndex();
                return operationImpl.ReturnResult(result);
            }
            if (Meta.TreeNode.FindNodeByApiObject.Match(index))
            {
                // Parameter 0 is read once as a model object and once as a data object, so either
                // kind of API object can be passed to the same operation.
                ModelObjectImpl? modelObjectImpl = operationImpl.GetParamImpl<ModelObjectImpl>(0);
                DataObjectImpl? dataObjectImpl = operationImpl.GetParamImpl<DataObjectImpl>(0);
                modelObjectImpl.EnsureValidOrNull("modelObject");
                dataObjectImpl.EnsureValidOrNull("dataObject");
                // The model object's inner object wins over the data object's. If neither yields
                // an IApiObject, o is null and is still passed on to FindNode through the
                // null-forgiving operator.
                IApiObject? o = ((object?)modelObjectImpl?.ModelObject ?? dataObjectImpl?.DataObject) as IApiObject;
                ApiObjectData? result = ObjectManager.GetApiObjectData(TreeNode.FindNode(o!));
                return operationImpl.ReturnResult(result);
            }
            if (Meta.TreeNode.FindNodeRecursiveByApiObject.Match(index))
            {
                ModelObjectImpl? modelObjectImpl = operationImpl.GetParamImpl<ModelObjectImpl>(0);
                DataObjectImpl? dataObjectImpl = operationImpl.GetParamImpl<DataObjectImpl>(0);
                modelObjectImpl.EnsureValidOrNull("modelObject");
                dataObjectImpl.EnsureValidOrNull("dataObject");
                IApiObject? o = ((object?)modelObjectImpl?.ModelObject ?? dataObjectImpl?.DataObject) as IApiObject;
                // A recursive search can return several nodes, so the result is converted into a
                // list of ApiObjectData rather than a single entry.
                IReadOnlyList<ApiObjectData>? result = ObjectManager.GetApiObjectDataList<ITreeNode>(TreeNode.FindNodeRecursive(o!));
                return operationImpl.ReturnResult(result);
            }
            return false;
        }

        /// <summary>
        /// Children is the only collection added at this level. It goes through GetChildren so that
        /// the cached instance is reused, and the result is whether that instance is alive.
        /// </summary>
        public override bool GetMemberCollection(AsyncOperationImpl operationImpl, byte index, ApiObjectIdentifier collectionId)
        {
            if (base.GetMemberCollection(operationImpl, index, collectionId))
                return true;

            if (Meta.TreeNode.Children.Match(index))
            {
                return GetChildren(collectionId).IsAlive();
            }
            return false;
        }

        /// <summary>
        /// Parent, Tree and NodeObject are object references, so they are converted through
        /// ObjectManager.GetApiObjectData. DisplayName, IconCode and Location are returned as they
        /// are.
        /// </summary>
        protected override bool GetValue(byte index, out object? value)
        {
            if (base.GetValue(index, out value))
                return true;

            if (Meta.TreeNode.Parent.Match(index))
            {
                value = ObjectManager.GetApiObjectData(TreeNode.Parent);
                return true;
            }
            if (Meta.TreeNode.Tree.Match(index))
            {
                value = ObjectManager.GetApiObjectData(TreeNode.Tree);
                return true;
            }
            if (Meta.TreeNode.DisplayName.Match(index))
            {
                value = TreeNode.DisplayName;
                return true;
            }
            if (Meta.TreeNode.IconCode.Match(index))
            {
                value = TreeNode.IconCode;
                return true;
            }
            if (Meta.TreeNode.NodeObject.Match(index))
            {
                value = ObjectManager.GetApiObjectData(TreeNode.NodeObject);
                return true;
            }
            if (Meta.TreeNode.Location.Match(index))
            {
                value = TreeNode.Location;
                return true;
            }
            return false;
        }

        /// <summary>
        /// No tree node property is writable at this level, so a set succeeds only when the base
        /// class handles the index.
        /// </summary>
        protected override bool SetValue(byte index, object? value)
        {
            if (base.SetValue(index, value))
                return true;

            return false;
        }

        protected override void ProcessPropertyChangedEvent(IPublisher publisher, string propertyName)
        {
            base.ProcessPropertyChangedEvent(publisher, propertyName);

            // Only these six names produce an event from this class. Any other name is left to the
            // base call above.
            switch (propertyName)
            {
                case nameof(TreeNode.Parent):
                    EnqueuePropertyEvent(Meta.TreeNode.Parent);
                    break;
                case nameof(TreeNode.Tree):
                    EnqueuePropertyEvent(Meta.TreeNode.Tree);
                    break;
                case nameof(TreeNode.DisplayName):
                    EnqueuePropertyEvent(Meta.TreeNode.DisplayName);
                    break;
                case nameof(TreeNode.IconCode):
                    EnqueuePropertyEvent(Meta.TreeNode.IconCode);
                    break;
                case nameof(TreeNode.NodeObject):
                    EnqueuePropertyEvent(Meta.TreeNode.NodeObject);
                    break;
                case nameof(TreeNode.Location):
                    EnqueuePropertyEvent(Meta.TreeNode.Location);
                    break;
            }
        }

        /// <summary>
        /// The collection is first rebound to the node's current Children and then handed the
        /// event, so it processes the change against the new contents. The cast throws if Children
        /// is not an IModelCollection&lt;ITreeNode&gt;.
        /// </summary>
        public void OnChildrenChanged(ISubscriptionMember sender, CollectionChangedEvent anEvent)
        {
            if (_children == null)
                return;
            _children.SetChildren((Welletec.Polynom.Wrapper.Common.Extensions.Model.IModelCollection<ITreeNode>)TreeNode.Children);
            _children.OnProcessMessage(anEvent);
        }

        /// <summary>
        /// Example: two requests with identifier A return one instance, and it is re-added to
        /// ObjectManager if ObjectManager no longer finds it. A later request with identifier B
        /// releases the A instance and replaces it with a new one.
        /// </summary>
        public TreeNodeCollectionImpl GetChildren(ApiObjectIdentifier collectionId)
        {
            if (_children != null)
            {
                if (_children.Identifier.Equals(collectionId))
                {
                    if (ObjectManager.GetObjectImpl<TreeNodeCollectionImpl>(collectionId) == null)
                    {
                        ObjectManager.AddObjectImpl(_children);
                    }
                    return _children;
                }
            }
            _children?.Release();
            return _children = new TreeNodeCollectionImpl(ObjectManager, ObjectManager.PropertiesModelRegistry, this, TreeNode, collectionId);
        }

        /// <summary>
        /// The base class handles the event first. This class reacts only to a deleted tree element
        /// by queuing a Deleted state, and every other event type falls through the switch.
        /// </summary>
        protected override void OnEventProcessing(IPublisher? publisher,ISubscriber? subscriber,SubscriptionInfo? info, Common.Subscriptions.Event? anEvent)
        {
            base.OnEventProcessing(publisher, subscriber, info, anEvent);

            switch (anEvent)
            {
                case TreeElementDeletedEvent e:
                    EnqueueStateChangeEvent(ObjectState.Deleted);
                    break;
            }
        }
    }
}
