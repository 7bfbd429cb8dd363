using System;

namespace Welletec.Polynom.Wrapper.Properties
{
    /// <summary> типы оповещения</summary>
    [Flags]
    public enum NotificationTypes : uint
    {
        /// <summary> Без оповещения</summary>
        None = 0,
        /// <summary> По электронной почте</summary>
        Email = 1
    }
}
