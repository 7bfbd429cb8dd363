/*
 * Start event node that only forwards its data to Event and adds no members or input commands of
 * its own.
 */
using Welletec.Polynom.Common.Subscriptions;

namespace Welletec.Polynom.Wrapper.Tickets.Extensions.Model.BusinessProcesses
{
    public class StartEvent: Event, IStartEvent
    {
        public StartEvent(IStartEventData data, ISubscriptionsManager subscriptionsManager, ITicketsModelRegistry registry)
            : base(data, subscriptionsManager, registry)
        {
        }
    }
}
