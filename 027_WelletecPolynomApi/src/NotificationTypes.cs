namespace Welletec.Polynom.Api
{
    /// <summary>
    /// Notification types
    /// </summary>
    [Flags]
    public enum NotificationTypes
    {
        /// <summary>
        /// No notification type
        /// </summary>
        None = 0,
        /// <summary>
        /// Email notification
        /// </summary>
        Email = 1,
        /// <summary>
        /// Toast notification
        /// </summary>
        Toast = 2
    }
}
