/*
 * Lists the tickets the current user started that are still in progress. Owned initiation lanes
 * are mapped to their process ticket, and only Active or Returned tickets are kept. The inherited
 * publishers watch the owned lanes and each owned ticket's Status, which are the inputs that
 * decide membership here.
 */
using Welletec.Polynom.Wrapper.Security.Extensions.Model;
using Welletec.Polynom.Common.Subscriptions;

namespace Welletec.Polynom.Wrapper.Tickets.Extensions.Model.Categories
{
    public class MyOutgoingTicketsCategory : TicketsCategory, IMyOutgoingTicketsCategory
    {
        public MyOutgoingTicketsCategory(ITicketsManager ticketsManager, Welletec.Polynom.Common.Subscriptions.ISubscriptionsManager subscriptionsManager, ITicketsModelRegistry registry) : base(ticketsManager, subscriptionsManager, registry)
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

            // A ticket moves out of this list when its status leaves Active and Returned. Inactive
            // tickets appear in the inactive category, and tickets that pass the finished check
            // appear in the finished category.
            return Registry.GetAllLanesThatUserOwns(user)
                .Where(lane => Registry.IsLaneInitiation(lane.Definition))
                .Select(lane => lane.BusinessProcess.Ticket)
                .Where(ticket => ticket.Status == TicketStatus.Active || ticket.Status == TicketStatus.Returned);
        }
    }
}
