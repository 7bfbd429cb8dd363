namespace Welletec.Polynom.Engine.Core.Exceptions
{
    /// <summary>
    /// An object space transaction was used after it had been committed, rolled back or failed.
    /// </summary>
    public class InvalidTransactionState : Exception
    {
        public InvalidTransactionState()
            : base("The transaction is in an invalid state.")
        {
        }
    }
}
