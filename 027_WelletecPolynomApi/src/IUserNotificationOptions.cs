namespace Welletec.Polynom.Api
{
    /// <summary>
    /// User Notification options
    /// </summary>
    public interface IUserNotificationOptions : IApiObject
    {
        /// <summary>
        /// Notification message settings
        /// </summary>
        NotificationTypes NotificationTypes { get; set; }
    }
}
