using Welletec.Polynom.Api.Service.Implementations.Operations;
using Welletec.Polynom.Api.Metadata.Meta;
using Welletec.Polynom.Api.Service.Internal;
using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Wrapper.FullMdm.Interfaces;

namespace Welletec.Polynom.Api.Service.Implementations.Objects;

/// <summary>
/// Adapter for a date/time property value; Value and UseTime are exposed read-only and changes to
/// them are republished.
/// </summary>
internal class DateTimePropertyValueImpl : PropertyValueImpl, Interfaces.IDateTimePropertyValueImpl
{
    /// <summary>
    /// Конструктор объекта.
    /// </summary>
    /// <param name="objectManager">Объект objectManager.</param>
    /// <param name="fullMdmDateTimePropertyValue">Объект для маппинга.</param>
    internal DateTimePropertyValueImpl(ObjectManager objectManager,
        IDateTimePropertyValue fullMdmDateTimePropertyValue) : base(objectManager, Meta.DateTimePropertyValue,
        fullMdmDateTimePropertyValue)
    {
        DateTimePropertyValue = fullMdmDateTimePropertyValue;
    }

    /// <inheritdoc />
    public IDateTimePropertyValue DateTimePropertyValue { get; }

    #region Operations

    /// <summary>
    /// Проверить, доступен ли компонент для выполнения операции, вызвать ее и/или каким-либо образом изменить modelData.
    /// </summary>
    /// <param name="operationImpl">операция, которую нужно выполнить.</param>
    /// <param name="index">Сигнатурный индекс операции.</param>
    /// <returns>true, если проверка пройдена.</returns>
    public override bool ExecuteOperation(SyncOverAsyncOperationImpl operationImpl, byte index)
    {
        if (base.ExecuteOperation(operationImpl, index))
            return true;

        // Short-circuit: when the index does not match, false is returned and ToValueData is never
        // called.
        return Meta.DateTimePropertyValue.ToValueData.Match(index) &&
               operationImpl.ReturnResult(ObjectManager.GetApiObjectData(DateTimePropertyValue.ToValueData()));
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
        if (base.GetValue(index, out value))
            return true;
        // Value and UseTime have no setter branch, so writes to them reach only the base class.
        if (Meta.DateTimePropertyValue.Value.Match(index))
        {
            value = DateTimePropertyValue.Value;
            return true;
        }

        if (Meta.DateTimePropertyValue.UseTime.Match(index))
        {
            value = DateTimePropertyValue.UseTime;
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
        // No own writable properties; only base-class properties can be set.
        if (base.SetValue(index, value))
            return true;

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

        // Republishes changes from the wrapped value so subscribed clients see updates made by any
        // path.
        switch (propertyName)
        {
            case "Value":
                EnqueuePropertyEvent(Meta.DateTimePropertyValue.Value);
                break;
            case "UseTime":
                EnqueuePropertyEvent(Meta.DateTimePropertyValue.UseTime);
                break;
        }
    }

    #endregion
}
