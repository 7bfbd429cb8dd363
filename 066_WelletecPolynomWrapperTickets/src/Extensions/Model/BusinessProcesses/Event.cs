/*
 * Abstract event node that only forwards its event data to BusinessProcessItem and adds no members
 * of its own.
 */
using Welletec.Polynom.Common.Subscriptions;

namespace Welletec.Polynom.Wrapper.Tickets.Extensions.Model.BusinessProcesses
{
    public abstract class Event : BusinessProcessItem, IEvent
    {
        public Event(IEventData data, ISubscriptionsManager subscriptionsManager, ITicketsModelRegistry registry)
            : base(data, subscriptionsManager, registry)
        {
        }
    }
}
