/*
 * Lists finished tickets from processes the current user started. It takes the user's owned lanes,
 * keeps those whose definition is an initiation lane, and maps each to its process's ticket. The
 * manager's finished-status check then filters the tickets. The calculation and the inherited
 * publisher list, which watches the owned lanes and each owned ticket's Status, go to the members
 * factory through the inherited TicketsMember field.
 */
using Welletec.Polynom.Wrapper.Security.Extensions.Model;
using Welletec.Polynom.Common.Subscriptions;

namespace Welletec.Polynom.Wrapper.Tickets.Extensions.Model.Categories
{
    public class MyFinishedTicketsCategory : TicketsCategory, IMyFinishedTicketsCategory
    {
        public MyFinishedTicketsCategory(ITicketsManager ticketsManager, Welletec.Polynom.Common.Subscriptions.ISubscriptionsManager subscriptionsManager, ITicketsModelRegistry registry) : base(ticketsManager, subscriptionsManager, registry)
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
            // Without a current user there are no owned lanes to read, so the category is empty
            // rather than failing.
            if (user == null)
            {
                return Array.Empty<ITicket>();
            }

            return Registry.GetAllLanesThatUserOwns(user)
                .Where(lane => Registry.IsLaneInitiation(lane.Definition))
                .Select(lane => lane.BusinessProcess.Ticket)
                .Where(ticket => Welletec.Polynom.Wrapper.Tickets.Extensions.Model.TicketsManager.StatusIsFinished(ticket.Status));
        }
    }
}
