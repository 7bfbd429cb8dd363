/*
 * Lists tickets waiting for the current user to act. The candidate lanes are the lanes the user
 * owns, plus available lanes that nobody has taken yet. A lane counts only when its process's
 * current node sits on it and it is an execution or approving lane. The publisher override widens
 * what is watched beyond the base set. It adds the available-lanes publisher, each available
 * lane's User and each candidate process's CurrentNode, so that claiming a lane or advancing a
 * process recalculates the list.
 */
using Welletec.Polynom.Wrapper.Security.Extensions.Model;
using Welletec.Polynom.Wrapper.Tickets.Extensions.Model.BusinessProcesses;
using Welletec.Polynom.Common.Subscriptions;

namespace Welletec.Polynom.Wrapper.Tickets.Extensions.Model.Categories
{
    public class MyIncomingTicketsCategory : TicketsCategory, IMyIncomingTicketsCategory
    {
        public MyIncomingTicketsCategory(ITicketsManager ticketsManager, Welletec.Polynom.Common.Subscriptions.ISubscriptionsManager subscriptionsManager, ITicketsModelRegistry registry) : base(ticketsManager, subscriptionsManager, registry)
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

            var allLanesThatUserOwns = Registry.GetAllLanesThatUserOwns(user);
            // An available lane that already has a User is excluded here; if that user is the
            // current one, the lane still arrives through the owned set.
            var allLanesThatAreAvailableForUser = Registry.GetAllLanesThatAreAvailableForUser(user).Where(lane => lane.User == null);
            // Union drops a lane present in both sets, so a process is not checked twice for the
            // same lane.
            var lanes = allLanesThatUserOwns.Union(allLanesThatAreAvailableForUser).ToList();
            var incomingLanes = new List<ILane>();
            foreach (var lane in lanes)
            {
                // Example: a process whose current node is on lane B while the user holds lane A
                // skips A, because the work is not at the user's step. Once the node moves to A
                // and A is an approving lane, A is added.
                if (lane.BusinessProcess.CurrentNode.Lane == lane &&
                    (Registry.IsLaneExecution(lane.Definition) ||
                    Registry.IsLaneApproving(lane.Definition)))
                {
                    incomingLanes.Add(lane);
                }
            }
            // Materialized before the status filter so lane membership is fixed for this pass;
            // only Active and Returned tickets remain.
            return incomingLanes.Select(lane => lane.BusinessProcess.Ticket).ToList()
                .Where(ticket => ticket.Status == TicketStatus.Active ||
                                    ticket.Status == TicketStatus.Returned);
        }

        /// <summary>
        /// Возвращает наблюдаемые издатели заявок категории
        /// </summary>
        protected override IList<IPublisher> GetPublishersTickets()
        {
            var user = Registry.CurrentUser;
            var result = new List<IPublisher>();

            // The base list already watches owned lanes and ticket Status, and returns nothing
            // when there is no current user.
            result.AddRange(base.GetPublishersTickets());
            result.Add(Registry.GetPublisherAllLanesThatAreAvailableForUser(user));

            var allLanesThatUserOwns = Registry.GetAllLanesThatUserOwns(user);
            var allLanesThatAreAvailableForUser = Registry.GetAllLanesThatAreAvailableForUser(user).ToList();
            
            foreach (var lane in allLanesThatAreAvailableForUser)
            {
                // Watching User catches another user taking a free lane, which removes it from
                // this user's incoming list.
                result.Add(new Common.Extensions.Model.Members.MemberProxy(lane, nameof(ILane.User)));
            }

            var unionLane = allLanesThatAreAvailableForUser.Union(allLanesThatUserOwns);
            foreach (var lane in unionLane)
            {
                var businessProcess = lane.BusinessProcess;
                // Watching CurrentNode catches the process reaching or leaving the user's lane,
                // which is what the lane test above depends on.
                result.Add(new Common.Extensions.Model.Members.MemberProxy(businessProcess, nameof(IBusinessProcess.CurrentNode)));
            }

            return result;
        }
    }
}
