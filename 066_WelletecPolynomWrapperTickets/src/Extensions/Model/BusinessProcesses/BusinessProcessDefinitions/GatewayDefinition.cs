/*
 * Wraps a gateway's data object; it adds nothing to the item definition beyond forwarding its
 * constructor arguments.
 */
using Welletec.Polynom.Common.Subscriptions;

namespace Welletec.Polynom.Wrapper.Tickets.Extensions.Model.BusinessProcesses.BusinessProcessDefinitions
{
  public class GatewayDefinition : BusinessProcessItemDefinition, IGatewayDefinition
  {
    public GatewayDefinition(IGatewayDefinitionData data, ISubscriptionsManager subscriptionsManager, ITicketsModelRegistry registry)
      : base(data, subscriptionsManager, registry)
    {
    }
  }
}
