/*
 * A transient view of one permission and role pair that publishes its own events. For a role,
 * Value is true when the permission data holds a grant record for that role, and writing it
 * creates or deletes that record; for the null role it stands for the permission's DefaultValue.
 * On the first read of Value a reusable subscriber is created that watches the permission and its
 * PermissionRole data and re-emits PropertyChanged for Value, so listeners refresh.
 */
using Welletec.Polynom.Common.Extensions;
using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Engine.Common.Interfaces;
using Welletec.Polynom.Engine.Core;
using Welletec.Polynom.Engine.Core.Entity;
using Welletec.Polynom.Engine.Core.Entity.Subscriptions;
using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Events;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Members;
using System;
using System.Collections.Generic;

namespace Welletec.Polynom.Wrapper.Security.Extensions.Model.Permissions
{
    public class PermissionItem : IPermissionItem, IPublisher
    {
        private readonly ISubscribersFactory _subscribersFactory;
        private IReusableSubscriber _valueSubscriber;

        public PermissionItem(IPermission permission, IRole role, ISubscriptionsManager subscriptionsManager, ISubscribersFactory
            subscribersFactory, IObjectIdGenerator objectIdGenerator)
        {
            _subscribersFactory = subscribersFactory;

            // Identity comes from the id generator under the type name rather than from stored
            // data.
            var simpleIdentifier = objectIdGenerator.GenerateObjectId(nameof(PermissionItem));
            TypeId = simpleIdentifier.TypeId;
            ObjectId = simpleIdentifier.Id;

            Role = role;
            Permission = permission;
            SubscriptionsManager = subscriptionsManager;

            EventProcessing = EventProcessingHandler;
        }

        public int ObjectId { get; }

        public short TypeId { get; }

        /// <summary>
        /// Reported as Transient; the grant records it edits live in the permission data.
        /// </summary>
        public CoreObjectStorageType StorageType => CoreObjectStorageType.Transient;

        public IRole Role { get; }

        public IPermission Permission { get; }

        public bool Value
        {
            get
            {
                // The subscriber is created lazily here, so an item whose Value is never read
                // never listens for changes.
                if (_valueSubscriber == null)
                    _valueSubscriber = _subscribersFactory.CreateSubscriber(SubscriptionsManager,
                        ValueShouldBeRecalculated, GetValuePublishers);

                if (Role == null)
                    return Permission.DefaultValue;

                // A grant exists when GetRoleRoles finds a record for the role; a null result
                // means not granted.
                return Permission.Data.GetRoleRoles(Role.Data) != null;
            }
            set
            {
                // Writing the current value does nothing, so no record is created or deleted
                // needlessly; the comparison reads Value and so also creates the subscriber.
                if (value == Value)
                    return;

                if (Role == null)
                {
                    // The default is written while the permission is made persistent; the
                    // finally restores the permanent state when it was permanent before, even if
                    // the write throws.
                    var currentStorageType = Permission.StorageType;

                    try
                    {
                        Permission.Data.MakePersistent(false);

                        Permission.DefaultValue = value;
                    }
                    finally
                    {
                        if (currentStorageType == CoreObjectStorageType.Permanent)
                            Permission.Data.SetPermanent();
                    }

                    return;
                }

                // True creates the grant record if absent; false deletes it when present, and the
                // null check makes deleting an absent record a no-op.
                if (value)
                    Permission.Data.EnsureRoleRoles(Role.Data);
                else
                    Permission.Data.GetRoleRoles(Role.Data)?.PrivateDelete();
            }
        }

        public bool WriteAccess => true;

        /// <summary>
        /// The permission is watched for DefaultValue changes and its PermissionRole data for grant
        /// records being added or removed.
        /// </summary>
        private ICollection<IPublisher> GetValuePublishers()
        {
            return new List<IPublisher>
            {
                Permission,
                Permission.Data.PermissionRole
            };
        }

        /// <summary>
        /// The first branch fires only for the default item on a DefaultValue change; the second
        /// fires for any event from PermissionRole, so every role item re-emits when any grant
        /// changes, whichever role it concerns.
        /// </summary>
        private void ValueShouldBeRecalculated(IPublisher publisher, ISubscriber subscriber, SubscriptionInfo info, Event @event)
        {
            if (Permission.Equals(publisher)
                && @event is PropertyChangedEvent propertyChangedEvent
                && propertyChangedEvent.PropertyName == nameof(IPermission.DefaultValue) && Role == null)
            {
                EmitEvent(new PropertyChangedEvent(nameof(Value)));
            }

            if (Equals(publisher, Permission.Data.PermissionRole))
            {
                EmitEvent(new PropertyChangedEvent(nameof(Value)));
            }
        }

        public ISubscriptionsManager SubscriptionsManager { get; }

        /// <summary>
        /// Always reports true and ignores assignments, so events from this item cannot be muted.
        /// </summary>
        public bool CanEmit
        {
            get => true;
            set { }
        }

        public IEnumerable<ISubscriber> Subscribers { get; set; }

        /// <summary>
        /// After a Destroyed state change is emitted, all subscribers are detached so none keeps
        /// receiving from this item.
        /// </summary>
        public void EmitEvent(Event anEvent)
        {
            SubscriptionsManager?.EmitEvent(this, anEvent);

            if (anEvent is StateChangedEvent {NewState: ObjectState.Destroyed})
            {
                this.UnSubscribeAllSubscribers();
            }
        }

        /// <summary>
        /// Does nothing with incoming events; reactions to changes go through the subscriber
        /// created in Value.
        /// </summary>
        private void EventProcessingHandler(IPublisher publisher, ISubscriber subscriber, SubscriptionInfo info, Event @event)
        {

        }

        public IReadOnlyCollection<IPublisher> Publishers { get; set; }
        public EventProcessing EventProcessing { get; }
    }
}
