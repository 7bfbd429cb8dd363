namespace Welletec.Polynom.Api
{
    /// <summary>
    /// Provides API for tickets category
    /// </summary>
    public interface ITicketsCategory : IApiObject
    {
        /// <summary>
        /// Returns tickets from category
        /// </summary>
        IApiReadOnlyCollection<ITicket> Tickets { get; }
        /// <summary>
        /// Returns unread tickets from category
        /// </summary>
        IApiReadOnlyCollection<ITicket> UnreadTickets { get; }
        /// <summary>
        /// Constructs a default table for that category
        /// </summary>
        IAsyncOperation<ITable> CreateTableAsync();
    }
}
