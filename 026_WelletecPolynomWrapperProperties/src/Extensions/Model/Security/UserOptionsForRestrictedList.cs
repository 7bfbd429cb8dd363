/*
 * Represents the current user's switch for one restricted list's additional options, where the
 * enabled state is stored in the list's per-role data rather than here. IsEnabled reads true when
 * the option is mandatory, when any of the user's roles already carries the option in the list's
 * role data, or when an administrator with no matching role entry has switched it on temporarily;
 * writing it adds or removes the option in every matching role entry. IsMandatory is a calculated
 * member that is false for administrators and for users allowed to edit the global structure, and
 * otherwise follows the restricted list. The object publishes its own IsEnabled change events
 * through the subscriptions manager.
 */
using System.Collections.Generic;
using Welletec.Polynom.Common.Extensions;
using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Wrapper.Security.Extensions.Model;
using Welletec.Polynom.Engine.Common.Interfaces;
using Welletec.Polynom.Engine.Core.Entity;
using Welletec.Polynom.Engine.Core.Entity.Subscriptions;
using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Events;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Members;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.RestrictedLists;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Security
{
    public sealed class UserOptionsForRestrictedList : IUserOptionsForRestrictedList
    {
        #region Fields

        private readonly ISubscribersFactory _subscribersFactory;
        private readonly ISecurityModelRegistry _securityModelRegistry;
        /// <summary>
        /// Created on the first IsEnabled read and kept so that subscription is set up only once.
        /// </summary>
        private IReusableSubscriber _valueSubscriber;
        /// <summary>
        /// Taken from the options' User at construction; later changes to that user are not
        /// followed.
        /// </summary>
        private readonly IUser _currentUser;

        /// <summary>
        /// ”становка/сн€тие IsEnabled дл€ администратора временное.
        /// </summary>
        private bool isTemporarilyEnabled;
        private ICalculatedMember<bool> _isMandatoryMember;

        #endregion

        #region Constructors

        public UserOptionsForRestrictedList(IRestrictedList restrictedList,
                                            IRestrictedListUserOptions restrictedListUserOptions,
                                            ISubscriptionsManager subscriptionsManager,
                                            ISubscribersFactory subscribersFactory,
                                            IObjectIdGenerator objectIdGenerator,
                                            ISecurityModelRegistry securityModelRegistry)
        {
            _subscribersFactory = subscribersFactory;
            _securityModelRegistry = securityModelRegistry;
            // Each instance gets its own identifier from the generator under this type's name.
            var simpleIdentifier = objectIdGenerator.GenerateObjectId(nameof(UserOptionsForRestrictedList));
            TypeId = simpleIdentifier.TypeId;
            ObjectId = simpleIdentifier.Id;
            RestrictedListUserOptions = restrictedListUserOptions;
            RestrictedList = restrictedList;
            SubscriptionsManager = subscriptionsManager;
            // The handler is empty; IsEnabled refreshes come from the value subscriber's callback
            // instead.
            EventProcessing = EventProcessingHandler;
            // Dereferences restrictedListUserOptions, so a null options object throws here.
            _currentUser = RestrictedListUserOptions.User;
        }

        #endregion

        public ISubscriptionsManager SubscriptionsManager { get; }

        #region Implementation of IPublisher

        public bool CanEmit
        {
            // Always reports that events can be emitted; the setter discards its value.
            get { return true; }
            set { }
        }

        public void EmitEvent(Event anEvent)
        {
            // With no subscriptions manager the event goes nowhere, but the Deleted check below
            // still runs.
            SubscriptionsManager?.EmitEvent(this, anEvent);
            var stateChangedEvent = anEvent as StateChangedEvent;
            if (stateChangedEvent != null)
            {
                if (stateChangedEvent.NewState == ObjectState.Deleted)
                {
                    // Once a Deleted state event passes through, every subscriber of this object
                    // is detached.
                    this.UnSubscribeAllSubscribers();
                }
            }
        }

        #endregion

        #region Implementation of ISubscriber

        public IEnumerable<ISubscriber> Subscribers { get; set; }

        #endregion

        #region Implementation of ISubscriptionMember

        public IReadOnlyCollection<IPublisher> Publishers { get; set; }

        public EventProcessing EventProcessing { get; }

        #endregion

        #region Implementation of IIdentificable

        public int ObjectId { get; }

        public short TypeId { get; }

        #endregion

        #region Implementation of IStoreable

        public CoreObjectStorageType StorageType
        {
            // Always persistent.
            get { return CoreObjectStorageType.Persistent; }
        }

        #endregion

        #region Implementation of IUserOptionsForRestrictedList

        public IRestrictedList RestrictedList { get; }

        public IRestrictedListUserOptions RestrictedListUserOptions { get; }

        public bool IsEnabled
        {
            get
            {
                if (_valueSubscriber == null)
                {
                    // Set up before any early return, so even a mandatory option starts watching
                    // the list, its role data and its IsMandatory member.
                    _valueSubscriber = _subscribersFactory.CreateSubscriber(SubscriptionsManager, 
                                                                            ValueShouldBeRecalculated,
                                                                            GetValuePublishers);
                }
                // Mandatory options read as enabled regardless of role data.
                if (IsMandatory)
                {
                    return true;
                }
                foreach (IRole role in _currentUser.AllRoles)
                {
                    // A role with no entry in the list yields null through ?. and counts as not
                    // enabled; one role carrying the option is enough.
                    if (RestrictedList.Data.GetRoleRoles(role.Data)?.GetRoleAdditionalUserOptions(RestrictedListUserOptions.Data) != null)
                    {
                        return true;
                    }
                }
                // јдминистратор без ролей.
                if(isTemporarilyEnabled && _currentUser.IsAdministrator)
                {
                    return true;
                }
                return false;
            }
            set
            {
                // Writing the value already read is a no-op; for a mandatory option a true write
                // therefore does nothing.
                if (value == IsEnabled)
                {
                    return;
                }
                if (RestrictedListUserOptions == null)
                {
                    return;
                }
                var additionalUserOptionsData = RestrictedListUserOptions.Data;
                var isApplied = false;
                foreach (IRole role in _currentUser.AllRoles)
                {
                    // Example: a user with roles A and B where only A has an entry in the list:
                    // the option is added to or removed from A's entry, and isApplied becomes
                    // true.
                    var restrictedListRoleData = RestrictedList.Data.GetRoleRoles(role.Data);
                    if (restrictedListRoleData != null)
                    {
                        SetIsEnabledForRestrictedListRoleData(restrictedListRoleData, additionalUserOptionsData, value);
                        isApplied = true;
                    }
                }
                // јдминистратор может включить.
                if(!isApplied && _currentUser.IsAdministrator)
                {
                    isTemporarilyEnabled = value;
                    EmitEvent(new PropertyChangedEvent(nameof(IsEnabled)));
                }
            }
        }

        private void SetIsEnabledForRestrictedListRoleData(IRestrictedListRoleData restrictedListRoleData, IRestrictedListUserOptionsData propertiesAdditionalUserOptionsData, bool value)
        {
            if(value)
            {
                // True adds the option to the role entry; false removes it.
                restrictedListRoleData.EnsureRoleAdditionalUserOptions(propertiesAdditionalUserOptionsData);
                return;
            }
            restrictedListRoleData.RemoveRoleAdditionalUserOptions(propertiesAdditionalUserOptionsData);
        }

        public bool IsMandatory
        {
            get
            {
                // The member is built once; its Value is read on every access.
                return (_isMandatoryMember ?? (_isMandatoryMember =
                    _securityModelRegistry.CommonModelRegistry.MembersFactory.CreateCalculatedMember(this,
                                                                                                     CalculateIsMandatory,
                                                                                                     nameof(IsMandatory),
                                                                                                     GetPublishersForIsMandatory))).Value;
            }
        }

        private IList<IPublisher> GetPublishersForIsMandatory()
        {
            // These are the three inputs of CalculateIsMandatory: the user's administrator flag,
            // the list's IsMandatory and the security manager's edit right.
            List<IPublisher> result = new List<IPublisher>
            {
                new MemberProxy(_currentUser, nameof(IUser.IsAdministrator)),
                new MemberProxy(RestrictedList, nameof(IsMandatory))
            };
            ISecurityManager securityManager = _securityModelRegistry.SecurityManager;
            result.Add(new MemberProxy(securityManager, nameof(securityManager.CurrentUserCanEditGlobalStructure)));
            return result;
        }

        private bool CalculateIsMandatory()
        {
            // Example: an administrator gets false even when the restricted list itself is
            // mandatory.
            if (_currentUser.IsAdministrator || _securityModelRegistry.SecurityManager.CurrentUserCanEditGlobalStructure)
            {
                return false;
            }
            return RestrictedList.IsMandatory;
        }

        /// <summary>»змен€ема€ информаци€.</summary>
        public bool WriteAccess
        {
            // Always writable.
            get { return true; }
        }

        #endregion

        private void EventProcessingHandler(IPublisher publisher, ISubscriber subscriber, SubscriptionInfo info, Event @event)
        {
        }

        private ICollection<IPublisher> GetValuePublishers()
        {
            // A change in the list, in the option's role data collection or in the list's
            // IsMandatory member triggers ValueShouldBeRecalculated.
            return new List<IPublisher>
            {
                RestrictedList,
                RestrictedListUserOptions.Data.AdditionalUserOptionsRestrictedListRolesData,
                new MemberProxy(RestrictedList, nameof(IsMandatory))
            };
        }

        private void ValueShouldBeRecalculated(IPublisher publisher, ISubscriber subscriber, SubscriptionInfo info, Event @event)
        {
            // Nothing is recomputed here; the event only announces that IsEnabled may differ, and
            // the next read evaluates it again.
            EmitEvent(new PropertyChangedEvent(nameof(IsEnabled)));
        }
    }
}
