namespace Welletec.Polynom.Api
{
    /// <summary>
    /// Provides api tools to manage tickets log records
    /// </summary>
    public interface ITicketsLogRecord : IApiObject
    {
        /// <summary>
        /// Returns the ticket
        /// </summary>
        ITicket Ticket { get; }
        /// <summary>
        /// Returns a log that contains this record
        /// </summary>
        ITicketsLog Log {  get; }
        /// <summary>
        /// Returns ticket name
        /// </summary>
        string TicketName { get; }
        /// <summary>
        /// Returns ticket number
        /// </summary>
        string TicketNumber { get; }
        /// <summary>
        /// Returns ticket date of completion
        /// </summary>
        DateTime TicketDateOfCompletion { get; }
    }
}
