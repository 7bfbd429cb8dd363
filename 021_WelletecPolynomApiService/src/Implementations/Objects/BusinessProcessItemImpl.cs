/*
 * Abstract base for the nodes of a running business process. Subclasses supply the meta, while
 * this layer exposes the owning process, lane and definition, the next-nodes collection, and an
 * operation that links another node as a successor. Every entry point lets the base
 * ModelObjectImpl handle the index first. Node references arrive as API implementations and leave
 * as API object data. Incoming nodes are unwrapped to IBusinessProcessItem before reaching the
 * wrapped object, and outgoing ones are converted with GetApiObjectData.
 */
using Welletec.Polynom.Api.Metadata.Base;
using Welletec.Polynom.Api.Metadata.Meta;
using Welletec.Polynom.Api.Metadata.Metas;
using Welletec.Polynom.Api.Service.Implementations.Collections;
using Welletec.Polynom.Api.Service.Implementations.Interfaces;
using Welletec.Polynom.Api.Service.Implementations.Operations;
using Welletec.Polynom.Api.Service.Internal;
using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Wrapper.FullMdm;
using Welletec.Polynom.Wrapper.FullMdm.Interfaces;

namespace Welletec.Polynom.Api.Service.Implementations.Objects;

internal abstract class BusinessProcessItemImpl : ModelObjectImpl, IBusinessProcessItemImpl
{
    internal BusinessProcessItemImpl(ObjectManager objectManager, ApiObjectMeta apiObjectMeta, IBusinessProcessItem fullMdmBusinessProcessItem)
        : base(objectManager, apiObjectMeta, fullMdmBusinessProcessItem, true)
    {
        BusinessProcessItem = fullMdmBusinessProcessItem;
    }

    public IBusinessProcessItem BusinessProcessItem { get; }

    public override bool ExecuteOperation(SyncOverAsyncOperationImpl operationImpl, byte index)
    {
        if (base.ExecuteOperation(operationImpl, index))
            return true;

        // Parameter 0 is resolved as an item implementation; a null parameter is allowed and
        // reaches AddNextNode as null.
        if (Meta.BusinessProcessItem.AddNextNodeByNextNode.Match(index))
        {
            var nextNode = operationImpl.GetParamImpl<IBusinessProcessItemImpl>(0);
            if (nextNode is not null)
            {
                // EnsureValidOrNull runs only for a non-null node, and before AddNextNode touches
                // the wrapped item.
                nextNode.EnsureValidOrNull("nextNode");
            }
            var tmpTypedValue = BusinessProcessItem;
            // The link is made between wrapped items, not API implementations;
            // nextNode?.BusinessProcessItem keeps a null node null.
            tmpTypedValue.AddNextNode(nextNode?.BusinessProcessItem);
            return operationImpl.ReturnVoid();
        }

        return false;          
    }

    public override bool GetMemberCollection(Welletec.Polynom.Api.Service.Implementations.Operations.AsyncOperationImpl operationImpl, byte index, ApiObjectIdentifier collectionId)
    {
        if (base.GetMemberCollection(operationImpl, index, collectionId))
            return true;

        // A new CollectionImpl over the wrapped NextNodes is created on each request under
        // collectionId; the result is its IsAlive value.
        if (Meta.BusinessProcessItem.NextNodes.Match(index))
            return new CollectionImpl(ObjectManager, ObjectManager.PropertiesModelRegistry, this, BusinessProcessItem.NextNodes, collectionId).IsAlive();

        return false;
    }


    protected override bool GetValue(byte index, out object value)
    {
        if (base.GetValue(index, out value))
            return true;

        if (Meta.BusinessProcessItem.BusinessProcess.Match(index))
        {
            value = ObjectManager.GetApiObjectData(BusinessProcessItem.BusinessProcess);
            return true;
        }

        if (Meta.BusinessProcessItem.Lane.Match(index))
        {
            value = ObjectManager.GetApiObjectData(BusinessProcessItem.Lane);
            return true;
        }

        if (Meta.BusinessProcessItem.Definition.Match(index))
        {
            value = ObjectManager.GetApiObjectData(BusinessProcessItem.Definition);
            return true;
        }

        return false;
    }



    /// <summary>
    /// Items expose no writable member at this level; writes the base does not match return false.
    /// </summary>
    protected override bool SetValue(byte index, object value)
    {
        if (base.SetValue(index, value))
            return true;

        return false;
    }

    protected override void ProcessPropertyChangedEvent(IPublisher publisher, string propertyName)
    {
        base.ProcessPropertyChangedEvent(publisher, propertyName);
        // BusinessProcess, Lane and Definition are relayed; NextNodes changes raise no property
        // event from this method.
        switch (propertyName)
        {
            case nameof(IBusinessProcessItem.BusinessProcess):
                EnqueuePropertyEvent(Meta.BusinessProcessItem.BusinessProcess);
                break;
            case nameof(IBusinessProcessItem.Lane):
                EnqueuePropertyEvent(Meta.BusinessProcessItem.Lane);
                break;
            case nameof(IBusinessProcessItem.Definition):
                EnqueuePropertyEvent(Meta.BusinessProcessItem.Definition);
                break;
        }
    }
}
