/*
 * Lane of a business process that binds a user, a set of available users and the items placed in
 * it. CanSetUser and CanDelete are calculated members. Each comes with a publisher list of ticket,
 * context and tickets-manager members, so the value is recomputed when any of those members
 * changes. Setting User goes through a CanSetUser check and then SetUserDirectly, which writes the
 * data and informs the business process. Delete checks CanDelete and asks the process definition
 * to remove the approving lane.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Engine.Core;
using Welletec.Polynom.Engine.Core.AccessControl.Exceptions;
using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Members;
using Welletec.Polynom.Wrapper.Security;
using Welletec.Polynom.Wrapper.Security.Extensions.Model;
using Welletec.Polynom.Wrapper.Tickets.Extensions.Model.BusinessProcesses.BusinessProcessDefinitions;

namespace Welletec.Polynom.Wrapper.Tickets.Extensions.Model.BusinessProcesses
{
    public class Lane : ModelObject, ILane
    {
        private readonly ITicketsModelRegistry _registry;

        public Lane(ILaneData data, ISubscriptionsManager subscriptionsManager, ITicketsModelRegistry registry) : base(
            data, subscriptionsManager, registry)
        {
            _registry = registry;
        }

        public new ILaneData Data
        {
            get { return (ILaneData) base.Data; }
        }
        
        public IBusinessProcess BusinessProcess
        {
            get { return _registry.TicketsModelFactory.CreateBusinessProcess(Data.BusinessProcess); }
        }

        public IUser User
        {
            get { return _registry.GetUser(Data.User); }
            set
            {
                // Assigning the current user returns before the permission check, so it never
                // throws even when CanSetUser is false.
                if (User == value) return;
                if (!CanSetUser) throw new AccessControlException();
                SetUserDirectly(value);
            }
        }

        private ICalculatedMember<bool> _canSetUser;

        /// <summary>
        /// No permission check here; returns false and does nothing when the value is unchanged,
        /// true after a change.
        /// </summary>
        public bool SetUserDirectly(IUser value)
        {
            var oldValue = User;
            if (oldValue == value) return false;
            // A null user clears the lane's user in the data.
            Data.User = value != null ? value.Data : null;
            // The process is told after the data is written, with the old and new users.
            BusinessProcess.OnLaneUserChanged(this, oldValue, value);
            return true;
        }

        public bool CanSetUser
        {
            get
            {
                return (_canSetUser ?? (_canSetUser = _registry.MembersFactory.CreateCalculatedMember(this, CalculateCanSetUser, "CanSetUser", GetPublishersCanSetUser))).Value;
            }
        }

        private bool CalculateCanSetUser()
        {
            // Administrators pass before the status check, so ticket status does not limit them.
            if (_registry.TicketsManager.CanCurrentUserEditTicketsAsAdministrator)
                return true;
            if (!BusinessProcess.Ticket.IsAllowedToEditByCurrentStatus)
                return false;
            var currentTicket = BusinessProcess.Ticket;
            var isOwnerOfAnyLane = currentTicket.IsCurrentUserOwnerOfAnyLane;
            var canEditBusinessProcess = BusinessProcess.Context.CanEditBusinessProcess;
            var isCurrentLane = BusinessProcess.CurrentNode.Lane == this;
            var isOwnerOfCurrentLane = currentTicket.IsCurrentUserOwnerOfCurrentLane;
            // Here & binds tighter than ||, giving (owner of any lane and process editable) or
            // (this is the current lane and the user owns it). Example: editing is disabled in the
            // context but this lane is current and owned by the user, so the result is true.
            return isOwnerOfAnyLane & canEditBusinessProcess || isCurrentLane & isOwnerOfCurrentLane;
        }

        /// <summary>
        /// Ticket, context and manager are resolved once, when the list is built, and each is
        /// watched through a weak proxy on the member CalculateCanSetUser reads.
        /// </summary>
        IList<IPublisher> GetPublishersCanSetUser()
        {
            var ticketsManager = _registry.TicketsManager;
            var businessProcess = BusinessProcess;
            var businessProcessContext = businessProcess.Context;
            var ticket = businessProcess.Ticket;
            var result = new List<IPublisher>
                         {
                             new MemberProxy(ticketsManager, "CanCurrentUserEditTicketsAsAdministrator", SubscriptionMode.Weak),
                             new MemberProxy(businessProcessContext, "CanEditBusinessProcess", SubscriptionMode.Weak),
                             new MemberProxy(ticket, "IsCurrentUserOwnerOfAnyLane", SubscriptionMode.Weak),
                             new MemberProxy(ticket, "IsAllowedToEditByCurrentStatus", SubscriptionMode.Weak),
                             new MemberProxy(ticket, "IsCurrentUserOwnerOfCurrentLane", SubscriptionMode.Weak)
                         };
            return result;
        }
        
        public new ILaneDefinition Definition
        {
            get
            {
                return _registry.TicketsModelFactory.CreateLaneDefinition(Data.Definition);
            }
        }

        private WeakReference<IStoredCollectionMember<IBusinessProcessItem>> _businessProcessItemsMember;

        public IModelCollection<IBusinessProcessItem> BusinessProcessItems
        {
            get
            {
                var member = _registry.MembersFactory.EnsureStoredCollectionMember<IBusinessProcessItemData, IBusinessProcessItem>(ref _businessProcessItemsMember, Data.BusinessProcessItems, this, "BusinessProcessItems");
                return member.Collection;
            }
        }
        
        private WeakReference<IStoredCollectionMember<IUser>> _availableUsers;

        public IModelCollection<IUser> AvailableUsers
        {
            get
            {
                // Available users are ensured through the common model registry's members factory,
                // not the tickets registry's.
                var member = _registry.PropertiesModelRegistry.CommonModelRegistry.MembersFactory.EnsureStoredCollectionMember<IUserData, IUser>(ref _availableUsers, Data.AvailableUsers, this, "AvailableUsers");
                return member.Collection;
            }
        }

        public void AddAvailableUser(IUser user)
        {
            Data.EnsureRoleAvailableUsers(user.Data);
        }

        public void ClearAvailableUsers()
        {
            // The roles are copied with ToList first so removing them does not change the sequence
            // being enumerated.
            foreach (IUserData item in Data.AvailableUsers.ToList())
            {
                Data.RemoveRoleAvailableUsers(item);
            }
        }

        public int PositionInBusinessProcess
        {
            // Position is the index of this lane's data among the process's lanes.
            get { return Data.BusinessProcess.Lanes.IndexOf(Data); }
        }

        private ICalculatedMember<bool> _canDelete;
        
        public bool CanDelete
        {
            get
            {
                return (_canDelete ?? (_canDelete =
                    _registry.MembersFactory.CreateCalculatedMember(this, CalculateCanDelete,
                        "CanDelete", GetPublishersCanDelete))).Value;
            }
        }

        private bool CalculateCanDelete()
        {
            // Only approving lanes can be deleted. A lane at or before the current node's lane is
            // kept: with the current lane at 2, lanes 1 and 2 give false and lane 3 goes on to the
            // next checks.
            if (!_registry.IsLaneApproving(Definition))
                return false;
            if (BusinessProcess.CurrentNode.Lane.PositionInBusinessProcess >= PositionInBusinessProcess)
                return false;

            // Any user task in this lane holding stored display items blocks deletion.
            foreach (var item in BusinessProcessItems.OfType<IUserTask>())
            {
                if (item.BusinessProcessDisplayStoredItems.Count != 0)
                    return false;
            }

            // The administrator check comes after the structural checks, so administrators cannot
            // delete lanes that fail them either.
            if (_registry.TicketsManager.CanCurrentUserEditTicketsAsAdministrator)
                return true;
            if (!BusinessProcess.Ticket.IsAllowedToEditByCurrentStatus)
                return false;
            // Unlike CanSetUser, there is no alternative path through owning the current lane.
            return BusinessProcess.Ticket.IsCurrentUserOwnerOfAnyLane & BusinessProcess.Context.CanEditBusinessProcess;
        }

        /// <summary>
        /// Covers CurrentNode, each user task's display item collection as of the time the list is
        /// built, and the permission members used by CalculateCanDelete.
        /// </summary>
        private IList<IPublisher> GetPublishersCanDelete()
        {
            var ticketsManager = _registry.TicketsManager;
            var result = new List<IPublisher>
                         {
                             new MemberProxy(BusinessProcess, "CurrentNode", SubscriptionMode.Weak)
                         };
            foreach (var item in BusinessProcessItems.OfType<IUserTask>())
            {
                result.Add(item.BusinessProcessDisplayStoredItems);
            }
            result.Add(new MemberProxy(ticketsManager, "CanCurrentUserEditTicketsAsAdministrator", SubscriptionMode.Weak));
            var ticket = BusinessProcess.Ticket;
            result.Add(new MemberProxy(ticket, "IsCurrentUserOwnerOfAnyLane", SubscriptionMode.Weak));
            result.Add(new MemberProxy(ticket, "IsAllowedToEditByCurrentStatus", SubscriptionMode.Weak));
            var businessProcessContext = BusinessProcess.Context;
            result.Add(new MemberProxy(businessProcessContext, "CanEditBusinessProcess", SubscriptionMode.Weak));          
            return result;
        }

        public void Delete()
        {
            if(!CanDelete)
                throw new AccessControlException();
            // Removal goes through the process definition, given both the process and this lane.
            BusinessProcess.Definition.RemoveApprovingLane(BusinessProcess, this);
        }

        /// <summary>
        /// A data change of User is raised again as a property change on this wrapper, so listeners
        /// of its User property are notified.
        /// </summary>
        protected override void ProcessMemberChangedEvent(string memberName)
        {
            base.ProcessMemberChangedEvent(memberName);
            if(memberName == "User")
                OnPropertyChanged("User");
        }
    }
}
