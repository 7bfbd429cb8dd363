/*
 * Represents a storable, identifiable ticket log owned by a classification item. It lists the
 * records of completed tickets and takes part in publish and subscribe.
 */
using Welletec.Polynom.Engine.Common.Interfaces;
using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Catalogization;

namespace Welletec.Polynom.Wrapper.Tickets.Extensions.Model.TicketsLogs
{
    public interface ITicketsLog: IPublisher, ISubscriptionMember, IStoreable, IIdentificable                              
    {
        IClassificationItem Owner { get; }

        IModelCollection<ITicketsLogRecord> CompletedTicketRecords { get; }
    }
}
