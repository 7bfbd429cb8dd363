namespace Welletec.Polynom.Api
{
    /// <summary>
    /// Toast notification
    /// </summary>
    public interface IToastMessage : IDeleteableApiObject
    {
        /// <summary>
        /// Toast subject
        /// </summary>
        string Subject { get; }
        /// <summary>
        /// Toast body
        /// </summary>
        string Body { get; }
        /// <summary>
        /// Toast date of creation
        /// </summary>
        DateTime DateOfCreation { get; }
        /// <summary>
        /// Indicates if toast notification is in favorites
        /// </summary>
        bool IsPinned { get; set; }
        /// <summary>
        /// Toast owner
        /// </summary>
        IToastOwner Owner { get; }
        /// <summary>
        /// Toast publisher
        /// </summary>
        IToastPublisher Publisher { get; }
    }
}
