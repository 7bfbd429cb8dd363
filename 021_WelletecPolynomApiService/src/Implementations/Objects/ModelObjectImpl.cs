/*
 * Base for API objects backed by a live model object: it derives the API identifier from the model
 * object, subscribes to its events, answers object info and write access from it, and turns its
 * events into state changes, property events and queued recalculations. State changes pass through
 * ProcessStateChanged, which reports each new state once and releases the object when it becomes
 * Detached.
 */
using Welletec.Polynom.Api.DataContract.Objects;
using Welletec.Polynom.Api.Enums;
using Welletec.Polynom.Api.Metadata.Meta;
using Welletec.Polynom.Api.Metadata.Metas;
using Welletec.Polynom.Api.Service.Internal;
using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Engine.Core.Entity.ObjectSpace;
using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Events;
using Welletec.Polynom.Wrapper.FullMdm.Interfaces;
using ApiObjectState = Welletec.Polynom.Api.Enums.ObjectState;
using ObjectState = Welletec.Polynom.Engine.Common.Interfaces.ObjectState;

namespace Welletec.Polynom.Api.Service.Implementations.Objects;

internal abstract class ModelObjectImpl : ObjectImpl
{
    /// <summary>
    /// Starts None so the first real state change is always reported.
    /// </summary>
    private ApiObjectState _state = ApiObjectState.None;

    public override object InnerObject => ModelObject;
    public IApiObject ModelObject { get; }

    protected ModelObjectImpl(ObjectManager objectManager, ApiObjectMeta objectMeta, IApiObject modelObject, bool acceptMessages) 
        : base(objectManager, objectMeta, objectManager.ApiObjectIdentifierConverter.CreateApiObjectIdentifier(objectManager.ObjectIdMapper.GetFullMdmApiObjectIdentifier(modelObject)), acceptMessages)
    {
        ModelObject = modelObject;
        // Objects written for the API alone (session objects, full-text index) raise no events.
        if (ModelObject.Publisher is { } publisher)
            SubscribeTo(publisher);
    }

    /// <summary>
    /// Model objects that take no messages of their own. The flags say how the object stands (under a
    /// parent, a metadata object, an identifier made on the server); the identifier mapper gives every
    /// wrapper object its identifier, so none of them changes how the object is built.
    /// </summary>
    protected ModelObjectImpl(ObjectManager objectManager, ApiObjectMeta objectMeta, IApiObject modelObject,
        bool hasParent = false, bool isMetadataObject = false, bool internallyGeneratedId = false)
        : this(objectManager, objectMeta, modelObject, false)
    {
    }

    protected override bool GetValue(byte index, out object? value)
    {
        if (base.GetValue(index, out value))
            return true;
        if (Meta.ApiObject.ObjectInfo.Match(index))
        {
            // Storage type comes from the model; the state is mapped from the model's object state
            // by GetState.
            value = ApiObjectData.GetObjectInfo(ModelObject.StorageType, GetState(ModelObject.ObjectState));
            return true;
        }
        if (Meta.ApiObject.WriteAccess.Match(index))
        {
            var writeAccessOverride = GetWriteAccessOverride();
            // A subclass override wins when it is non-null; otherwise the model's own write access
            // is reported.
            value = writeAccessOverride ?? ModelObject.WriteAccess;
            return true;
        }
        return false;
    }

    protected virtual bool? GetWriteAccessOverride()
    {
        return null;
    }

    public override bool IsValidObject()
    {
        return ModelObject.IsAlive();
    }

    protected override void OnEventProcessing(IPublisher publisher, ISubscriber subscriber, SubscriptionInfo info, Event anEvent)
    {
        var propertyChangedEventName = (anEvent as PropertyChangedEvent)?.PropertyName;
        if (propertyChangedEventName is not null)
        {
            switch (propertyChangedEventName )
            {
                // A dead object is reported as Deleted; an IsAlive change to alive leaves the
                // state alone.
                case "IsAlive":
                    if (!ModelObject.IsAlive())
                        ProcessStateChanged(ApiObjectState.Deleted);
                    break;
                // Either change may alter the mapped state, so it is recomputed and reported only
                // if it differs.
                case nameof(IModelObject.ObjectState):
                case nameof(IApiObject.WriteAccess):
                    ProcessStateChanged();
                    break;
            }
            // Runs for every property change, including the ones above, after any state event has
            // been queued.
            ProcessPropertyChangedEvent(publisher, propertyChangedEventName);
        }
        else
            OnProcessNonMemberEvent(publisher, anEvent);
        // This check runs whatever the branch above did; recalculation is queued only for
        // properties listed among the object's metadata attribute names, and others are ignored.
        if (anEvent is NeedCalculatePropertyEvent needCalcPropertyEvent && ObjectMeta.AttributeNames.Contains(needCalcPropertyEvent.PropertyName))
        {
            var member = new MemberImpl(publisher, needCalcPropertyEvent.PropertyName);
            ObjectManager.NeedCalculate(member);
        }
        // A whole-object recalculation is queued only when the publisher itself can calculate.
        if (anEvent is NeedCalculateEvent)
        {
            if (publisher is ICalculateable calculatable)
            {
                var calculatableImpl = new CalculateableImpl(calculatable);
                ObjectManager.NeedCalculate(calculatableImpl);
            }
        }
    }

    private void ProcessStateChanged()
    {
        ApiObjectState newState = GetState(ModelObject.ObjectState);
        ProcessStateChanged(newState);
    }

    private void ProcessStateChanged(ApiObjectState newState)
    {
        // None or repeated states are ignored, so each state is announced once.
        if (newState == ApiObjectState.None || newState == _state)
            return;

        _state = newState;
        
        EnqueueStateChangeEvent(newState);

        // The Detached event is queued before Release unregisters the object.
        if (_state == ApiObjectState.Detached)
            Release();
    }

    /// <summary>
    /// Checked in order: no model object or a Resident state gives Detached, a dead model object
    /// gives Deleted, anything else gives Current. For example, a live object moving to Resident
    /// maps to Detached, which then makes ProcessStateChanged release it.
    /// </summary>
    public override ApiObjectState GetState(ObjectState state)
    {
        if (ModelObject is null)
            return ApiObjectState.Detached;
        if (state == ObjectState.Resident)
            return ApiObjectState.Detached;
        if (!ModelObject.IsAlive())
            return ApiObjectState.Deleted;
        return ApiObjectState.Current;
    }

    public override ApiObjectState GetState()
    {
        return GetState(ModelObject.ObjectState);
    }

    // для запрета переопределения
    public sealed override void OnProcessNonMemberEvent(IPublisher publisher, Event anEvent)
    {
        base.OnProcessNonMemberEvent(publisher, anEvent);
    }

    protected virtual void ProcessPropertyChangedEvent(IPublisher publisher, string propertyName)
    {
        // Subclass handling runs first; a write-access change also queues the API write-access
        // property event.
        ProcessPropertyChangedEventManual(publisher, propertyName);
        if (propertyName == nameof(IApiObject.WriteAccess))
            EnqueuePropertyEvent(Meta.ApiObject.WriteAccess);
    }

    public override void Subscribe()
    {
        // Repeated calls are no-ops, so SignAllDerived runs once until the flag is cleared.
        if (Subscribed)
            return;
        base.Subscribe();
        ModelObject.SignAllDerived();
    }
}
