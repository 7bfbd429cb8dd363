namespace Welletec.Polynom.Api
{
    /// <summary>
    /// Group of tickets records
    /// </summary>
    public interface ITransactionRecordsGroup : ITimedRecordsGroup, IDeleteableApiObject
    {
        /// <summary>
        /// A Collection of child transactions
        /// </summary>
        IApiReadOnlyCollection<ITransactionRecordsGroup> TransactionRecordsGroups { get; }
        /// <summary>
        /// The name of transaction
        /// </summary>
        string Name { get; }
        /// <summary>
        /// The result of the transaction
        /// </summary>
        TransactionRecordsGroupResult TransactionResult { get; }
        /// <summary>
        /// The user who performed transaction
        /// </summary>
        IUser User { get; }
        /// <summary>
        /// The result of the transaction 
        /// </summary>
        TransactionRecordsGroupResult Result { get; }
    }
}
