/*
 * Lists the tickets where the current user's execution or approving step is already behind them.
 * It compares the position of each owned lane with the position of the lane holding its process's
 * current node. Because that comparison depends on the process advancing, the publisher override
 * adds each owned process's CurrentNode to the base set of owned lanes and ticket statuses.
 */
using Welletec.Polynom.Wrapper.Tickets.Extensions.Model.BusinessProcesses;
using Welletec.Polynom.Common.Subscriptions;

namespace Welletec.Polynom.Wrapper.Tickets.Extensions.Model.Categories
{
    public class MyProcessedTicketsCategory : TicketsCategory, IMyProcessedTicketsCategory
    {
        public MyProcessedTicketsCategory(ITicketsManager ticketsManager, Welletec.Polynom.Common.Subscriptions.ISubscriptionsManager subscriptionsManager, ITicketsModelRegistry registry) : base(ticketsManager, subscriptionsManager, registry)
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

            // Example: with an owned lane at position 2, a current node on position 3 includes the
            // ticket. A node on position 2 includes it only when the ticket passes the finished
            // check, and a node on position 1 excludes it. Initiation lanes never qualify,
            // whatever their position.
            return Registry.GetAllLanesThatUserOwns(user)
                .Where(lane => (Registry.IsLaneExecution(lane.Definition) ||
                                Registry.IsLaneApproving(lane.Definition)) &&
                               (lane.BusinessProcess.CurrentNode.Lane.PositionInBusinessProcess > lane.PositionInBusinessProcess ||
                                lane.BusinessProcess.CurrentNode.Lane.PositionInBusinessProcess == lane.PositionInBusinessProcess &&
                                Welletec.Polynom.Wrapper.Tickets.Extensions.Model.TicketsManager.StatusIsFinished(lane.BusinessProcess.Ticket.Status))
                                )
                .Select(lane => lane.BusinessProcess.Ticket);
        }

        /// <summary>
        /// Возвращает наблюдаемые издатели заявок категории
        /// </summary>
        protected override IList<IPublisher> GetPublishersTickets()
        {
            var user = Registry.CurrentUser;
            if (user == null)
            {
                return Array.Empty<IPublisher>();
            }
            // The base already observes the owned lanes and each ticket's status.
            var result = new List<IPublisher>(base.GetPublishersTickets());

            // The process is reached through the ticket rather than the lane, so each owned lane
            // adds one CurrentNode proxy for its process.
            foreach (var lane in Registry.GetAllLanesThatUserOwns(user))
            {
                var ticket = lane.BusinessProcess.Ticket;
                var businessProcess = ticket.BusinessProcess;
                result.Add(new Common.Extensions.Model.Members.MemberProxy(businessProcess, nameof(IBusinessProcess.CurrentNode)));
            }

            return result;
        }
    }
}
