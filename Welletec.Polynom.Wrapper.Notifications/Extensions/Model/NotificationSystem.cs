using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.PersistentSubscriptions;

namespace Welletec.Polynom.Wrapper.Notifications.Extensions.Model
{
    /// <summary> Элемент, описывающий общие параметры системы оповещения</summary>
    public class NotificationSystem : ModelObject, INotificationSystem
    {
        private readonly INotificationsModelRegistry _registry;

        /// <summary> Конструктор</summary>
        public NotificationSystem(INotificationSystemData data, ISubscriptionsManager subscriptionsManager, INotificationsModelRegistry registry)
            : base(data, subscriptionsManager, registry)
        {
            _registry = registry;
        }

        protected override void ProcessMemberChangedEvent(string memberName)
        {
            base.ProcessMemberChangedEvent(memberName);

            if (memberName == "NotificationTypes")
                OnPropertyChanged("NotificationTypes");
        }

        public new INotificationSystemData Data => (INotificationSystemData)base.Data;

        public IMailNotificationSystem MailNotificationSystem =>
            Data.MailNotificationSystem == null ? null : _registry.ModelObjectsFactory.CreateMailNotificationSystem(Data.MailNotificationSystem);

        public IToastNotificationSystem ToastNotificationSystem =>
            Data.ToastNotificationSystem == null ? null : _registry.ModelObjectsFactory.CreateToastNotificationSystem(Data.ToastNotificationSystem);

        public NotificationTypes NotificationTypes
        {
            get => Data.NotificationTypes;
            set => Data.NotificationTypes = value;
        }

        /// <summary>
        /// Mail goes out when the system has e-mail on and the owner has it enabled; a pop-up
        /// message when the owner has toasts enabled.
        /// </summary>
        public void Notify(NotificationMessage message, INotificationOwner owner, IToastMessagesPublisher publisher)
        {
            if (NotificationTypes.HasFlag(NotificationTypes.Email) && owner.IsEmailNotificationEnabled)
                MailNotificationSystem?.Notify(message.Subject, message.Body, new[] { owner });

            ToastNotificationSystem?.Notify(message, owner, publisher);
        }
    }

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
