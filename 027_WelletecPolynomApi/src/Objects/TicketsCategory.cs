/*
 * Client-side proxy for a ticket category that exposes all tickets and unread tickets as lazily
 * created managed collections. It also starts table creation on the server. It holds no scalar
 * state, so it has no SetValue or GetValue override.
 */
using Welletec.Polynom.Api.Metadata.Metas;
using Welletec.Polynom.Api.Collections;
using Welletec.Polynom.Api.Metadata.Meta;

namespace Welletec.Polynom.Api.Objects
{
    internal class TicketsCategory : ApiObject, ITicketsCategory
    {
        private ManagedApiCollection _tickets;
        private ManagedApiCollection _unreadTickets;

        public TicketsCategory(ApiObjectMeta apiObjectMeta, int objectId) :
            base(apiObjectMeta, objectId)
        { }

        public IApiReadOnlyCollection<ITicket> Tickets =>
            EnsureManagedCollection<ITicket>(Meta.TicketsCategory.Tickets, ref _tickets);

        public IApiReadOnlyCollection<ITicket> UnreadTickets =>
            EnsureManagedCollection<ITicket>(Meta.TicketsCategory.UnreadTickets, ref _unreadTickets);

        /// <summary>
        /// Returns the asynchronous operation handle from ProxyClient directly; the table is
        /// reached only through that handle.
        /// </summary>
        public IAsyncOperation<ITable> CreateTableAsync() =>
            ProxyClient.Execute<IAsyncOperation<ITable>, ITicketsCategory>(this, Meta.TicketsCategory.CreateTableAsync);
    }
}
