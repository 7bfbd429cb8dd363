/*
 * Persistent event argument that carries one NotificationMessage, so a notification can travel
 * through anything that accepts IPersistentEventArgs, such as RaisePersistentEvent.
 */
namespace Welletec.Polynom.Wrapper.Common.Extensions.Model.PersistentSubscriptions
{
    public class PersistentNotificationChangedEventArgs : IPersistentEventArgs
    {
        public PersistentNotificationChangedEventArgs(NotificationMessage notificationMessage)
        {
            NotificationMessage = notificationMessage;
        }

        public NotificationMessage NotificationMessage { get; }
    }
}
