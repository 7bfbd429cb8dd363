/*
 * Lists the Inactive tickets of processes the current user started: owned lanes with an initiation
 * definition are mapped to their process ticket. The inherited publishers watch the owned-lane set
 * and each owned ticket's Status, which are the inputs this filter reads, and are paired with the
 * calculation in the members factory.
 */
using Welletec.Polynom.Wrapper.Security.Extensions.Model;
using Welletec.Polynom.Common.Subscriptions;

namespace Welletec.Polynom.Wrapper.Tickets.Extensions.Model.Categories
{
    public class MyInactiveTicketsCategory : TicketsCategory, IMyInactiveTicketsCategory
    {
        public MyInactiveTicketsCategory(ITicketsManager ticketsManager, Welletec.Polynom.Common.Subscriptions.ISubscriptionsManager subscriptionsManager, ITicketsModelRegistry registry) : base(ticketsManager, subscriptionsManager, registry)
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
            var user = Registry.CurrentUser;
            if (user == null)
            {
                return Array.Empty<ITicket>();
            }

            // Only Inactive passes. Active and Returned tickets from the same initiation lanes are
            // listed by the outgoing category instead.
            return Registry.GetAllLanesThatUserOwns(user)
                .Where(lane => Registry.IsLaneInitiation(lane.Definition))
                .Select(lane => lane.BusinessProcess.Ticket)
                .Where(ticket => ticket.Status == TicketStatus.Inactive);
        }
    }
}
