namespace Welletec.Polynom.Wrapper.Notifications
{
    /// <summary>
    ///   Strongly typed access to the texts of StringResources.resx.
    /// </summary>
    internal class StringResources
    {
        private static global::System.Resources.ResourceManager resourceMan;

        internal static global::System.Resources.ResourceManager ResourceManager =>
            resourceMan ??= new global::System.Resources.ResourceManager("Welletec.Polynom.Wrapper.Notifications.StringResources", typeof(StringResources).Assembly);

        internal static global::System.Globalization.CultureInfo Culture { get; set; }

        internal static string MailNotificationSystemEmailEmpty => ResourceManager.GetString("MailNotificationSystemEmailEmpty", Culture);
        internal static string MailNotificationSystemHostEmpty => ResourceManager.GetString("MailNotificationSystemHostEmpty", Culture);
        internal static string MailNotificationSystemHostRange => ResourceManager.GetString("MailNotificationSystemHostRange", Culture);
        internal static string MailNotificationSystemSenderAddressEmpty => ResourceManager.GetString("MailNotificationSystemSenderAddressEmpty", Culture);
        internal static string MailNotificationSystemSenderAddressUnknown => ResourceManager.GetString("MailNotificationSystemSenderAddressUnknown", Culture);
        internal static string MailNotificationSystemLoginEmpty => ResourceManager.GetString("MailNotificationSystemLoginEmpty", Culture);
        internal static string MailNotificationSystemPasswordEmpty => ResourceManager.GetString("MailNotificationSystemPasswordEmpty", Culture);
        internal static string MailNotificationSystemFailedSendEmailToUser => ResourceManager.GetString("MailNotificationSystemFailedSendEmailToUser", Culture);
        internal static string MailNotificationSystemReason => ResourceManager.GetString("MailNotificationSystemReason", Culture);
        internal static string MailNotificationSystemSubject => ResourceManager.GetString("MailNotificationSystemSubject", Culture);
        internal static string MailNotificationSystemBody => ResourceManager.GetString("MailNotificationSystemBody", Culture);
    }
}
