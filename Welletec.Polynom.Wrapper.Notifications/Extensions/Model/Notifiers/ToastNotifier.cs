using Welletec.Polynom.Wrapper.Common.Extensions.Model.PersistentSubscriptions;

namespace Welletec.Polynom.Wrapper.Notifications.Extensions.Model.Notifiers
{
    /// <summary>
    /// Delivers a notification as a stored pop-up message to an owner who has toasts enabled.
    /// E-mail delivery needs the mail settings of the notification system, which no file holds.
    /// </summary>
    public class ToastNotifier : INotificationSystem
    {
        public void Notify(NotificationMessage message, INotificationOwner owner, IToastMessagesPublisher publisher)
        {
            if (owner.IsToastNotificationEnabled)
            {
                owner.CreateToastMessage(message, publisher);
            }
        }
    }
}
