namespace Welletec.Polynom.Api
{
    /// <summary>
    /// Transaction API
    /// </summary>
    public interface ITransaction : IApiObject
    {
        /// <summary>
        /// Imitate events before commit message
        /// </summary>
        void PreCommit();
        /// <summary>
        /// Apply the transaction
        /// </summary>
        void Commit();
        /// <summary>
        /// Rollback the transaction
        /// </summary>
        void Rollback();
        /// <summary>
        /// Returns flag is the transaction active
        /// </summary>
        /// <returns></returns>
        bool IsActive();
    }
}
