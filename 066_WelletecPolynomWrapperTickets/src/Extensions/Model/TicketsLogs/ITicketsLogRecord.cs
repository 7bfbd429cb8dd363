/*
 * Describes one log entry: the ticket, the log that holds the entry, and the ticket's name, number
 * and completion date as separate properties.
 */
using System;
using Welletec.Polynom.Wrapper.Common.Extensions.Model;

namespace Welletec.Polynom.Wrapper.Tickets.Extensions.Model.TicketsLogs
{
    public interface ITicketsLogRecord: IModelObject
    {
        ITicketsLogRecordData Data { get; }

        ITicket Ticket { get; }

        ITicketsLog Log { get; }

        string TicketName { get; }

        string TicketNumber { get; }

        DateTime TicketDateOfCompletion { get; }        
    }
}
