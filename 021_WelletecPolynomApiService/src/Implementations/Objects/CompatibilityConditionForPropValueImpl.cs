/*
 * Object API view of a compatibility condition that holds one property value. Beyond the members
 * of CompatibilityConditionImpl, it answers two operations: reading the property definition and
 * assigning the value from caller-supplied data. It also serves the ComparingConditions
 * collection. Reads, writes and change events add nothing of their own and pass straight to the
 * base class, which gets the first chance at any index.
 */
using Welletec.Polynom.Api.Metadata.Meta;
using Welletec.Polynom.Api.Service.Implementations.Interfaces;
using Welletec.Polynom.Api.Service.Internal;
using Welletec.Polynom.Wrapper.FullMdm.Interfaces;

namespace Welletec.Polynom.Api.Service.Implementations.Objects;

internal class CompatibilityConditionForPropValueImpl : CompatibilityConditionImpl, ICompatibilityConditionForPropValueImpl
{
    internal CompatibilityConditionForPropValueImpl(ObjectManager objectManager, ICompatibilityConditionForPropValue fullMdmCompatibilityConditionForPropValue)
        : base(objectManager, Meta.CompatibilityConditionForPropValue, fullMdmCompatibilityConditionForPropValue)
    {
        CompatibilityConditionForPropValue = fullMdmCompatibilityConditionForPropValue;
    }

    /// <summary>
    /// The same wrapped object that is passed to the base constructor. PropertyValueOwner and
    /// SinglePropertyValueOwner return it directly.
    /// </summary>
    public ICompatibilityConditionForPropValue CompatibilityConditionForPropValue { get; }

    public IPropertyValueOwner PropertyValueOwner => CompatibilityConditionForPropValue;
    /// <summary>
    /// Unlike the other owner views, this one is obtained through GetWrapper rather than being the
    /// wrapped object itself.
    /// </summary>
    public Wrapper.Properties.Extensions.Model.Ownership.IPropertyValueOwner ModelPropertyValueOwner => CompatibilityConditionForPropValue.GetWrapper<Wrapper.Properties.Extensions.Model.Ownership.IPropertyValueOwner>();

    public ISinglePropertyValueOwner SinglePropertyValueOwner => CompatibilityConditionForPropValue;

    public override bool ExecuteOperation(Operations.SyncOverAsyncOperationImpl operationImpl, byte index)
    {
        if (base.ExecuteOperation(operationImpl, index))
            return true;

        if (Meta.IntfSinglePropertyValueOwner.GetPropertyDefinition.Match(index))
            return operationImpl.ReturnResult(ObjectManager.GetApiObjectData(SinglePropertyValueOwner.GetPropertyDefinition()));

        if (Meta.IntfSinglePropertyValueOwner.AssignPropertyValueByData.Match(index))
        {
            // Null when parameter 0 is null, in which case AssignPropertyValue receives null.
            IPropertyValueData? propValueData = default;
            var apiPropValueData = operationImpl.GetParam<DataContract.Objects.ApiPropValueData?>(0);
            if (apiPropValueData != null)
            {
                // The property definition for the proxy comes from this condition itself through
                // GetWrapperPropertyDefinition. The data also records whether ValueData was sent
                // and carries the caller's hash and signature.
                var proxy = PropertyValueImpl.CreatePropertyValueProxy(ObjectManager, GetWrapperPropertyDefinition(operationImpl), apiPropValueData);
                propValueData = ObjectManager.FullMdmFactory.CreatePropertyValueData(proxy, apiPropValueData.ValueData != null, apiPropValueData.Hash.Hash, apiPropValueData.Hash.Signature);
            }
            // Returns the assigned value, converted to API object data, as the operation result.
            return operationImpl.ReturnResult(ObjectManager.GetApiObjectData(SinglePropertyValueOwner.AssignPropertyValue(propValueData)));
        }

        return false;
    }

    public override bool GetMemberCollection(Operations.AsyncOperationImpl operationImpl, byte index, ApiObjectIdentifier collectionId)
    {
        // CompatibilityConditionImpl already matches CompatibilityCondition.ComparingConditions,
        // so the branch below runs only for an index that the base did not claim.
        if (base.GetMemberCollection(operationImpl, index, collectionId))
            return true;

        if (Meta.CompatibilityConditionForPropValue.ComparingConditions.Match(index))
            return (new Collections.CollectionImpl(ObjectManager, ObjectManager.PropertiesModelRegistry, this, CompatibilityConditionForPropValue.ComparingConditions, collectionId)).IsAlive();

        return false;
    }

    protected override bool GetValue(byte index, out object? value)
    {
        if (base.GetValue(index, out value))
            return true;

        return false;
    }

    protected override bool SetValue(byte index, object value)
    {
        if (base.SetValue(index, value))
            return true;

        return false;
    }

    protected override void ProcessPropertyChangedEvent(Common.Subscriptions.IPublisher publisher, string propertyName)
    {
        base.ProcessPropertyChangedEvent(publisher, propertyName);
    }

    /// <summary>
    /// Takes the single property definition of this condition and returns its wrapper-model
    /// definition.
    /// </summary>
    private Wrapper.Properties.Extensions.Model.PropertyDefinitions.IPropertyDefinition GetWrapperPropertyDefinition(Operations.SyncOverAsyncOperationImpl operationImpl)
    {
        return SinglePropertyValueOwner.GetPropertyDefinition().WrapperPropertyDefinition;
    }
}
