/*
 * Base for ticket categories that supplies shared services, an object identity, an unread-ticket
 * view and event emission. A derived class provides Tickets, usually as a calculated member built
 * from its own calculation and GetPublishersTickets. UnreadTickets is then calculated on top of
 * that Tickets collection. It watches the collection and each ticket's IsUnread flag, so a change
 * in either recalculates it.
 */
using Welletec.Polynom.Engine.Core.Entity.Subscriptions;
using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Members;
using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Engine.Common.Interfaces;
using IMembersFactory = Welletec.Polynom.Wrapper.Common.Extensions.Model.Members.IMembersFactory;

namespace Welletec.Polynom.Wrapper.Tickets.Extensions.Model.Categories
{
    public abstract class TicketsCategory : ITicketsCategory
    {
        protected readonly ITicketsManager TicketsManager;
        protected readonly ITicketsModelRegistry Registry;
        protected readonly IMembersFactory MembersFactory;
        /// <summary>
        /// Protected so that derived classes can pass it by ref to the members factory as the slot
        /// for their Tickets member.
        /// </summary>
        protected WeakReference<ICalculatedCollectionMember<ITicket>>? TicketsMember;
        private WeakReference<ICalculatedCollectionMember<ITicket>>? _unreadTicketsMember;

        protected TicketsCategory(ITicketsManager ticketsManager, Welletec.Polynom.Common.Subscriptions.ISubscriptionsManager subscriptionsManager, ITicketsModelRegistry registry)
        {
            TicketsManager = ticketsManager;
            Registry = registry;
            MembersFactory = Registry.MembersFactory;
            SubscriptionsManager = subscriptionsManager;
            // The identity comes from the common registry's generator under this base type name,
            // so every category kind shares the same type name in the request.
            var commonId = registry.CommonModelRegistry.ObjectIdGenerator
                .GenerateObjectId(nameof(TicketsCategory));
            TypeId = commonId.TypeId;
            ObjectId = commonId.Id;
        }

        public IModelCollection<ITicket> UnreadTickets => MembersFactory.EnsureCalculatedCollectionMember(
            ref _unreadTicketsMember,
            this,
            CalculateUnreadTickets,
            GetPublishersUnreadTickets,
            nameof(UnreadTickets)).Collection;

        /// <summary>
        /// Вычисляет непрочитанные заявки категории
        /// </summary>
        private IEnumerable<ITicket> CalculateUnreadTickets()
        {
            // Reads the derived Tickets collection, so unread tickets are always a subset of the
            // category's current tickets.
            return Tickets.Where(ticket => ticket.IsUnread);
        }

        /// <summary>
        /// Возвращает наблюдаемые издатели непрочитанных заявок категории
        /// </summary>
        private IList<IPublisher> GetPublishersUnreadTickets()
        {
            // The collection itself is watched so that tickets entering or leaving the category
            // trigger recalculation. The per-ticket proxies cover a read flag changing on a ticket
            // that stays.
            var result = new List<IPublisher>() { Tickets };
            foreach (var ticket in Tickets)
            {
                result.Add(new Common.Extensions.Model.Members.MemberProxy(ticket, nameof(ITicket.IsUnread)));
            }

            return result;
        }

        public abstract IModelCollection<ITicket> Tickets { get; }

        /// <summary>
        /// Возвращает наблюдаемые издатели заявок категории
        /// </summary>
        protected virtual IList<IPublisher> GetPublishersTickets()
        {
            var user = Registry.CurrentUser;
            if (user == null)
            {
                // With no current user there is nothing to watch. The empty array is fixed-size,
                // which is why overrides copy it into a new list before adding to it.
                return Array.Empty<IPublisher>();
            }
            var result = new List<IPublisher>()
            {
                Registry.GetPublisherAllLanesThatUserOwns(user)
            };

            foreach (var lane in Registry.GetAllLanesThatUserOwns(user))
            {
                var ticket = lane.BusinessProcess.Ticket;   
                result.Add(new Common.Extensions.Model.Members.MemberProxy(ticket, nameof(ITicket.Status)));
            }

            return result;
        }

        public ISubscriptionsManager SubscriptionsManager { get; }
        
        /// <summary>
        /// Emission is always allowed, and the setter ignores assignments.
        /// </summary>
        public bool CanEmit { get => true; set { } }
        public void EmitEvent(Event anEvent)
        {
            SubscriptionsManager?.EmitEvent(this, anEvent);
            // Subscribers are notified before being removed, so they still receive the deletion
            // event itself.
            if (anEvent is StateChangedEvent { NewState: ObjectState.Deleted })
            {
                this.UnSubscribeAllSubscribers();
            }
        }
        public IEnumerable<ISubscriber> Subscribers { get; set; }
        
        #region Implementation of IIdentificable
        public int ObjectId { get; }
        public short TypeId { get; }
        #endregion
    }
}
