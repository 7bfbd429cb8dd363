/*
 * Abstract base for business process item definitions, whose concrete meta comes from each
 * subclass. On top of the base ModelObjectImpl, this layer adds the next-nodes collection and the
 * lane definition. Lookups defer to the base first. The lane definition is returned as API object
 * data, and its changes are queued as API property events.
 */
using Welletec.Polynom.Api.Metadata.Base;
using Welletec.Polynom.Api.Metadata.Meta;
using Welletec.Polynom.Api.Metadata.Metas;
using Welletec.Polynom.Api.Service.Implementations.Collections;
using Welletec.Polynom.Api.Service.Implementations.Interfaces;
using Welletec.Polynom.Api.Service.Internal;
using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Wrapper.FullMdm;
using Welletec.Polynom.Wrapper.FullMdm.Interfaces;

namespace Welletec.Polynom.Api.Service.Implementations.Objects;

internal abstract class BusinessProcessItemDefinitionImpl : ModelObjectImpl, IBusinessProcessItemDefinitionImpl
{
    internal BusinessProcessItemDefinitionImpl(ObjectManager objectManager, ApiObjectMeta apiObjectMeta, IBusinessProcessItemDefinition fullMdmBusinessProcessItemDefinition)
        : base(objectManager, apiObjectMeta, fullMdmBusinessProcessItemDefinition, true)
    {
        BusinessProcessItemDefinition = fullMdmBusinessProcessItemDefinition;
    }

    public IBusinessProcessItemDefinition BusinessProcessItemDefinition { get; }

    public override bool GetMemberCollection(Welletec.Polynom.Api.Service.Implementations.Operations.AsyncOperationImpl operationImpl, byte index, ApiObjectIdentifier collectionId)
    {
        if (base.GetMemberCollection(operationImpl, index, collectionId))
            return true;

        // The collection is built anew on each call over the wrapped NextNodes and registered
        // under collectionId; the return value is IsAlive on that collection.
        if (Meta.BusinessProcessItemDefinition.NextNodes.Match(index))
            return new CollectionImpl(ObjectManager, ObjectManager.PropertiesModelRegistry, this, BusinessProcessItemDefinition.NextNodes, collectionId).IsAlive();

        return false;
    }


    protected override bool GetValue(byte index, out object value)
    {
        if (base.GetValue(index, out value))
            return true;

        if (Meta.BusinessProcessItemDefinition.LaneDefinition.Match(index))
        {
            value = ObjectManager.GetApiObjectData(BusinessProcessItemDefinition.LaneDefinition);
            return true;
        }

        return false;
    }



    /// <summary>
    /// Nothing is writable at this level, so indexes the base refuses return false.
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
            // Only LaneDefinition is relayed; NextNodes changes produce no property event from
            // this method.
            case nameof(IBusinessProcessItemDefinition.LaneDefinition):
                EnqueuePropertyEvent(Meta.BusinessProcessItemDefinition.LaneDefinition);
                break;
        }
    }
}
