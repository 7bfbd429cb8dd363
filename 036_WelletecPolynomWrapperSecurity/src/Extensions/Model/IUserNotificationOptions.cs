/*
 * Additional user options that hold a notification-types setting and its backing data.
 */
using Welletec.Polynom.Wrapper.Notifications;

namespace Welletec.Polynom.Wrapper.Security.Extensions.Model;

public interface IUserNotificationOptions : IAdditionalUserOptions
{
    IUserNotificationOptionsData Data { get; }

    NotificationTypes NotificationTypes { get; set; }
}
