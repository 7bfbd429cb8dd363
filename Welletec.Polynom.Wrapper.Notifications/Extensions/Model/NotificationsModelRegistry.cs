using Welletec.Polynom.Engine.Extensions;
using Welletec.Polynom.Engine.Core.Entity;
using Welletec.Polynom.Engine.Core.Interfaces;
using Welletec.Polynom.Wrapper.Common.Extensions.Model;

namespace Welletec.Polynom.Wrapper.Notifications.Extensions.Model
{
    /// <inheritdoc cref="INotificationsModelRegistry" />
    public class NotificationsModelRegistry : ModelRegistry, INotificationsModelRegistry
    {
        public NotificationsModelRegistry(ICoreObjectManager objectManager, INotificationsModelFactory factory, ICommonModelRegistry commonModelRegistry)
            : base(factory, objectManager)
        {
            ModelObjectsFactory = factory;
            CommonModelRegistry = commonModelRegistry;
        }

        public new INotificationsModelFactory ModelObjectsFactory { get; }

        public ICommonModelRegistry CommonModelRegistry { get; }

        /// <summary>
        /// The one notification system of the storage (a singleton, made on first use).
        /// </summary>
        public INotificationSystem NotificationSystem => ModelObjectsFactory.CreateNotificationSystem(_objectManager.Instance<NotificationSystemData>());

        public IMailNotificationSystem CreateMailNotificationSystem(INotificationSystem notificationSystem)
        {
            var data = _objectManager.Create<MailNotificationSystemData>(CoreObjectStorageType.Persistent);
            data.NotificationSystem = notificationSystem.Data;
            return ModelObjectsFactory.CreateMailNotificationSystem(data);
        }

        public IToastNotificationSystem CreateToastNotificationSystem(INotificationSystem notificationSystem)
        {
            var data = _objectManager.Create<ToastNotificationSystemData>(CoreObjectStorageType.Persistent);
            data.NotificationSystem = notificationSystem.Data;
            return ModelObjectsFactory.CreateToastNotificationSystem(data);
        }
    }
}
