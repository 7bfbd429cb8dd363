using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.PersistentSubscriptions;

namespace Welletec.Polynom.Wrapper.Notifications.Extensions.Model
{
    /// <summary> Система всплывающих оповещений</summary>
    public class ToastNotificationSystem : ModelObject, IToastNotificationSystem
    {
        private readonly Notifiers.ToastNotifier _notifier = new Notifiers.ToastNotifier();

        public ToastNotificationSystem(IToastNotificationSystemData data, ISubscriptionsManager subscriptionsManager, INotificationsModelRegistry registry)
            : base(data, subscriptionsManager, registry)
        {
        }

        public new IToastNotificationSystemData Data => (IToastNotificationSystemData)base.Data;

        public void Notify(NotificationMessage message, INotificationOwner owner, IToastMessagesPublisher publisher)
        {
            _notifier.Notify(message, owner, publisher);
        }
    }
}
