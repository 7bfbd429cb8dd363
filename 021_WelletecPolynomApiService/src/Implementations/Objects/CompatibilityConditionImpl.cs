/*
 * Base for compatibility conditions in the object API, sitting between ConditionImpl and the
 * element and property-value variants. It adds the read-only LinkDefinitionEnd reference and the
 * ComparingConditions collection. It also queues an event when LinkDefinitionEnd changes. Like the
 * other implementations, each override asks the base class first and handles its own indices only
 * when that returns false.
 */
using Welletec.Polynom.Api.Metadata.Meta;
using Welletec.Polynom.Api.Metadata.Metas;
using Welletec.Polynom.Api.Service.Implementations.Interfaces;
using Welletec.Polynom.Api.Service.Internal;
using Welletec.Polynom.Wrapper.FullMdm.Interfaces;

namespace Welletec.Polynom.Api.Service.Implementations.Objects;

internal abstract class CompatibilityConditionImpl : ConditionImpl, ICompatibilityConditionImpl
{
    internal CompatibilityConditionImpl(ObjectManager objectManager, ApiObjectMeta apiObjectMeta, ICompatibilityCondition fullMdmCompatibilityCondition)
        : base(objectManager, apiObjectMeta, fullMdmCompatibilityCondition)
    {
        CompatibilityCondition = fullMdmCompatibilityCondition;
    }

    public ICompatibilityCondition CompatibilityCondition { get; }

    public override bool ExecuteOperation(Operations.SyncOverAsyncOperationImpl operationImpl, byte index)
    {
        if (base.ExecuteOperation(operationImpl, index))
            return true;

        return false;
    }

    public override bool GetMemberCollection(Operations.AsyncOperationImpl operationImpl, byte index, ApiObjectIdentifier collectionId)
    {
        if (base.GetMemberCollection(operationImpl, index, collectionId))
            return true;

        if (Meta.CompatibilityCondition.ComparingConditions.Match(index))
            return (new Collections.CollectionImpl(ObjectManager, ObjectManager.PropertiesModelRegistry, this, CompatibilityCondition.ComparingConditions, collectionId)).IsAlive();

        return false;
    }

    protected override bool GetValue(byte index, out object? value)
    {
        if (base.GetValue(index, out value))
            return true;

        if (Meta.CompatibilityCondition.LinkDefinitionEnd.Match(index))
        {
            // The reference is returned as API object data, not as the wrapped object.
            value = ObjectManager.GetApiObjectData(CompatibilityCondition.LinkDefinitionEnd);
            return true;
        }

        return false;
    }

    /// <summary>
    /// Nothing here is writable, so any index not taken by ConditionImpl returns false.
    /// </summary>
    protected override bool SetValue(byte index, object value)
    {
        if (base.SetValue(index, value))
            return true;

        return false;
    }

    protected override void ProcessPropertyChangedEvent(Common.Subscriptions.IPublisher publisher, string propertyName)
    {
        base.ProcessPropertyChangedEvent(publisher, propertyName);

        // Only LinkDefinitionEnd queues an event at this level, and other names are left to the
        // base class.
        switch (propertyName)
        {
            case nameof(Welletec.Polynom.Api.ICompatibilityCondition.LinkDefinitionEnd):
                EnqueuePropertyEvent(Meta.CompatibilityCondition.LinkDefinitionEnd);
                break;
        }
    }
}
