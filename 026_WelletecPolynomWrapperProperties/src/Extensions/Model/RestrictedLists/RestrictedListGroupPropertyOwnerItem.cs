/*
 * Pairs a restricted list with a group-property owner as a publisher with its own generated
 * identifier. Its boolean Value reports whether the owner belongs to the list and, when set, adds
 * or removes the owner through the list. The first read of Value creates a subscriber to the
 * owner's restricted-list data. When that data publishes, the item emits a PropertyChangedEvent
 * for Value so bound views refresh. A state change to Zombie unsubscribes all of the item's
 * subscribers.
 */
using System.Collections.Generic;
using Welletec.Polynom.Common.Extensions;
using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Engine.Common.Interfaces;
using Welletec.Polynom.Engine.Core.Entity;
using Welletec.Polynom.Engine.Core.Entity.Subscriptions;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Events;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Catalogization;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.RestrictedLists;

public sealed class RestrictedListGroupPropertyOwnerItem : IRestrictedListGroupPropertyOwnerItem
{
    private readonly ISubscribersFactory _subscribersFactory;
    private IReusableSubscriber _valueSubscriber;

    public RestrictedListGroupPropertyOwnerItem(
        IRestrictedList restrictedList,
        IGroupPropertyOwner groupPropertyOwner,
        ISubscriptionsManager subscriptionsManager,
        ISubscribersFactory subscribersFactory,
        IObjectIdGenerator objectIdGenerator)
    {
        _subscribersFactory = subscribersFactory;
        // A new id is generated per instance under this class name; its TypeId and Id parts become
        // this item's identity.
        var identifier = objectIdGenerator.GenerateObjectId(nameof(RestrictedListGroupPropertyOwnerItem));
        TypeId = identifier.TypeId;
        ObjectId = identifier.Id;
        GroupPropertyOwner = groupPropertyOwner;
        RestrictedList = restrictedList;
        SubscriptionsManager = subscriptionsManager;
        // Events delivered through EventProcessing are ignored; value changes reach the item
        // through the subscriber created in the Value getter.
        EventProcessing = EventProcessingHandler;
    }

    public ISubscriptionsManager SubscriptionsManager { get; }

    /// <summary>
    /// Emission is always allowed; assigned values are discarded.
    /// </summary>
    public bool CanEmit
    {
        get => true;
        set { }
    }

    public void EmitEvent(Event anEvent)
    {
        SubscriptionsManager?.EmitEvent(this, anEvent);
        // The event is forwarded first, then a transition to Zombie drops all subscribers; any
        // other event leaves subscriptions in place.
        if ((anEvent as StateChangedEvent)?.NewState == ObjectState.Zombie)
        {
            this.UnSubscribeAllSubscribers();
        }
    }

    public IEnumerable<ISubscriber> Subscribers { get; set; }

    public IReadOnlyCollection<IPublisher> Publishers { get; set; }

    public EventProcessing EventProcessing { get; }

    public int ObjectId { get; }

    public short TypeId { get; }

    public CoreObjectStorageType StorageType => CoreObjectStorageType.Persistent;

    public IRestrictedList RestrictedList { get; }

    public IGroupPropertyOwner GroupPropertyOwner { get; }

    public bool Value
    {
        get
        {
            // Created once, on the first read, so only items whose Value has been read subscribe
            // to the owner's data.
            if (_valueSubscriber is null)
            {
                _valueSubscriber = _subscribersFactory.CreateSubscriber(SubscriptionsManager,
                    ValueShouldBeRecalculated, GetValuePublishers);
            }

            // A missing list reads as false without consulting the owner.
            if (RestrictedList == null)
            {
                return false;
            }

            return GroupPropertyOwner.IsInRestrictedList(RestrictedList);
        }
        set
        {
            // Reading Value here also ensures the subscriber exists; assigning the current value
            // changes nothing.
            if (value == Value)
            {
                return;
            }

            if (GroupPropertyOwner == null)
            {
                return;
            }

            // Adding relies on AddOwner's availability check, while removing also requires current
            // membership.
            if (value == true)
            {
                RestrictedList.AddOwner(GroupPropertyOwner);
            }
            else if (GroupPropertyOwner.IsInRestrictedList(RestrictedList))
            {
                RestrictedList.RemoveOwner(GroupPropertyOwner);
            }
        }
    }

    public bool WriteAccess => true;

    private void EventProcessingHandler(
        IPublisher publisher,
        ISubscriber subscriber,
        SubscriptionInfo info,
        Event @event)
    {
    }

    private ICollection<IPublisher> GetValuePublishers()
    {
        return new List<IPublisher> { GroupPropertyOwner.Data.RestrictedListGroupPropertyOwnerData };
    }

    private void ValueShouldBeRecalculated(
        IPublisher publisher,
        ISubscriber subscriber,
        SubscriptionInfo info,
        Event @event)
    {
        // Only events from the owner's restricted-list data raise a Value change; any other
        // publisher is ignored.
        if (Equals(publisher, GroupPropertyOwner.Data.RestrictedListGroupPropertyOwnerData))
        {
            EmitEvent(new PropertyChangedEvent(nameof(Value)));
        }
    }
}
