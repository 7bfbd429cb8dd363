/*
 * Client-side proxy for one entry in a tickets log. It holds the completed ticket, its log, and
 * the ticket's name, number and completion date. Each property is read through RequestData into a
 * private field. SetValue fills those same fields by member index once the base class declines it.
 * There is no GetValue override, since no member has a setter.
 */
using Welletec.Polynom.Api.Metadata.Metas;
using Welletec.Polynom.Api.Metadata.Meta;
using System;
using System.Diagnostics.CodeAnalysis;

namespace Welletec.Polynom.Api.Objects
{
    internal class TicketsLogRecord : ApiObject, ITicketsLogRecord
    {
        private ITicket _ticket;
        private ITicketsLog _log;
        /// <summary>
        /// Name and number have their own fields, so reading them does not go through the Ticket
        /// property.
        /// </summary>
        private string _ticketName;
        private string _ticketNumber;
        private DateTime _ticketDateOfCompletion;

        public TicketsLogRecord(ApiObjectMeta apiObjectMeta, int objectId) :
            base(apiObjectMeta, objectId)
        { }
        public ITicket Ticket => RequestData(Meta.TicketsLogRecord.Ticket, ref _ticket);

        public ITicketsLog Log => RequestData(Meta.TicketsLogRecord.Log, ref _log);

        public string TicketName => RequestData(Meta.TicketsLogRecord.TicketName, ref _ticketName);

        public string TicketNumber => RequestData(Meta.TicketsLogRecord.TicketNumber, ref _ticketNumber);

        public DateTime TicketDateOfCompletion => RequestData(Meta.TicketsLogRecord.TicketDateOfCompletion, ref _ticketDateOfCompletion);

        /// <summary>
        /// Returns false for any index not matched by the base class or one of the five record
        /// members. Values are cast directly, so each must already carry its member's type.
        /// </summary>
        protected override bool SetValue(byte index, object value)
        {
            if (base.SetValue(index, value))
                return true;

            if (Meta.TicketsLogRecord.Ticket.Match(index))
            {
                _ticket = (ITicket)value;
                return true;
            }

            if (Meta.TicketsLogRecord.Log.Match(index))
            {
                _log = (ITicketsLog)value;
                return true;
            }

            if (Meta.TicketsLogRecord.TicketName.Match(index))
            {
                _ticketName = (string)value;
                return true;
            }

            if (Meta.TicketsLogRecord.TicketNumber.Match(index))
            {
                _ticketNumber = (string)value;
                return true;
            }

            if (Meta.TicketsLogRecord.TicketDateOfCompletion.Match(index))
            {
                _ticketDateOfCompletion = (DateTime)value;
                return true;
            }

            return false;
        }
    }
}
