/*
 * Merges the user's inactive, outgoing, finished, incoming and processed categories into a single
 * list. The categories come from the tickets manager. The list recalculates whenever any of their
 * Tickets collections publishes a change. It does not watch lanes or statuses itself, since each
 * source category already does.
 */
using Welletec.Polynom.Common.Subscriptions;
namespace Welletec.Polynom.Wrapper.Tickets.Extensions.Model.Categories
{
    public class MyRelatedTicketsCategory : TicketsCategory, IMyRelatedTicketsCategory
    {
        public MyRelatedTicketsCategory(ITicketsManager ticketsManager, Welletec.Polynom.Common.Subscriptions.ISubscriptionsManager subscriptionsManager, ITicketsModelRegistry registry) : base(ticketsManager, subscriptionsManager, registry)
        {
        }

        public override Common.Extensions.Model.IModelCollection<ITicket> Tickets => MembersFactory.EnsureCalculatedCollectionMember(
            ref TicketsMember, 
            this,
            CalculateTickets, 
            GetPublishersTickets, 
            nameof(Tickets)).Collection;

        /// <summary>
        /// Вычисляет заявки категории
        /// </summary>
        private IEnumerable<ITicket> CalculateTickets()
        {
            // Distinct keeps one copy of a ticket listed by more than one category. For example, a
            // ticket that is both finished and processed for the user appears once.
            return GetMyRelatedTicketsCategories().SelectMany(category => category.Tickets).Distinct();
        }

        /// <summary>
        /// Возвращает наблюдаемые издатели заявок категории
        /// </summary>
        protected override IList<IPublisher> GetPublishersTickets()
        {
            var result = new List<IPublisher>();
            var relateTicketsCategories = GetMyRelatedTicketsCategories();

            // Only the source collections are watched. The base lane and status publishers are not
            // added, because those changes reach this list through the categories.
            result.AddRange(from category in relateTicketsCategories select category.Tickets);

            return result;
        }

        /// <summary>
        /// A new array is built on each call, so both methods read the manager's current category
        /// instances.
        /// </summary>
        private ITicketsCategory[] GetMyRelatedTicketsCategories()
        {
            return new []
            {
                TicketsManager.MyInactiveTicketsCategory,
                TicketsManager.MyOutgoingTicketsCategory,
                TicketsManager.MyFinishedTicketsCategory,
                TicketsManager.MyIncomingTicketsCategory,
                TicketsManager.MyProcessedTicketsCategory
            };
        }
    }
}
