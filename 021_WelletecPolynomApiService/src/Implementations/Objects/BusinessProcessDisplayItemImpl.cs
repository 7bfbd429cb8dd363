/*
 * Adapts a business process display item for the API. The item can be deleted, lists the users who
 * may be made accountable, and exposes task and completion details. A caller can also change the
 * current accountable user. Every entry point defers to the base ModelObjectImpl first and handles
 * an index only when the base returns false. Object references cross the boundary as API object
 * data: reads convert wrapper objects with GetApiObjectData, and the one write resolves incoming
 * data back to a user implementation before assigning it. Property changes on the wrapped item
 * become queued API property events for the matching meta members.
 */
using Welletec.Polynom.Api.Metadata.Base;
using Welletec.Polynom.Api.Metadata.Meta;
using Welletec.Polynom.Api.Service.Implementations.Collections;
using Welletec.Polynom.Api.Service.Implementations.Interfaces;
using Welletec.Polynom.Api.Service.Implementations.Operations;
using Welletec.Polynom.Api.Service.Internal;
using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Wrapper.FullMdm;
using Welletec.Polynom.Wrapper.FullMdm.Interfaces;

namespace Welletec.Polynom.Api.Service.Implementations.Objects;

internal class BusinessProcessDisplayItemImpl : ModelObjectImpl, IBusinessProcessDisplayItemImpl
{
    internal BusinessProcessDisplayItemImpl(ObjectManager objectManager, IBusinessProcessDisplayItem fullMdmBusinessProcessDisplayItem)
        : base(objectManager, Meta.BusinessProcessDisplayItem, fullMdmBusinessProcessDisplayItem, true)
    {
        BusinessProcessDisplayItem = fullMdmBusinessProcessDisplayItem;
    }

    public IBusinessProcessDisplayItem BusinessProcessDisplayItem { get; }

    /// <summary>
    /// The wrapped item itself, viewed through its deletion interface.
    /// </summary>
    public IDeleteableApiObject DeleteableApiObject => BusinessProcessDisplayItem;


    public override bool ExecuteOperation(SyncOverAsyncOperationImpl operationImpl, byte index)
    {
        if (base.ExecuteOperation(operationImpl, index))
            return true;

        // Delete is an interface member, matched through its interface meta; it takes no
        // parameters, and the reply comes from ReturnVoid.
        if (Meta.IntfDeleteableApiObject.Delete.Match(index))
        {
            BusinessProcessDisplayItem.Delete();
            return operationImpl.ReturnVoid();
        }

        return false;          
    }

    public override bool GetMemberCollection(Welletec.Polynom.Api.Service.Implementations.Operations.AsyncOperationImpl operationImpl, byte index, ApiObjectIdentifier collectionId)
    {
        if (base.GetMemberCollection(operationImpl, index, collectionId))
            return true;

        // A new CollectionImpl over the wrapped user list is built on each request and registered
        // under collectionId; its IsAlive result is what the caller gets back.
        if (Meta.BusinessProcessDisplayItem.AvailableAccountableUsers.Match(index))
            return new CollectionImpl(ObjectManager, ObjectManager.PropertiesModelRegistry, this, BusinessProcessDisplayItem.AvailableAccountableUsers, collectionId).IsAlive();

        return false;
    }

    protected override bool GetValue(byte index, out object value)
    {
        if (base.GetValue(index, out value))
            return true;

        // The user is an object reference and is converted to API object data; the flags, text and
        // date below are returned as the wrapper gives them.
        if (Meta.BusinessProcessDisplayItem.CurrentAccountableUser.Match(index))
        {
            value = ObjectManager.GetApiObjectData(BusinessProcessDisplayItem.CurrentAccountableUser);
            return true;
        }


        if (Meta.BusinessProcessDisplayItem.CanSetCurrentAccountableUser.Match(index))
        {
            value = BusinessProcessDisplayItem.CanSetCurrentAccountableUser;
            return true;
        }

        if (Meta.BusinessProcessDisplayItem.NatureOfWork.Match(index))
        {
            value = BusinessProcessDisplayItem.NatureOfWork;
            return true;
        }

        if (Meta.BusinessProcessDisplayItem.TaskName.Match(index))
        {
            value = BusinessProcessDisplayItem.TaskName;
            return true;
        }

        if (Meta.BusinessProcessDisplayItem.IsCompleted.Match(index))
        {
            value = BusinessProcessDisplayItem.IsCompleted;
            return true;
        }

        if (Meta.BusinessProcessDisplayItem.DateOfCompletion.Match(index))
        {
            value = BusinessProcessDisplayItem.DateOfCompletion;
            return true;
        }

        if (Meta.BusinessProcessDisplayItem.CanDelete.Match(index))
        {
            value = BusinessProcessDisplayItem.CanDelete;
            return true;
        }

        return false;
    }

    protected override bool SetValue(byte index, object value)
    {
        if (base.SetValue(index, value))
            return true;

        // CurrentAccountableUser is the only member this type writes; the other readable members
        // are read-only here.
        if (Meta.BusinessProcessDisplayItem.CurrentAccountableUser.Match(index))
        {
            var oldValue = BusinessProcessDisplayItem.CurrentAccountableUser;
            // The value must be ApiObjectData or null, or the explicit cast throws; if no
            // IUserImpl is found for it, the null-conditional makes newValue null.
            var newValue = ObjectManager.GetObjectImpl<IUserImpl>((Welletec.Polynom.Api.DataContract.Objects.ApiObjectData)value, true)?.User;
            // The wrapped item is assigned only when the reference changes, so setting the same
            // user again leaves it untouched; true is still returned because the index was
            // handled.
            if (oldValue != newValue)
            {
                BusinessProcessDisplayItem.CurrentAccountableUser = newValue;
            }
            return true;
        }


        return false;
    }

    protected override void ProcessPropertyChangedEvent(IPublisher publisher, string propertyName)
    {
        base.ProcessPropertyChangedEvent(publisher, propertyName);
        // Each case maps one wrapper property to the meta member of the same name, including the
        // read-only CanSetCurrentAccountableUser and CanDelete flags.
        switch (propertyName)
        {
            case nameof(IBusinessProcessDisplayItem.CurrentAccountableUser):
                EnqueuePropertyEvent(Meta.BusinessProcessDisplayItem.CurrentAccountableUser);
                break;
            case nameof(IBusinessProcessDisplayItem.CanSetCurrentAccountableUser):
                EnqueuePropertyEvent(Meta.BusinessProcessDisplayItem.CanSetCurrentAccountableUser);
                break;
            case nameof(IBusinessProcessDisplayItem.NatureOfWork):
                EnqueuePropertyEvent(Meta.BusinessProcessDisplayItem.NatureOfWork);
                break;
            case nameof(IBusinessProcessDisplayItem.TaskName):
                EnqueuePropertyEvent(Meta.BusinessProcessDisplayItem.TaskName);
                break;
            case nameof(IBusinessProcessDisplayItem.IsCompleted):
                EnqueuePropertyEvent(Meta.BusinessProcessDisplayItem.IsCompleted);
                break;
            case nameof(IBusinessProcessDisplayItem.DateOfCompletion):
                EnqueuePropertyEvent(Meta.BusinessProcessDisplayItem.DateOfCompletion);
                break;
            case nameof(IBusinessProcessDisplayItem.CanDelete):
                EnqueuePropertyEvent(Meta.BusinessProcessDisplayItem.CanDelete);
                break;
        }
    }
}
