using Welletec.Polynom.Api.Service.Implementations.Operations;
using Welletec.Polynom.Api.Metadata.Meta;
using Welletec.Polynom.Api.Service.Internal;
using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Wrapper.FullMdm.Interfaces;

namespace Welletec.Polynom.Api.Service.Implementations.Objects;

/// <summary>
/// Adapter exposing a data patch; Name, Id, Description come through the shared ability interfaces
/// rather than own metadata.
/// </summary>
internal class DataPatchImpl : ModelObjectImpl, Interfaces.IDataPatchImpl
{
    /// <summary>
    /// Конструктор объекта.
    /// </summary>
    /// <param name="objectManager">Объект objectManager.</param>
    /// <param name="fullMdmDataPatch">Объект для маппинга.</param>
    internal DataPatchImpl(ObjectManager objectManager, IDataPatch fullMdmDataPatch) : base(objectManager, Meta.DataPatch,
        fullMdmDataPatch, true)
    {
        DataPatch = fullMdmDataPatch;
    }

    /// <inheritdoc />
    public IDataPatch DataPatch { get; }

    /// <inheritdoc />
    public IAbleToHaveDescription AbleToHaveDescription => DataPatch;

    /// <inheritdoc />
    public IAbleToHaveId AbleToHaveId => DataPatch;

    /// <inheritdoc />
    public IAbleToHaveName AbleToHaveName => DataPatch;

    #region Operations

    /// <summary>
    /// Проверить, доступен ли компонент для выполнения операции, вызвать ее и/или каким-либо образом изменить modelData.
    /// </summary>
    /// <param name="operationImpl">операция, которую нужно выполнить.</param>
    /// <param name="index">Сигнатурный индекс операции.</param>
    /// <returns>true, если проверка пройдена.</returns>
    public override bool ExecuteOperation(SyncOverAsyncOperationImpl operationImpl, byte index)
    {
        // Base operations take precedence; Apply is only reached when the base does not claim the
        // index.
        if (base.ExecuteOperation(operationImpl, index))
            return true;

        if (Meta.DataPatch.Apply.Match(index))
        {
            // Apply runs synchronously before the void result is reported, so an exception from it
            // prevents the success reply.
            DataPatch.Apply();
            return operationImpl.ReturnVoid();
        }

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
        if (base.GetValue(index, out value))
            return true;
        // Interface-level properties are matched together with Meta.DataPatch, because the same
        // interface property is shared by several object types.
        if (Meta.IntfAbleToHaveName.Name.Match(Meta.DataPatch, index))
        {
            value = DataPatch.Name;
            return true;
        }

        if (Meta.IntfAbleToHaveDescription.Description.Match(Meta.DataPatch, index))
        {
            value = DataPatch.Description;
            return true;
        }

        if (Meta.DataPatch.DateOfCreation.Match(index))
        {
            value = DataPatch.DateOfCreation;
            return true;
        }

        if (Meta.DataPatch.DateOfApplied.Match(index))
        {
            value = DataPatch.DateOfApplied;
            return true;
        }

        if (Meta.DataPatch.ProductVersion.Match(index))
        {
            value = DataPatch.ProductVersion;
            return true;
        }

        if (Meta.DataPatch.Applied.Match(index))
        {
            value = DataPatch.Applied;
            return true;
        }

        if (Meta.IntfAbleToHaveId.Id.Match(Meta.DataPatch, index))
        {
            value = DataPatch.Id;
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
        // Only Description is writable; Name, dates, version, Applied and Id are exposed for
        // reading only.
        if (Meta.IntfAbleToHaveDescription.Description.Match(Meta.DataPatch, index))
        {
            // A non-null value that is not a string throws. Assignment happens only when the value
            // changed, so no spurious change event is raised.
            if (DataPatch.Description != (string)value!)
                DataPatch.Description = (string?)value;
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

        switch (propertyName)
        {
            // Interface properties are enqueued with the owning type so the event resolves to this
            // object's signature.
            case "Name":
                EnqueuePropertyEvent(Meta.DataPatch, Meta.IntfAbleToHaveName.Name);
                break;
            case "Description":
                EnqueuePropertyEvent(Meta.DataPatch, Meta.IntfAbleToHaveDescription.Description);
                break;
            case "DateOfCreation":
                EnqueuePropertyEvent(Meta.DataPatch.DateOfCreation);
                break;
            case "DateOfApplied":
                EnqueuePropertyEvent(Meta.DataPatch.DateOfApplied);
                break;
            case "ProductVersion":
                EnqueuePropertyEvent(Meta.DataPatch.ProductVersion);
                break;
            case "Applied":
                EnqueuePropertyEvent(Meta.DataPatch.Applied);
                break;
            case "Id":
                EnqueuePropertyEvent(Meta.DataPatch, Meta.IntfAbleToHaveId.Id);
                break;
        }
    }

    #endregion
}
