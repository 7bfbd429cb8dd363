/*
 * Exposes a wrapped comparing condition that holds one property value to the index-based object
 * API. Each override first hands the index to ComparingConditionImpl and tries its own members
 * only if that returns false, so the base class wins whenever both know an index. A false result
 * tells the caller that nothing here handled the index. Operations assign the single property
 * value or read its definition, and reads return the value as API object data. Change
 * notifications from the wrapped object become queued property events.
 */
using Welletec.Polynom.Api.Metadata.Meta;
using Welletec.Polynom.Api.Metadata.Metas;
using Welletec.Polynom.Api.Service.Implementations.Interfaces;
using Welletec.Polynom.Api.Service.Internal;
using Welletec.Polynom.Wrapper.FullMdm.Interfaces;

namespace Welletec.Polynom.Api.Service.Implementations.Objects;

internal class ComparingConditionForPropValueImpl : ComparingConditionImpl, IComparingConditionForPropValueImpl
{
    internal ComparingConditionForPropValueImpl(ObjectManager objectManager, IComparingConditionForPropValue fullMdmComparingConditionForPropValue)
        : base(objectManager, Meta.ComparingConditionForPropValue, fullMdmComparingConditionForPropValue)
    {
        ComparingConditionForPropValue = fullMdmComparingConditionForPropValue;
    }

    /// <summary>
    /// The same wrapped object that is passed to the base constructor, kept under its more specific
    /// interface. PropertyValueOwner and SinglePropertyValueOwner return this object, while
    /// ModelPropertyValueOwner returns its wrapper-model counterpart.
    /// </summary>
    public IComparingConditionForPropValue ComparingConditionForPropValue { get; }

    public IPropertyValueOwner PropertyValueOwner => ComparingConditionForPropValue;
    public Wrapper.Properties.Extensions.Model.Ownership.IPropertyValueOwner ModelPropertyValueOwner => ComparingConditionForPropValue.WrapperComparingConditionForPropValue;

    public ISinglePropertyValueOwner SinglePropertyValueOwner => ComparingConditionForPropValue;

    public override bool ExecuteOperation(Operations.SyncOverAsyncOperationImpl operationImpl, byte index)
    {
        if (base.ExecuteOperation(operationImpl, index))
            return true;

        if (Meta.IntfSinglePropertyValueOwner.AssignPropertyValueByData.Match(index))
        {
            // Stays null when parameter 0 is null, so AssignPropertyValue then receives null
            // instead of built data.
            IPropertyValueData? propValueData = default;
            var apiPropValueData = operationImpl.GetParam<DataContract.Objects.ApiPropValueData?>(0);
            if (apiPropValueData != null)
            {
                // The proxy is built against the wrapper property definition of this condition. It
                // is then packed with a flag that says whether the caller sent value data at all,
                // plus the hash and signature the caller supplied.
                var proxy = PropertyValueImpl.CreatePropertyValueProxy(ObjectManager, GetWrapperPropertyDefinition(operationImpl), apiPropValueData);
                propValueData = ObjectManager.FullMdmFactory.CreatePropertyValueData(proxy, apiPropValueData.ValueData != null, apiPropValueData.Hash.Hash, apiPropValueData.Hash.Signature);
            }
            // The operation result is the assigned value, converted to API object data.
            return operationImpl.ReturnResult(ObjectManager.GetApiObjectData(SinglePropertyValueOwner.AssignPropertyValue(propValueData)));
        }

        if (Meta.IntfSinglePropertyValueOwner.GetPropertyDefinition.Match(index))
            return operationImpl.ReturnResult(ObjectManager.GetApiObjectData(SinglePropertyValueOwner.GetPropertyDefinition()));

        return false;
    }

    protected override bool GetValue(byte index, out object? value)
    {
        if (base.GetValue(index, out value))
            return true;

        if (Meta.ComparingConditionForPropValue.PropertyValue.Match(index))
        {
            value = ObjectManager.GetApiObjectData(ComparingConditionForPropValue.PropertyValue);
            return true;
        }

        return false;
    }

    /// <summary>
    /// Declares no writable members of its own, so every index goes to ComparingConditionImpl,
    /// which accepts only IsEnabled.
    /// </summary>
    protected override bool SetValue(byte index, object value)
    {
        if (base.SetValue(index, value))
            return true;

        return false;
    }

    protected override void ProcessPropertyChangedEvent(Common.Subscriptions.IPublisher publisher, string propertyName)
    {
        // Inherited property names are handled by the base first. Only PropertyValue adds an event
        // here, and other names pass through the switch with nothing queued.
        base.ProcessPropertyChangedEvent(publisher, propertyName);

        switch (propertyName)
        {
            case nameof(Welletec.Polynom.Api.IComparingConditionForPropValue.PropertyValue):
                EnqueuePropertyEvent(Meta.ComparingConditionForPropValue.PropertyValue);
                break;
        }
    }

    /// <summary>
    /// Reads the definition from the wrapper-model view of the condition, the same object that
    /// ModelPropertyValueOwner returns.
    /// </summary>
    private Wrapper.Properties.Extensions.Model.PropertyDefinitions.IPropertyDefinition GetWrapperPropertyDefinition(Operations.SyncOverAsyncOperationImpl operationImpl)
    {
        return ComparingConditionForPropValue.WrapperComparingConditionForPropValue.GetPropertyDefinition();
    }
}
