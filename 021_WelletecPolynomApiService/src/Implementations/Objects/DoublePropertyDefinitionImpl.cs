/*
 * Exposes a double-valued property definition from the full MDM layer through the API's
 * index-based operation and property dispatch. Each entry point (ExecuteOperation, GetValue,
 * SetValue, ProcessPropertyChangedEvent) first defers to the base class and handles an index here
 * only if the base did not. An operation is handled by reading its positional parameters from the
 * SyncOverAsyncOperationImpl, calling the matching overload on the wrapped definition, and
 * converting the returned object to API data through ObjectManager. Reads and writes of
 * MeasureEntity and the changeable Name work the same way, and MeasureEntity change notifications
 * are forwarded as queued API property events.
 */
using Welletec.Polynom.Api.DataContract.Objects;
using Welletec.Polynom.Api.Metadata;
using Welletec.Polynom.Api.Metadata.Base;
using Welletec.Polynom.Api.Metadata.Meta;
using Welletec.Polynom.Api.Service.Implementations.Interfaces;
using Welletec.Polynom.Api.Service.Implementations.Operations;
using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Api;
using Welletec.Polynom.Wrapper.FullMdm.Interfaces;
using Welletec.Polynom.Api.Service.Internal;

namespace Welletec.Polynom.Api.Service.Implementations.Objects;

/// <summary>
/// Adds the double-specific operations and the MeasureEntity property on top of the generic
/// property-definition handling inherited from PropertyDefinitionImpl.
/// </summary>
internal class DoublePropertyDefinitionImpl : PropertyDefinitionImpl, IDoublePropertyDefinitionImpl
{
    /// <summary>
    /// The base receives Meta.DoublePropertyDefinition, so inherited dispatch uses this type's
    /// metadata; the same wrapped object is also kept under its double-specific interface.
    /// </summary>
    internal DoublePropertyDefinitionImpl(Internal.ObjectManager objectManager, IDoublePropertyDefinition fullMdmDoublePropertyDefinition)
        : base(objectManager, Meta.DoublePropertyDefinition, fullMdmDoublePropertyDefinition) =>
        DoublePropertyDefinition = fullMdmDoublePropertyDefinition;

    /// <summary>
    /// Typed reference to the object passed to the base constructor, used so the double-only
    /// overloads can be called without casting.
    /// </summary>
    public IDoublePropertyDefinition DoublePropertyDefinition { get; }

    /// <summary>
    /// Returns true once an operation index is handled and false when no branch matches, so the
    /// caller can tell unhandled indexes apart. Inherited operations are tried first, so an index
    /// the base recognises never reaches the branches below.
    /// </summary>
    public override bool ExecuteOperation(SyncOverAsyncOperationImpl operationImpl, byte index)
    {
        if (base.ExecuteOperation(operationImpl, index))
            return true;

        if (Meta.DoublePropertyDefinition.CreateDoublePropertyValueDataByValueAndMeasureUnit.Match(index))
        {
            // Parameters are read by position in the order the operation declares them; here the
            // value is position 0 and the measure unit position 1.
            double value = operationImpl.GetParam<double>(0);
            // A missing measure unit parameter makes the ?. chain yield null, so the wrapped
            // method receives a null unit rather than this line throwing.
            var measureUnit = operationImpl.GetParamImpl<MeasureUnitImpl>(1)?.MeasureUnit;

            // The created value data is turned into ApiObjectData by ObjectManager before
            // ReturnResult hands it back as the operation result.
            return operationImpl.ReturnResult(ObjectManager.GetApiObjectData(DoublePropertyDefinition.CreateDoublePropertyValueData(value, measureUnit)));
        }

        // Range form: two doubles and the unit, in the order min, max, unit at positions 0, 1, 2.
        if (Meta.DoublePropertyDefinition.CreateDoublePropertyValueDataByMinValueAndMaxValueAndMeasureUnit.Match(index))
        {
            double minValue = operationImpl.GetParam<double>(0);
            double maxValue = operationImpl.GetParam<double>(1);
            var measureUnit = operationImpl.GetParamImpl<MeasureUnitImpl>(2)?.MeasureUnit;

            return operationImpl.ReturnResult(ObjectManager.GetApiObjectData(DoublePropertyDefinition.CreateDoublePropertyValueData(minValue, maxValue, measureUnit)));
        }

        // Tolerance form: the nominal value, then lower and upper tolerance, with the unit last at
        // position 3.
        if (Meta.DoublePropertyDefinition.CreateDoublePropertyValueDataByValueAndLowerToleranceAndUpperToleranceAndMeasureUnit.Match(index))
        {
            double value = operationImpl.GetParam<double>(0);
            double lowerTolerance = operationImpl.GetParam<double>(1);
            double upperTolerance = operationImpl.GetParam<double>(2);
            var measureUnit = operationImpl.GetParamImpl<MeasureUnitImpl>(3)?.MeasureUnit;

            return operationImpl.ReturnResult(ObjectManager.GetApiObjectData(DoublePropertyDefinition.CreateDoublePropertyValueData(value, lowerTolerance, upperTolerance, measureUnit)));
        }

        // The mode travels as a byte and is cast to DoublePropertyMode before the call; with
        // (mode, value, min, max, unit) the unit sits at position 4.
        if (Meta.DoublePropertyDefinition.CreateDoublePropertyValueDataByModeAndValueAndMinValueAndMaxValueAndMeasureUnit.Match(index))
        {
            byte mode = operationImpl.GetParam<byte>(0);
            double value = operationImpl.GetParam<double>(1);
            double minValue = operationImpl.GetParam<double>(2);
            double maxValue = operationImpl.GetParam<double>(3);
            var measureUnit = operationImpl.GetParamImpl<MeasureUnitImpl>(4)?.MeasureUnit;

            return operationImpl.ReturnResult(ObjectManager.GetApiObjectData(DoublePropertyDefinition.CreateDoublePropertyValueData((DoublePropertyMode)mode, value, minValue, maxValue, measureUnit)));
        }

        // Both references are validated before their wrapped objects are read, and null is passed
        // on as null. The result of the async change is converted with GetData rather than
        // GetApiObjectData.
        if (Meta.DoublePropertyDefinition.ChangeMeasureEntityAsyncByMeasureEntityAndMeasureUnit.Match(index))
        {
            var measureEntityImpl = operationImpl.GetParamImpl<MeasureEntityImpl>(0);
            measureEntityImpl.EnsureValidOrNull(nameof(measureEntityImpl));
            var measureEntity = measureEntityImpl?.MeasureEntity;

            var measureUnitImpl = operationImpl.GetParamImpl<MeasureUnitImpl>(1);
            measureUnitImpl.EnsureValidOrNull(nameof(measureUnitImpl));
            var measureUnit = measureUnitImpl?.MeasureUnit;

            return operationImpl.ReturnResult(ObjectManager.GetData(DoublePropertyDefinition.ChangeMeasureEntityAsync(measureEntity, measureUnit)));
        }

        // Owner and contract are validated only when present; if either is null, null is passed to
        // the wrapped assignment. The created value is returned as API data.
        if (Meta.DoublePropertyDefinition.AssignDoublePropertyValueByOwnerAndContractAndValueAndMeasureUnit.Match(index))
        {
            var ownerImpl = operationImpl.GetParamImpl<IPropertyValueOwnerImpl>(0);
            ownerImpl?.EnsureValidOrNull("owner");
            var contractImpl = operationImpl.GetParamImpl<IContractImpl>(1);
            contractImpl?.EnsureValidOrNull("contract");
            double value = operationImpl.GetParam<double>(2);
            var measureUnit = operationImpl.GetParamImpl<MeasureUnitImpl>(3)?.MeasureUnit;

            return operationImpl.ReturnResult(ObjectManager.GetApiObjectData(DoublePropertyDefinition.AssignDoublePropertyValue(ownerImpl?.PropertyValueOwner, contractImpl?.Contract, value, measureUnit)));
        }

        // In every WideOperation variant the operation occupies position 0, shifting the owner,
        // contract and values one place right compared with the plain variant. These variants
        // return no result: the assignment is made and ReturnVoid reports completion.
        if (Meta.DoublePropertyDefinition.AssignDoublePropertyValueByWideOperationAndOwnerAndContractAndValueAndMeasureUnit.Match(index))
        {
            var operation = operationImpl.GetParam<IWideOperation>(0);
            var ownerImpl = operationImpl.GetParamImpl<IPropertyValueOwnerImpl>(1);
            ownerImpl?.EnsureValidOrNull("owner");
            var contractImpl = operationImpl.GetParamImpl<IContractImpl>(2);
            contractImpl?.EnsureValidOrNull("contract");
            double value = operationImpl.GetParam<double>(3);
            var measureUnit = operationImpl.GetParamImpl<MeasureUnitImpl>(4)?.MeasureUnit;

            DoublePropertyDefinition.AssignDoublePropertyValue(operation, ownerImpl?.PropertyValueOwner, contractImpl?.Contract, value, measureUnit);

            return operationImpl.ReturnVoid();
        }

        // Same as the owner/contract/value branch but with min and max at positions 2 and 3 and
        // the unit at 4.
        if (Meta.DoublePropertyDefinition.AssignDoublePropertyValueByOwnerAndContractAndMinValueAndMaxValueAndMeasureUnit.Match(index))
        {
            var ownerImpl = operationImpl.GetParamImpl<IPropertyValueOwnerImpl>(0);
            ownerImpl?.EnsureValidOrNull("owner");
            var contractImpl = operationImpl.GetParamImpl<IContractImpl>(1);
            contractImpl?.EnsureValidOrNull("contract");
            double minValue = operationImpl.GetParam<double>(2);
            double maxValue = operationImpl.GetParam<double>(3);
            var measureUnit = operationImpl.GetParamImpl<MeasureUnitImpl>(4)?.MeasureUnit;

            return operationImpl.ReturnResult(ObjectManager.GetApiObjectData(DoublePropertyDefinition.AssignDoublePropertyValue(ownerImpl?.PropertyValueOwner, contractImpl?.Contract, minValue, maxValue, measureUnit)));
        }

        // WideOperation range variant: operation, owner, contract, min, max, unit at positions 0
        // to 5; nothing is returned.
        if (Meta.DoublePropertyDefinition.AssignDoublePropertyValueByWideOperationAndOwnerAndContractAndMinValueAndMaxValueAndMeasureUnit.Match(index))
        {
            var operation = operationImpl.GetParam<IWideOperation>(0);
            var ownerImpl = operationImpl.GetParamImpl<IPropertyValueOwnerImpl>(1);
            ownerImpl?.EnsureValidOrNull("owner");
            var contractImpl = operationImpl.GetParamImpl<IContractImpl>(2);
            contractImpl?.EnsureValidOrNull("contract");
            double minValue = operationImpl.GetParam<double>(3);
            double maxValue = operationImpl.GetParam<double>(4);
            var measureUnit = operationImpl.GetParamImpl<MeasureUnitImpl>(5)?.MeasureUnit;

            DoublePropertyDefinition.AssignDoublePropertyValue(operation, ownerImpl?.PropertyValueOwner, contractImpl?.Contract, minValue, maxValue, measureUnit);

            return operationImpl.ReturnVoid();
        }

        // Tolerance assignment: value, lower and upper tolerance at positions 2 to 4, unit at 5.
        if (Meta.DoublePropertyDefinition.AssignDoublePropertyValueByOwnerAndContractAndValueAndLowerToleranceAndUpperToleranceAndMeasureUnit.Match(index))
        {
            var ownerImpl = operationImpl.GetParamImpl<IPropertyValueOwnerImpl>(0);
            ownerImpl?.EnsureValidOrNull("owner");
            var contractImpl = operationImpl.GetParamImpl<IContractImpl>(1);
            contractImpl?.EnsureValidOrNull("contract");
            double value = operationImpl.GetParam<double>(2);
            double lowerTolerance = operationImpl.GetParam<double>(3);
            double upperTolerance = operationImpl.GetParam<double>(4);
            var measureUnit = operationImpl.GetParamImpl<MeasureUnitImpl>(5)?.MeasureUnit;

            return operationImpl.ReturnResult(ObjectManager.GetApiObjectData(DoublePropertyDefinition.AssignDoublePropertyValue(ownerImpl?.PropertyValueOwner, contractImpl?.Contract, value, lowerTolerance, upperTolerance, measureUnit)));
        }

        // Mode assignment: the byte mode at position 2 is cast to DoublePropertyMode, followed by
        // value, min, max and the unit at position 6.
        if (Meta.DoublePropertyDefinition.AssignDoublePropertyValueByOwnerAndContractAndModeAndValueAndMinValueAndMaxValueAndMeasureUnit.Match(index))
        {
            var ownerImpl = operationImpl.GetParamImpl<IPropertyValueOwnerImpl>(0);
            ownerImpl?.EnsureValidOrNull("owner");
            var contractImpl = operationImpl.GetParamImpl<IContractImpl>(1);
            contractImpl?.EnsureValidOrNull("contract");
            byte mode = operationImpl.GetParam<byte>(2);
            double value = operationImpl.GetParam<double>(3);
            double minValue = operationImpl.GetParam<double>(4);
            double maxValue = operationImpl.GetParam<double>(5);
            var measureUnit = operationImpl.GetParamImpl<MeasureUnitImpl>(6)?.MeasureUnit;

            return operationImpl.ReturnResult(ObjectManager.GetApiObjectData(DoublePropertyDefinition.AssignDoublePropertyValue(ownerImpl?.PropertyValueOwner, contractImpl?.Contract, (DoublePropertyMode)mode, value, minValue, maxValue, measureUnit)));
        }

        // WideOperation tolerance variant: each value position is one higher than in the plain
        // tolerance branch, ending with the unit at 6.
        if (Meta.DoublePropertyDefinition.AssignDoublePropertyValueByWideOperationAndOwnerAndContractAndValueAndLowerToleranceAndUpperToleranceAndMeasureUnit.Match(index))
        {
            var operation = operationImpl.GetParam<IWideOperation>(0);
            var ownerImpl = operationImpl.GetParamImpl<IPropertyValueOwnerImpl>(1);
            ownerImpl?.EnsureValidOrNull("owner");
            var contractImpl = operationImpl.GetParamImpl<IContractImpl>(2);
            contractImpl?.EnsureValidOrNull("contract");
            double value = operationImpl.GetParam<double>(3);
            double lowerTolerance = operationImpl.GetParam<double>(4);
            double upperTolerance = operationImpl.GetParam<double>(5);
            var measureUnit = operationImpl.GetParamImpl<MeasureUnitImpl>(6)?.MeasureUnit;

            DoublePropertyDefinition.AssignDoublePropertyValue(operation, ownerImpl?.PropertyValueOwner, contractImpl?.Contract, value, lowerTolerance, upperTolerance, measureUnit);

            return operationImpl.ReturnVoid();
        }

        // WideOperation mode variant with the longest parameter list: operation, owner, contract,
        // mode, value, min, max, unit at positions 0 to 7.
        if (Meta.DoublePropertyDefinition.AssignDoublePropertyValueByWideOperationAndOwnerAndContractAndModeAndValueAndMinValueAndMaxValueAndMeasureUnit.Match(index))
        {
            var operation = operationImpl.GetParam<IWideOperation>(0);
            var ownerImpl = operationImpl.GetParamImpl<IPropertyValueOwnerImpl>(1);
            ownerImpl?.EnsureValidOrNull("owner");
            var contractImpl = operationImpl.GetParamImpl<IContractImpl>(2);
            contractImpl?.EnsureValidOrNull("contract");
            byte mode = operationImpl.GetParam<byte>(3);
            double value = operationImpl.GetParam<double>(4);
            double minValue = operationImpl.GetParam<double>(5);
            double maxValue = operationImpl.GetParam<double>(6);
            var measureUnit = operationImpl.GetParamImpl<MeasureUnitImpl>(7)?.MeasureUnit;

            DoublePropertyDefinition.AssignDoublePropertyValue(operation, ownerImpl?.PropertyValueOwner, contractImpl?.Contract, (DoublePropertyMode)mode, value, minValue, maxValue, measureUnit);

            return operationImpl.ReturnVoid();
        }

        // Assigns a pre-built value instead of raw numbers, so the third parameter arrives as
        // ApiObjectData rather than an impl reference.
        if (Meta.DoublePropertyDefinition.AssignDoublePropertyValueByOwnerAndContractAndData.Match(index))
        {
            var ownerImpl = operationImpl.GetParamImpl<IPropertyValueOwnerImpl>(0);
            ownerImpl?.EnsureValidOrNull("owner");
            var contractImpl = operationImpl.GetParamImpl<IContractImpl>(1);
            contractImpl?.EnsureValidOrNull("contract");
            var dataApiObjectData = operationImpl.GetParam<ApiObjectData>(2);
            // forceCreate: true asks ObjectManager to build the impl from the data if none exists
            // yet; a null result leaves data null.
            var data = ObjectManager.GetObjectImpl<DoublePropertyValueImpl>(dataApiObjectData, forceCreate: true)?.DoublePropertyValue;
            (data as IApiObject)?.EnsureValidOrNull(nameof(data));

            // The wrapped object's own assignment overload receives the resolved value data; any
            // validation beyond the null check above is up to that call.
            return operationImpl.ReturnResult(ObjectManager.GetApiObjectData(DoublePropertyDefinition.AssignDoublePropertyValue(ownerImpl?.PropertyValueOwner, contractImpl?.Contract, data)));
        }

        // The four creators below each build one specific kind of value data (simple, range,
        // tolerance, number in range) instead of choosing by overload.
        if (Meta.DoublePropertyDefinition.CreateDoublePropertyValueSimpleDataByValueAndMeasureUnit.Match(index))
        {
            double value = operationImpl.GetParam<double>(0);
            var measureUnit = operationImpl.GetParamImpl<MeasureUnitImpl>(1)?.MeasureUnit;

            return operationImpl.ReturnResult(ObjectManager.GetApiObjectData(DoublePropertyDefinition.CreateDoublePropertyValueSimpleData(value, measureUnit)));
        }

        // Range data: min at position 0, max at 1, unit at 2.
        if (Meta.DoublePropertyDefinition.CreateDoublePropertyValueRangeDataByMinValueAndMaxValueAndMeasureUnit.Match(index))
        {
            double minValue = operationImpl.GetParam<double>(0);
            double maxValue = operationImpl.GetParam<double>(1);
            var measureUnit = operationImpl.GetParamImpl<MeasureUnitImpl>(2)?.MeasureUnit;

            return operationImpl.ReturnResult(ObjectManager.GetApiObjectData(DoublePropertyDefinition.CreateDoublePropertyValueRangeData(minValue, maxValue, measureUnit)));
        }

        // Tolerance data: value, lower tolerance, upper tolerance, unit at positions 0 to 3.
        if (Meta.DoublePropertyDefinition.CreateDoublePropertyValueToleranceDataByValueAndLowerToleranceAndUpperToleranceAndMeasureUnit.Match(index))
        {
            double value = operationImpl.GetParam<double>(0);
            double lowerTolerance = operationImpl.GetParam<double>(1);
            double upperTolerance = operationImpl.GetParam<double>(2);
            var measureUnit = operationImpl.GetParamImpl<MeasureUnitImpl>(3)?.MeasureUnit;

            return operationImpl.ReturnResult(ObjectManager.GetApiObjectData(DoublePropertyDefinition.CreateDoublePropertyValueToleranceData(value, lowerTolerance, upperTolerance, measureUnit)));
        }

        // Number-in-range data combines a value with its bounds: value, min, max, unit at
        // positions 0 to 3.
        if (Meta.DoublePropertyDefinition.CreateDoublePropertyValueNumberInRangeDataByValueAndMinValueAndMaxValueAndMeasureUnit.Match(index))
        {
            double value = operationImpl.GetParam<double>(0);
            double minValue = operationImpl.GetParam<double>(1);
            double maxValue = operationImpl.GetParam<double>(2);
            var measureUnit = operationImpl.GetParamImpl<MeasureUnitImpl>(3)?.MeasureUnit;

            return operationImpl.ReturnResult(ObjectManager.GetApiObjectData(DoublePropertyDefinition.CreateDoublePropertyValueNumberInRangeData(value, minValue, maxValue, measureUnit)));
        }

        // No branch matched this index, so false tells the caller the operation is not handled by
        // this class.
        return false;
    }

    /// <summary>
    /// Only MeasureEntity is added here; every other index is left to the base, and false with the
    /// out value as set by the base means the index is unknown.
    /// </summary>
    protected override bool GetValue(byte index, out object? value)
    {
        if (base.GetValue(index, out value))
            return true;

        if (Meta.DoublePropertyDefinition.MeasureEntity.Match(index))
        {
            // The entity is returned as ApiObjectData, the same conversion used for operation
            // results.
            value = ObjectManager.GetApiObjectData(DoublePropertyDefinition.MeasureEntity);
            return true;
        }

        return false;
    }

    /// <summary>
    /// Returns true when the index names a property this class or its base writes, including when
    /// the new value equals the current one.
    /// </summary>
    protected override bool SetValue(byte index, object? value)
    {
        if (base.SetValue(index, value))
            return true;

        if (Meta.DoublePropertyDefinition.MeasureEntity.Match(index))
        {
            var oldValue = DoublePropertyDefinition.MeasureEntity;
            // The incoming value must be ApiObjectData or null; any other type makes the cast
            // throw. forceCreate: true resolves data that has no impl yet.
            var newValue = ObjectManager.GetObjectImpl<IMeasureEntityImpl>((ApiObjectData?)value, true)?.MeasureEntity;
            // Reference equality means the setter is skipped only when the very same entity
            // instance is supplied again; a different instance is always written.
            if (ReferenceEquals(oldValue, newValue))
                return true;

            DoublePropertyDefinition.MeasureEntity = newValue;

            return true;
        }

        // Name comes from a shared interface, so its metadata entry is matched against this type's
        // metadata together with the index.
        if (Meta.IntfAbleToHaveChangeableName.Name.Match(Meta.DoublePropertyDefinition, index))
        {
            // The explicit interface cast reaches Name as IAbleToHaveChangeableName, both for
            // reading here and for writing below.
            var oldValue = ((IAbleToHaveChangeableName)DoublePropertyDefinition).Name;
            var newValue = (string?)value;
            // String == compares contents, so an equal name, or null against null, skips the write
            // but still reports the index as handled.
            if (oldValue == newValue)
                return true;

            ((IAbleToHaveChangeableName)DoublePropertyDefinition).Name = newValue;

            return true;
        }

        return false;
    }

    /// <summary>
    /// Runs for change notifications from the wrapped object; the base processes its own property
    /// names first.
    /// </summary>
    protected override void ProcessPropertyChangedEvent(IPublisher publisher, string propertyName)
    {
        base.ProcessPropertyChangedEvent(publisher, propertyName);

        // Only a MeasureEntity change is translated here, into an event for the matching API
        // property index; other names get no extra handling in this class.
        if (propertyName == nameof(IDoublePropertyDefinition.MeasureEntity))
        {
            EnqueuePropertyEvent(Meta.DoublePropertyDefinition.MeasureEntity);
        }
    }
}
