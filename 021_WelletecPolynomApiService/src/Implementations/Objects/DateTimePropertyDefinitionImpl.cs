/*
 * Adapts a wrapped date-time property definition to index-based dispatch. ExecuteOperation matches
 * an operation signature index against metadata, reads positional parameters, unwraps API objects
 * to the wrapped objects they hold, calls the wrapped definition and returns any resulting object
 * as API object data. SetValue lets callers rename the definition. In both methods the base class
 * runs first, so any index it claims never reaches the checks here.
 */
using Welletec.Polynom.Api.Service.Implementations.Operations;
using Welletec.Polynom.Api.DataContract.Objects;
using Welletec.Polynom.Api.Metadata.Meta;
using Welletec.Polynom.Api.Service.Internal;
using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Wrapper.FullMdm.Interfaces;

namespace Welletec.Polynom.Api.Service.Implementations.Objects;

internal class DateTimePropertyDefinitionImpl : PropertyDefinitionImpl, Interfaces.IDateTimePropertyDefinitionImpl
{
    /// <summary>
    /// Конструктор объекта.
    /// </summary>
    /// <param name="objectManager">Объект objectManager.</param>
    /// <param name="fullMdmDateTimePropertyDefinition">Объект для маппинга.</param>
    internal DateTimePropertyDefinitionImpl(ObjectManager objectManager,
        IDateTimePropertyDefinition fullMdmDateTimePropertyDefinition) : base(objectManager,
        Meta.DateTimePropertyDefinition,
        fullMdmDateTimePropertyDefinition)
    {
        DateTimePropertyDefinition = fullMdmDateTimePropertyDefinition;
    }

    /// <inheritdoc />
    public IDateTimePropertyDefinition DateTimePropertyDefinition { get; }

    #region Operations

    /// <summary>
    /// Проверить, доступен ли компонент для выполнения операции, вызвать ее и/или каким-либо образом изменить modelData.
    /// </summary>
    /// <param name="operationImpl">операция, которую нужно выполнить.</param>
    /// <param name="index">Сигнатурный индекс операции.</param>
    /// <returns>true, если проверка пройдена.</returns>
    public override bool ExecuteOperation(SyncOverAsyncOperationImpl operationImpl, byte index)
    {
        // Only indexes the base class does not handle fall through to the date-time operations
        // below.
        if (base.ExecuteOperation(operationImpl, index))
            return true;

        if (Meta.DateTimePropertyDefinition.AssignDateTimePropertyValueByOwnerAndContractAndValueAndUseTime.Match(index))
        {
            // Parameter positions are fixed by the signature: owner 0, contract 1, value 2,
            // useTime 3. A null owner or contract is passed on as null; a non-null one is
            // validated first.
            var owner = operationImpl.GetParamImpl<Interfaces.IPropertyValueOwnerImpl>(0);
            owner?.EnsureValidOrNull(nameof(owner));

            var contract = operationImpl.GetParamImpl<Interfaces.IContractImpl>(1);
            contract?.EnsureValidOrNull(nameof(contract));

            var value = operationImpl.GetParam<DateTime>(2);
            var useTime = operationImpl.GetParam<bool>(3);

            // The object returned by the wrapped call is turned into API object data for the
            // caller.
            return operationImpl.ReturnResult(
                ObjectManager.GetApiObjectData(DateTimePropertyDefinition.AssignDateTimePropertyValue(owner?.PropertyValueOwner,
                    contract?.Contract,
                    value,
                    useTime)));
        }

        // This variant takes a leading wide operation, so every other parameter shifts one
        // position right, and it returns no result.
        if (Meta.DateTimePropertyDefinition.AssignDateTimePropertyValueByWideOperationAndOwnerAndContractAndValueAndUseTime.Match(index))
        {
            // The wide operation is passed on as read, without the validity check applied to owner
            // and contract.
            var operation = operationImpl.GetParam<IWideOperation>(0);
            var owner = operationImpl.GetParamImpl<Interfaces.IPropertyValueOwnerImpl>(1);
            owner?.EnsureValidOrNull(nameof(owner));

            var contract = operationImpl.GetParamImpl<Interfaces.IContractImpl>(2);
            contract?.EnsureValidOrNull(nameof(contract));

            var value = operationImpl.GetParam<DateTime>(3);
            var useTime = operationImpl.GetParam<bool>(4);

            DateTimePropertyDefinition.AssignDateTimePropertyValue(operation, owner?.PropertyValueOwner, contract?.Contract,
                value,
                useTime);
            return operationImpl.ReturnVoid();
        }

        if (Meta.DateTimePropertyDefinition.AssignDateTimePropertyValueByOwnerAndContractAndData.Match(index))
        {
            var owner = operationImpl.GetParamImpl<Interfaces.IPropertyValueOwnerImpl>(0);
            owner?.EnsureValidOrNull(nameof(owner));

            var contract = operationImpl.GetParamImpl<Interfaces.IContractImpl>(1);
            contract?.EnsureValidOrNull(nameof(contract));

            // The value data arrives as a reference to an existing API object and is resolved
            // through the object manager; if no DateTimePropertyValueImpl is found, data stays
            // null and is passed on as null.
            var dataRef = operationImpl.GetParam<ApiObjectData>(2);
            IDateTimePropertyValueData? data =
                ObjectManager.GetObjectImpl<DateTimePropertyValueImpl>(dataRef, true)?.DateTimePropertyValue;
            (data as IApiObject)?.EnsureValidOrNull(nameof(data));
            return operationImpl.ReturnResult(
                ObjectManager.GetApiObjectData(DateTimePropertyDefinition.AssignDateTimePropertyValue(owner?.PropertyValueOwner,
                    contract?.Contract, data)));
        }

        // Creates standalone value data from a raw date-time and flag, with no owner or contract
        // involved.
        if (Meta.DateTimePropertyDefinition.CreateDateTimePropertyValueDataByValueAndUseTime.Match(index))
        {
            var value = operationImpl.GetParam<DateTime>(0);
            var useTime = operationImpl.GetParam<bool>(1);
            return operationImpl.ReturnResult(ObjectManager.GetApiObjectData(DateTimePropertyDefinition.CreateDateTimePropertyValueData(value, useTime)));
        }

        // No index matched, so the caller learns this object does not support the operation.
        return false;
    }

    #endregion

    #region Property accessors

    /// <summary>
    /// Попробовать установить значение свойства объекта.
    /// </summary>
    /// <param name="index">Сигнатурный индекс свойства.</param>
    /// <param name="value">Новое значение свойства.</param>
    /// <returns>true, если свойство поддерживается и было успешно установлено.</returns>
    protected override bool SetValue(byte index, object? value)
    {
        if (base.SetValue(index, value))
            return true;
        // Name is matched through the changeable-name interface metadata, scoped to this type.
        if (Meta.IntfAbleToHaveChangeableName.Name.Match(Meta.DateTimePropertyDefinition, index))
        {
            // The write happens only when the new name differs, so setting an equal name leaves
            // the wrapped object untouched.
            if (DateTimePropertyDefinition.Name != (string?)value!)
                DateTimePropertyDefinition.Name = (string?)value;
            // Returns true even when nothing was written, because the property itself is
            // supported.
            return true;
        }

        // The index is not a property this class can set.
        return false;
    }

    #endregion
}
