/*
 * Abstract common base for the start and finish event definitions; it adds nothing to the item
 * definition beyond forwarding its constructor arguments.
 */
using Welletec.Polynom.Common.Subscriptions;

namespace Welletec.Polynom.Wrapper.Tickets.Extensions.Model.BusinessProcesses.BusinessProcessDefinitions
{
  public abstract class EventDefinition : BusinessProcessItemDefinition, IEventDefinition
  {
    public EventDefinition(IEventDefinitionData data, ISubscriptionsManager subscriptionsManager, ITicketsModelRegistry registry)
      : base(data, subscriptionsManager, registry)
    {
    }
  }
}
