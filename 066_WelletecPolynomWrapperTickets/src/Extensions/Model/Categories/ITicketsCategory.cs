/*
 * Groups tickets into an identifiable category that takes part in publish and subscribe. It
 * exposes all its tickets and, as a separate collection, the unread ones.
 */
using Welletec.Polynom.Engine.Common.Interfaces;
using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Wrapper.Common.Extensions.Model;

namespace Welletec.Polynom.Wrapper.Tickets.Extensions.Model.Categories
{
    public interface ITicketsCategory : IPublisher, ISubscriptionMember, IIdentificable
    {
        IModelCollection<ITicket> Tickets { get; }

        IModelCollection<ITicket> UnreadTickets { get; }
    }
}
