/*
 * Wraps a full-MDM user table settings object for the API layer and adds one member, the structure
 * item, on top of the table-settings base. Reads, writes and operations go to the base first, and
 * this class only handles an index the base declines. The structure item is read through the
 * shared ObjectManager as API object data. Its change notifications are turned into queued
 * property events keyed by the same metadata member.
 */
using Welletec.Polynom.Wrapper.FullMdm.Interfaces;
using Welletec.Polynom.Api.Metadata.Meta;
using Welletec.Polynom.Api.Service.Implementations.Interfaces;
using Welletec.Polynom.Api.Service.Internal;
using Welletec.Polynom.Api.Service.Implementations.Operations;
using Welletec.Polynom.Common.Subscriptions;

namespace Welletec.Polynom.Api.Service.Implementations.Objects;

internal class UserTableSettingsImpl : TableSettingsImpl, IUserTableSettingsImpl
{
    /// <summary>
    /// Конструктор для объекта архитектурной модели.
    /// </summary>
    internal UserTableSettingsImpl(ObjectManager objectManager, IUserTableSettings fullMdmUserTableSettings)
        : base(objectManager, Meta.UserTableSettings, fullMdmUserTableSettings)
    {
        // Keeps the typed wrapper so GetValue can read StructureItem without a cast; the base
        // receives the same object.
        UserTableSettings = fullMdmUserTableSettings;
    }
    
    public IUserTableSettings UserTableSettings { get; }
    
    /// <inheritdoc />
    public override bool ExecuteOperation(SyncOverAsyncOperationImpl operationImpl, byte index)
    {
        // Adds no operations of its own, so the result is exactly whether the base handled the
        // index.
        if (base.ExecuteOperation(operationImpl, index))
        {
            return true;
        }
     
        return false;
    }
    
    /// <inheritdoc />
    protected override bool GetValue(byte index, out object? value)
    {
        if (base.GetValue(index, out value))
        {
            return true;
        }

        // Checked only after the base declines, so an inherited member with the same index always
        // wins.
        if (Meta.UserTableSettings.StructureItem.Match(index))
        {
            // Returns the API-side object data from ObjectManager rather than the raw full-MDM
            // item.
            value = ObjectManager.GetApiObjectData(UserTableSettings.StructureItem);
            return true;
        }
        
        return false;
    }

    /// <inheritdoc />
    protected override bool SetValue(byte index, object? value)
    {
        if (base.SetValue(index, value))
        {
            return true;
        }
        
        return false;
    }

    /// <inheritdoc />
    protected override void ProcessPropertyChangedEvent(IPublisher publisher, string propertyName)
    {
        // The base runs first, so inherited property names are queued before the structure item's
        // event.
        base.ProcessPropertyChangedEvent(publisher, propertyName);
        
        if (propertyName == nameof(IUserTableSettings.StructureItem))
        {
            EnqueuePropertyEvent(Meta.UserTableSettings.StructureItem);
        }
    }
}
