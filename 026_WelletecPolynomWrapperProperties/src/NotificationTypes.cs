using System;

namespace Welletec.Polynom.Wrapper.Notifications
{
    /// <summary> типы оповещения</summary>
    [Flags]
    public enum NotificationTypes
    {
        /// <summary> Без оповещения</summary>
        None = 0,
        /// <summary> По электронной почте</summary>
        Email = 1,
        /// <summary> Всплывающим сообщением</summary>
        Toast = 2,
        /// <summary>What new notification options start with.</summary>
        DefaultTypes = Toast
    }
}
