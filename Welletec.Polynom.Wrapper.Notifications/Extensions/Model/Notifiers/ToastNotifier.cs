using Welletec.Polynom.Wrapper.Common.Extensions.Model.PersistentSubscriptions;

namespace Welletec.Polynom.Wrapper.Notifications.Extensions.Model.Notifiers
{
    /// <summary>
    /// Delivers a notification as a stored pop-up message to an owner who has toasts enabled.
    /// </summary>
    public class ToastNotifier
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
