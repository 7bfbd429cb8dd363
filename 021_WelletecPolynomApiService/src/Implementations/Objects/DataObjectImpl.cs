/*
 * Base for API objects backed by a plain data object rather than a model object: it always reports
 * them as transient, lets subclasses choose storage type and write access, and turns incoming
 * events into property-change handling or recalculations queued through the object manager.
 */
using Welletec.Polynom.Api.DataContract.Objects;
using Welletec.Polynom.Api.Enums;
using Welletec.Polynom.Api.Metadata.Meta;
using Welletec.Polynom.Api.Metadata.Metas;
using Welletec.Polynom.Api.Service.Internal;
using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Engine.Concurrency.Interfaces;
using Welletec.Polynom.Engine.Core.Entity.Subscriptions;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Events;
using ObjectState = Welletec.Polynom.Api.Enums.ObjectState;

namespace Welletec.Polynom.Api.Service.Implementations.Objects;

internal abstract class DataObjectImpl : ObjectImpl
{
    protected DataObjectImpl(ObjectManager objectManager, ApiObjectMeta objectMeta, ApiObjectIdentifier identifier, object dataObject, bool acceptMessages)
        : base(objectManager, objectMeta, identifier, acceptMessages)
    {
        DataObject = dataObject;
    }

    public override object InnerObject => DataObject;

    public object DataObject { get; set; }

    protected override bool GetValue(byte index, out object? value)
    {
        if (base.GetValue(index, out value))
            return true;
        if (Meta.ApiObject.ObjectInfo.Match(index))
        {
            // State is fixed at Transient here; only the storage type varies, RevisionObject
            // unless a subclass overrides GetObjectStorageType.
            value = ApiObjectData.GetObjectInfo(GetObjectStorageType(), ObjectState.Transient);
            return true;
        }
        if (Meta.ApiObject.WriteAccess.Match(index))
        {
            value = GetWriteAccess();
            return true;
        }
        return false;
    }

    protected virtual ObjectStorageType GetObjectStorageType()
    {
        return ObjectStorageType.RevisionObject;
    }

    protected virtual bool GetWriteAccess()
    {
        return true;
    }

    public override void Detach()
    {
        base.Detach();
        // Dropping the reference after the base detach means DataObject and InnerObject read null
        // from then on.
        DataObject = null!;
    }

    public override bool IsValidObject()
    {
        // Validity follows the object manager's object space: false when there is none or when it
        // is no longer active.
        return ObjectSpace is not null && ObjectSpace.IsActive;
    }

    protected override void OnEventProcessing(IPublisher publisher, ISubscriber subscriber, SubscriptionInfo info, Event anEvent)
    {
        if (anEvent is PropertyChangedEvent propertyChangedEvent)
            OnProcessPropertyChangedEvent(publisher, propertyChangedEvent.PropertyName);
        else if (anEvent is NeedCalculatePropertyEvent needCalcPropertyEvent)
        {
            var member = new MemberImpl(publisher, needCalcPropertyEvent.PropertyName);
            ObjectManager.NeedCalculate(member);
        }
        else
        {
            // Other events reach the non-member handler only when they carry no member, either
            // because they are not member events or because their member is null.
            if ((anEvent as MemberEvent)?.Member == null)
                OnProcessNonMemberEvent(publisher, anEvent);
        }
    }
}
