/*
 * Exposes every ticket in the manager's data as a stored collection member, with no calculation
 * step or publisher list, unlike the categories that derive their tickets from lanes.
 */
namespace Welletec.Polynom.Wrapper.Tickets.Extensions.Model.Categories
{
    public class AllTicketsCategory : TicketsCategory, IAllTicketsCategory
    {
        /// <summary>
        /// This field holds the stored member, because the inherited TicketsMember slot is typed
        /// for calculated members only.
        /// </summary>
        private System.WeakReference<Common.Extensions.Model.Members.IStoredCollectionMember<ITicket>>? _allTicketsMember;

        public AllTicketsCategory(ITicketsManager ticketsManager, Welletec.Polynom.Common.Subscriptions.ISubscriptionsManager subscriptionsManager, ITicketsModelRegistry registry) : base(ticketsManager, subscriptionsManager, registry)
        {
        }

        public override Common.Extensions.Model.IModelCollection<ITicket> Tickets => MembersFactory.EnsureStoredCollectionMember(
            ref _allTicketsMember, this.TicketsManager.Data.AllTickets, this, nameof(Tickets)).Collection;
    }
}
