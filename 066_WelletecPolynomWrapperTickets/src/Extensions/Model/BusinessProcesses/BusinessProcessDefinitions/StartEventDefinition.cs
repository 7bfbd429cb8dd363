/*
 * Wraps a start event's data object; it adds nothing to the event definition beyond forwarding its
 * constructor arguments.
 */
using Welletec.Polynom.Common.Subscriptions;

namespace Welletec.Polynom.Wrapper.Tickets.Extensions.Model.BusinessProcesses.BusinessProcessDefinitions
{
  public class StartEventDefinition : EventDefinition, IStartEventDefinition
  {
    public StartEventDefinition(IStartEventDefinitionData data, ISubscriptionsManager subscriptionsManager, ITicketsModelRegistry registry)
      : base(data, subscriptionsManager, registry)
    {
    }
  }
}
