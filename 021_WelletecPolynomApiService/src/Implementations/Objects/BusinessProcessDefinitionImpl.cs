/*
 * Presents a business process definition to the API through its lanes collection, its start and
 * finish events, and change notifications for those events. Each lookup asks the base
 * ModelObjectImpl first and handles the index only when the base declines. Object-valued
 * properties are converted through ObjectManager.GetApiObjectData rather than returned as wrapper
 * objects.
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

internal class BusinessProcessDefinitionImpl : ModelObjectImpl, IBusinessProcessDefinitionImpl
{
    internal BusinessProcessDefinitionImpl(ObjectManager objectManager, IBusinessProcessDefinition fullMdmBusinessProcessDefinition)
        : base(objectManager, Meta.BusinessProcessDefinition, fullMdmBusinessProcessDefinition, true)
    {
        BusinessProcessDefinition = fullMdmBusinessProcessDefinition;
    }

    public IBusinessProcessDefinition BusinessProcessDefinition { get; }

    public override bool GetMemberCollection(Welletec.Polynom.Api.Service.Implementations.Operations.AsyncOperationImpl operationImpl, byte index, ApiObjectIdentifier collectionId)
    {
        if (base.GetMemberCollection(operationImpl, index, collectionId))
            return true;

        // A fresh CollectionImpl over the wrapped Lanes is built on every request and registered
        // under the caller's collectionId; the method returns that collection's IsAlive result
        // rather than a fixed true.
        if (Meta.BusinessProcessDefinition.Lanes.Match(index))
            return new CollectionImpl(ObjectManager, ObjectManager.PropertiesModelRegistry, this, BusinessProcessDefinition.Lanes, collectionId).IsAlive();

        return false;
    }


    protected override bool GetValue(byte index, out object value)
    {
        if (base.GetValue(index, out value))
            return true;

        // Events are object references, so they are turned into API object data before being
        // handed back.
        if (Meta.BusinessProcessDefinition.StartEvent.Match(index))
        {
            value = ObjectManager.GetApiObjectData(BusinessProcessDefinition.StartEvent);
            return true;
        }

        if (Meta.BusinessProcessDefinition.FinishEvent.Match(index))
        {
            value = ObjectManager.GetApiObjectData(BusinessProcessDefinition.FinishEvent);
            return true;
        }

        return false;
    }



    /// <summary>
    /// Definitions are read-only here; writes the base does not take return false.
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
        switch (propertyName)
        {
            // Only the two event properties raise API events; other names fall through once the
            // base has run.
            case nameof(IBusinessProcessDefinition.StartEvent):
                EnqueuePropertyEvent(Meta.BusinessProcessDefinition.StartEvent);
                break;
            case nameof(IBusinessProcessDefinition.FinishEvent):
                EnqueuePropertyEvent(Meta.BusinessProcessDefinition.FinishEvent);
                break;
        }
    }
}
