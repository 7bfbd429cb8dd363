/*
 * Owns one accountable security-element container and is itself a storable publisher and a
 * subscriber. The container refers back to its owner through its own property.
 */
using Welletec.Polynom.Wrapper.Common.Extensions.Model;

namespace Welletec.Polynom.Wrapper.Tickets.Extensions.Model.TicketContexts.StructureItemBasedBusinessProcess
{
    public interface IAccountableSecurityElementsContainerOwner : IStoreablePublisher, Welletec.Polynom.Common.Subscriptions.ISubscriber
    {
        IAccountableSecurityElementsContainer Container { get; }
    }
}
