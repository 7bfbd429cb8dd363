namespace Welletec.Polynom.Api
{
    /// <summary>
    /// Provides API tools to work with tickets
    /// </summary>
    public interface ITicketsManager : INumeratorOwner
    {
        // Read by the application server on its in-process objects (the wrapper member of the same name).
        global::Welletec.Polynom.Api.INumerator Numerator { get => throw new NotSupportedException(); }
        /// <summary>
        /// Contains all tickets
        /// </summary>
        [Obsolete("Became obsolete in version 24")]
        IApiReadOnlyCollection<ITicket> AllTickets { get; }
        /// <summary>
        /// Contains tickets that are marked for changes
        /// </summary>
        [Obsolete("Became obsolete in version 24")]
        IApiReadOnlyCollection<ITicket> MyRelatedTickets { get; }
        /// <summary>
        /// Contains inactive tickets for user with changes
        /// </summary>
        [Obsolete("Became obsolete in version 24")]
        IApiReadOnlyCollection<ITicket> MyInactiveTickets { get; }
        /// <summary>
        /// Contains outgoing tickets
        /// </summary>
        [Obsolete("Became obsolete in version 24")]
        IApiReadOnlyCollection<ITicket> MyOutgoingTickets { get; }
        /// <summary>
        /// Contains finished tickets with outgoing tickets
        /// </summary>
        [Obsolete("Became obsolete in version 24")]
        IApiReadOnlyCollection<ITicket> MyFinishedTickets { get; }
        /// <summary>
        /// Contains incoming tickets for user
        /// </summary>
        [Obsolete("Became obsolete in version 24")]
        IApiReadOnlyCollection<ITicket> MyIncomingTickets { get; }
        /// <summary>
        /// Contains processed tickets
        /// </summary>
        [Obsolete("Became obsolete in version 24")]
        IApiReadOnlyCollection<ITicket> MyProcessedTickets { get; }
        /// <summary>
        /// Provides concept appointer for tickets
        /// </summary>
        [Obsolete("Became obsolete in version 24")]
        ITicketConceptAppointer ConceptAppointer { get; }
        /// <summary>
        /// Returns all tickets category
        /// </summary>
        ITicketsCategory AllTicketsCategory { get; }
        /// <summary>
        /// Returns tickets category that is marked for user to have changes 
        /// </summary>
        ITicketsCategory MyRelatedTicketsCategory { get; }
        /// <summary>
        /// Returns tickets category for user inactive tickets
        /// </summary>
        ITicketsCategory MyInactiveTicketsCategory { get; }
        /// <summary>
        /// Returns tickets category for user outgoing tickets
        /// </summary>
        ITicketsCategory MyOutgoingTicketsCategory { get; }
        /// <summary>
        /// Returns tickets category for user finished tickets with outgoing tickets
        /// </summary>
        ITicketsCategory MyFinishedTicketsCategory { get; }
        /// <summary>
        /// Returns tickets category for user incoming tickets
        /// </summary>
        ITicketsCategory MyIncomingTicketsCategory { get; }
        /// <summary>
        /// Returns tickets category with tickets that are already processed
        /// </summary>
        ITicketsCategory MyProcessedTicketsCategory { get; }
        /// <summary>
        /// Returns ticket migration manager
        /// </summary>
        ITicketMigrationManager TicketMigrationManager { get; }
        /// <summary>
        /// Creates new ticket instance
        /// </summary>
        /// <returns></returns>
        ITicket CreateTicket(string structureItemLocation);
        /// <summary>
        /// Returns the storage for approving stages from the structure item
        /// </summary>
        ITicketStructureItemContextStorage GetAccountableUsersSettingsFor(IStructureItem structureItem);
        /// <summary>
        /// Constructs a default table for tickets
        /// </summary>
        [Obsolete("Became obsolete in version 24")]
        IAsyncOperation<ITable> CreateAllTicketsTableAsync();
        /// <summary>
        /// Constructs a default table for tickets that are marked for user to have changes
        /// </summary>
        [Obsolete("Became obsolete in version 24")]
        IAsyncOperation<ITable> CreateMyRelatedTicketsTableAsync();
        /// <summary>
        /// Constructs a default table for user inactive tickets
        /// </summary>
        [Obsolete("Became obsolete in version 24")]
        IAsyncOperation<ITable> CreateMyInactiveTicketsTableAsync();
        /// <summary>
        /// Constructs a default table for user outgoing tickets
        /// </summary>
        [Obsolete("Became obsolete in version 24")]
        IAsyncOperation<ITable> CreateMyOutgoingTicketsTableAsync();
        /// <summary>
        /// Constructs a default table for user finished tickets with outgoing tickets
        /// </summary>
        [Obsolete("Became obsolete in version 24")]
        IAsyncOperation<ITable> CreateMyFinishedTicketsTableAsync();
        /// <summary>
        /// Constructs a default table for user incoming ticket
        /// </summary>
        [Obsolete("Became obsolete in version 24")]
        IAsyncOperation<ITable> CreateMyIncomingTicketsTableAsync();
        /// <summary>
        /// Constructs a default table for already processed tickets
        /// </summary>
        [Obsolete("Became obsolete in version 24")]
        IAsyncOperation<ITable> CreateMyProcessedTicketsTableAsync();
        /// <summary>
        /// Returns tickets log for api object
        /// </summary>
        /// <param name="sourceObject">The api object that sends event to log</param>
        ITicketsLog GetTicketsLog(IApiObject sourceObject);
        /// <summary>
        /// Creates new ticket message
        /// </summary>
        /// <returns></returns>
        ITicketMessage CreateTicketMessage(
            ITicketMessagesOwner ticketMessagesOwner,
            TicketMessageType messageType,
            string body,
            string headerStored,
            DateTime dateOfCreation,
            bool isEdited,
            IUser author);
    }
}
