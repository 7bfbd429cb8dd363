/*
 * Stored form of a ticket log: its data, the classification item it belongs to, and its
 * completed-ticket records. AddRecord takes a ticket for that log.
 */
using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Catalogization;

namespace Welletec.Polynom.Wrapper.Tickets.Extensions.Model.TicketsLogs
{
    public interface ITicketsLogStored: IModelObject
    {
        ITicketsLogData Data { get; }

        IClassificationItem ClassificationItem { get; }

        IModelCollection<ITicketsLogRecord> CompletedTicketRecords { get; }

        void AddRecord(ITicket ticket);
    }
}
