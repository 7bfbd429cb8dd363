/*
 * Presents a running business process to the API through its lanes collection, its context, its
 * start and finish events, and the current node, which callers may also move. Each entry point
 * gives the base ModelObjectImpl the first chance to handle the index. The four object properties
 * travel as API object data. Reads convert them with GetApiObjectData, and the write resolves them
 * back to a business process item implementation. Property changes on the wrapped process are
 * relayed as queued API events for the same four members.
 */
using Welletec.Polynom.Api.Metadata.Base;
using Welletec.Polynom.Api.Metadata.Meta;
using Welletec.Polynom.Api.Service.Implementations.Collections;
using Welletec.Polynom.Api.Service.Implementations.Interfaces;
using Welletec.Polynom.Api.Service.Internal;
using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Wrapper.FullMdm;
using Welletec.Polynom.Wrapper.FullMdm.Interfaces;

namespace Welletec.Polynom.Api.Service.Implementations.Objects;

internal class BusinessProcessImpl : ModelObjectImpl, IBusinessProcessImpl
{
    internal BusinessProcessImpl(ObjectManager objectManager, IBusinessProcess fullMdmBusinessProcess)
        : base(objectManager, Meta.BusinessProcess, fullMdmBusinessProcess, true)
    {
        BusinessProcess = fullMdmBusinessProcess;
    }

    public IBusinessProcess BusinessProcess { get; }

    public override bool GetMemberCollection(Welletec.Polynom.Api.Service.Implementations.Operations.AsyncOperationImpl operationImpl, byte index, ApiObjectIdentifier collectionId)
    {
        if (base.GetMemberCollection(operationImpl, index, collectionId))
            return true;

        // A fresh CollectionImpl is built per request under collectionId, and the answer is its
        // IsAlive result.
        if (Meta.BusinessProcess.Lanes.Match(index))
            return new CollectionImpl(ObjectManager, ObjectManager.PropertiesModelRegistry, this, BusinessProcess.Lanes, collectionId).IsAlive();

        return false;
    }


    protected override bool GetValue(byte index, out object value)
    {
        if (base.GetValue(index, out value))
            return true;

        if (Meta.BusinessProcess.Context.Match(index))
        {
            value = ObjectManager.GetApiObjectData(BusinessProcess.Context);
            return true;
        }

        if (Meta.BusinessProcess.StartEvent.Match(index))
        {
            value = ObjectManager.GetApiObjectData(BusinessProcess.StartEvent);
            return true;
        }

        if (Meta.BusinessProcess.FinishEvent.Match(index))
        {
            value = ObjectManager.GetApiObjectData(BusinessProcess.FinishEvent);
            return true;
        }

        if (Meta.BusinessProcess.CurrentNode.Match(index))
        {
            value = ObjectManager.GetApiObjectData(BusinessProcess.CurrentNode);
            return true;
        }

        return false;
    }



    protected override bool SetValue(byte index, object value)
    {
        if (base.SetValue(index, value))
            return true;

        // Only CurrentNode is writable; the context and both events are read-only here.
        if (Meta.BusinessProcess.CurrentNode.Match(index))
        {
            var oldValue = BusinessProcess.CurrentNode;
            // The value is cast to ApiObjectData and resolved as an IBusinessProcessItemImpl; if
            // none is found, newValue is null.
            var newValue = ObjectManager.GetObjectImpl<IBusinessProcessItemImpl>((Welletec.Polynom.Api.DataContract.Objects.ApiObjectData)value, true)?.BusinessProcessItem;
            // An unchanged reference is not reassigned, but the write still counts as handled.
            if (oldValue != newValue)
            {
                BusinessProcess.CurrentNode = newValue;
            }
            return true;
        }


        return false;
    }

    protected override void ProcessPropertyChangedEvent(IPublisher publisher, string propertyName)
    {
        base.ProcessPropertyChangedEvent(publisher, propertyName);
        // The four cases mirror the four object members served by GetValue.
        switch (propertyName)
        {
            case nameof(IBusinessProcess.Context):
                EnqueuePropertyEvent(Meta.BusinessProcess.Context);
                break;
            case nameof(IBusinessProcess.StartEvent):
                EnqueuePropertyEvent(Meta.BusinessProcess.StartEvent);
                break;
            case nameof(IBusinessProcess.FinishEvent):
                EnqueuePropertyEvent(Meta.BusinessProcess.FinishEvent);
                break;
            case nameof(IBusinessProcess.CurrentNode):
                EnqueuePropertyEvent(Meta.BusinessProcess.CurrentNode);
                break;
        }
    }
}
