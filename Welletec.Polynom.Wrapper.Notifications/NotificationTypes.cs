namespace Welletec.Polynom.Wrapper.Notifications
{
    /// <summary>
    /// Ways a user is notified; stored as an int member of the user's notification options.
    /// </summary>
    [Flags]
    public enum NotificationTypes
    {
        None = 0,
        Email = 1,
        Toast = 2,
        /// <summary>What new notification options start with.</summary>
        DefaultTypes = Toast
    }
}
