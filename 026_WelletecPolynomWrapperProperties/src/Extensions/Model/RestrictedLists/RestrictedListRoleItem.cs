/*
 * Represents a transient, publishable flag telling whether a role is enabled in a restricted list;
 * a null role stands for the list's default value. Value reads and writes either
 * RestrictedList.DefaultValue or the presence of a role-roles record in the list's data. The first
 * read creates a subscriber on the list and on its RestrictedListRoleData, and relevant changes
 * there are emitted again as a PropertyChanged for Value through the subscriptions manager.
 * Emitting a Deleted state change unsubscribes all subscribers.
 */
using Welletec.Polynom.Common.Extensions;
using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Engine.Common.Interfaces;
using Welletec.Polynom.Engine.Core.Entity;
using Welletec.Polynom.Engine.Core.Entity.Subscriptions;
using Welletec.Polynom.Engine.Core.Interfaces;
using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Events;
using Welletec.Polynom.Wrapper.Security.Extensions.Model;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.RestrictedLists
{
    public sealed class RestrictedListRoleItem : IRestrictedListRoleItem
    {
        private readonly ISubscribersFactory _subscribersFactory;
        private IReusableSubscriber _valueSubscriber;

        public RestrictedListRoleItem(
            IRestrictedList restrictedList, 
            IRole role,
            ISubscriptionsManager subscriptionsManager, 
            ISubscribersFactory subscribersFactory,
            IObjectIdGenerator objectIdGenerator)
        {
            _subscribersFactory = subscribersFactory;
            // Each instance draws fresh ids, so two items for the same list and role are distinct
            // objects.
            var id = objectIdGenerator.GenerateObjectId("RestrictedListRoleItem");
            TypeId = id.TypeId;
            ObjectId = id.Id;
            Role = role;
            RestrictedList = restrictedList;
            SubscriptionsManager = subscriptionsManager;
            EventProcessing = EventProcessingHandler;
        }

        public ISubscriptionsManager SubscriptionsManager { get; }

        /// <summary>
        /// Emission is always allowed, and assignments to CanEmit are ignored.
        /// </summary>
        public bool CanEmit
        {
            get => true;
            set { }
        }

        public void EmitEvent(Event anEvent)
        {
            // Without a subscriptions manager nothing is emitted, but the Deleted check below
            // still runs.
            SubscriptionsManager?.EmitEvent(this, anEvent);

            // This matches only a StateChangedEvent whose NewState is Deleted.
            if (anEvent is StateChangedEvent { NewState: ObjectState.Deleted })
            {
                this.UnSubscribeAllSubscribers();
            }
        }

        public IEnumerable<ISubscriber> Subscribers { get; set; }
        public IReadOnlyCollection<IPublisher> Publishers { get; set; }
        public EventProcessing EventProcessing { get; }
        public int ObjectId { get; }
        public short TypeId { get; }
        public CoreObjectStorageType StorageType => CoreObjectStorageType.Transient;

        public IRestrictedList RestrictedList { get; }
        public IRole Role { get; }

        public bool Value
        {
            get
            {
                // Reading the value is what starts watching for changes.
                SubscribeValue();
                // For example, a null Role returns DefaultValue. For a real role, the result is
                // true only when GetRoleRoles finds a record for that role's data.
                return Role == null
                    ? RestrictedList.DefaultValue
                    : RestrictedList.Data.GetRoleRoles(Role.Data) != null;
            }
            set
            {
                // Comparing with the current Value avoids needless writes. Setting true when the
                // record already exists does nothing, and this read also subscribes.
                if (value == Value)
                    return;

                if (Role == null)
                {
                    RestrictedList.DefaultValue = value;
                    return;
                }

                // True ensures the role record exists. False deletes it if present; the
                // null-conditional covers an already missing record.
                if (value)
                    RestrictedList.Data.EnsureRoleRoles(Role.Data);
                else
                    RestrictedList.Data.GetRoleRoles(Role.Data)?.PrivateDelete();
            }
        }

        private void SubscribeValue()
        {
            // The subscriber is created at most once per item, and later reads reuse it.
            _valueSubscriber ??= _subscribersFactory.CreateSubscriber(SubscriptionsManager, ValueShouldBeRecalculated,
                GetValuePublishers);
        }

        public bool WriteAccess => true;

        /// <summary>
        /// Like a Value read, this sets up the subscription without computing the value.
        /// </summary>
        public void SignAllDerived() => SubscribeValue();

        /// <summary>
        /// Events delivered through EventProcessing are ignored; change notification comes through
        /// the subscriber instead.
        /// </summary>
        private void EventProcessingHandler(IPublisher publisher, ISubscriber subscriber,
            SubscriptionInfo info, Event @event)
        {
        }

        /// <summary>
        /// The two sources that Value depends on are the list itself (for DefaultValue) and its
        /// role data.
        /// </summary>
        private ICollection<IPublisher> GetValuePublishers() => new List<IPublisher>
        {
            RestrictedList,
            RestrictedList.Data.RestrictedListRoleData
        };

        private void ValueShouldBeRecalculated(IPublisher publisher, ISubscriber subscriber, SubscriptionInfo info, Event @event)
        {
            // A DefaultValue change on the list matters only to the default item, whose Role is
            // null.
            if (RestrictedList.Equals(publisher))
            {
                if (@event is PropertyChangedEvent propertyChangedEvent &&
                    propertyChangedEvent.PropertyName == nameof(IRestrictedList.DefaultValue) && Role == null)
                {
                    EmitEvent(new PropertyChangedEvent(nameof(Value)));
                }
            }

            // Any event from the role data re-emits Value, whatever role it concerned, so every
            // role item subscribed on this list notifies.
            if (Equals(publisher, RestrictedList.Data.RestrictedListRoleData))
            {
                EmitEvent(new PropertyChangedEvent(nameof(Value)));
            }
        }
    }
}
