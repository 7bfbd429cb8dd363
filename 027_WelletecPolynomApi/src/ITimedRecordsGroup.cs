namespace Welletec.Polynom.Api
{
    /// <summary>
    /// Group of elements with specific formatting
    /// </summary>
    public interface ITimedRecordsGroup : IRecordsGroup
    {
        /// <summary>
        /// Start time of editing/viewing a ticket
        /// </summary>
        DateTime OpeningDateTime { get; }
        /// <summary>
        /// Close time of editing/viewing a ticket
        /// </summary>
        DateTime ClosingDateTime { get; }
        /// <summary>
        /// Add directly a transaction Records Group 
        /// </summary> 
        /// <param name="openingDateTime">The start time of creating</param>
        /// <param name="closingDateTime">The close time of creating</param>
        /// <returns>Created transaction Records Group </returns>
        ITransactionRecordsGroup AddTransactionRecordsGroupDirectly(DateTime openingDateTime, DateTime closingDateTime, TransactionRecordsGroupResult result);
        /// <summary>
        /// Add directly a event record
        /// </summary>
        /// <param name="message">The action which was performed</param>
        /// <param name="dateTime">The time of performing</param>
        /// <param name="loggedObject">An api object which is logged</param>
        /// <param name="type">Type of event record</param>
        /// <returns>Created event record</returns>
        IEventRecord AddEventRecordDirectly(string message, DateTime dateTime, IApiObject loggedObject, EventRecordType type, IReference reference);
    }
}
