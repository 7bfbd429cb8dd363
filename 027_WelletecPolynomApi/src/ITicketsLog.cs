namespace Welletec.Polynom.Api
{
    /// <summary>
    /// Provides api tools to manage tickets log events
    /// </summary>
    public interface ITicketsLog : IApiObject
    {
        /// <summary>
        /// Returns the element that owns that log object
        /// </summary>
        IApiObject Owner { get; }
        /// <summary>
        /// Returns records for completed tickets
        /// </summary>
        IApiReadOnlyCollection<ITicketsLogRecord> CompletedTicketRecords { get; }
    }
}
