using Welletec.Polynom.Engine.Core.Interfaces;
using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Wrapper.Notifications.Extensions.Model.Notifiers;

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
            NotificationSystem = new ToastNotifier();
        }

        public new INotificationsModelFactory ModelObjectsFactory { get; }

        public ICommonModelRegistry CommonModelRegistry { get; }

        public INotificationSystem NotificationSystem { get; }
    }
}
