using Welletec.Polynom.Api.Service.Implementations.Operations;
using Welletec.Polynom.Api.Metadata.Meta;
using Welletec.Polynom.Api.Service.Internal;
using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Wrapper.FullMdm.Interfaces;

namespace Welletec.Polynom.Api.Service.Implementations.Objects;

/// <summary>
/// Adapter exposing a contract realization to API clients; property reads, writes and change events
/// are dispatched by signature index, with the base class handled first.
/// </summary>
internal class ContractRealizationImpl : ModelObjectImpl, Interfaces.IContractRealizationImpl
{
    /// <summary>
    /// Конструктор объекта.
    /// </summary>
    /// <param name="objectManager">Объект objectManager.</param>
    /// <param name="fullMdmContractRealization">Объект для маппинга.</param>
    internal ContractRealizationImpl(ObjectManager objectManager, IContractRealization fullMdmContractRealization) :
        base(objectManager, Meta.ContractRealization, fullMdmContractRealization, true)
    {
        ContractRealization = fullMdmContractRealization;
    }

    /// <inheritdoc />
    public IContractRealization ContractRealization { get; }

    #region Operations

    /// <summary>
    /// Проверить, доступен ли компонент для выполнения операции, вызвать ее и/или каким-либо образом изменить modelData.
    /// </summary>
    /// <param name="operationImpl">операция, которую нужно выполнить.</param>
    /// <param name="index">Сигнатурный индекс операции.</param>
    /// <returns>true, если проверка пройдена.</returns>
    public override bool ExecuteOperation(SyncOverAsyncOperationImpl operationImpl, byte index)
    {
        // No operation of its own: only what the base class recognises is executed, and every
        // other index returns false.
        if (base.ExecuteOperation(operationImpl, index))
            return true;

        return false;
    }

    #endregion

    #region Property accessors

    /// <summary>
    /// Попробовать получить значение свойства объекта.
    /// </summary>
    /// <param name="index">Сигнатурный индекс свойства.</param>
    /// <param name="value">Полученное значение свойства.</param>
    /// <returns>true, если свойство поддерживается и было успешно получено.</returns>
    protected override bool GetValue(byte index, out object? value)
    {
        // Base properties are tried first, so an index matched by the base never reaches the
        // checks below.
        if (base.GetValue(index, out value))
            return true;
        if (Meta.ContractRealization.OwnPropertyValues.Match(index))
        {
            value = ContractRealization.OwnPropertyValues;
            return true;
        }

        // Read-only here: SetValue has no branch for OwnPropertyValuesEnabled, so a write to it
        // falls through and returns false.
        if (Meta.ContractRealization.OwnPropertyValuesEnabled.Match(index))
        {
            value = ContractRealization.OwnPropertyValuesEnabled;
            return true;
        }

        return false;
    }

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
        if (Meta.ContractRealization.OwnPropertyValues.Match(index))
        {
            // The cast throws on null or a non-bool value. Assignment happens only when the value
            // differs, which avoids a redundant change notification.
            if (ContractRealization.OwnPropertyValues != (bool)value!)
                ContractRealization.OwnPropertyValues = (bool)value;
            return true;
        }

        return false;
    }

    #endregion

    #region Handlers

    /// <summary>
    /// Обработать изменение свойства объекта.
    /// </summary>
    /// <param name="publisher">Издатель события.</param>
    /// <param name="propertyName">Имя измененного свойства.</param>
    protected override void ProcessPropertyChangedEvent(IPublisher publisher, string propertyName)
    {
        base.ProcessPropertyChangedEvent(publisher, propertyName);

        // Names must match the wrapped object's property names exactly; an unlisted name produces
        // no event from this class.
        switch (propertyName)
        {
            case "OwnPropertyValues":
                EnqueuePropertyEvent(Meta.ContractRealization.OwnPropertyValues);
                break;
            case "OwnPropertyValuesEnabled":
                EnqueuePropertyEvent(Meta.ContractRealization.OwnPropertyValuesEnabled);
                break;
        }
    }

    #endregion
}
