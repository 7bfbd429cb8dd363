using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.PersistentSubscriptions;

namespace Welletec.Polynom.Wrapper.Notifications.Extensions.Model
{
    /// <summary> Элемент, описывающий общие параметры системы оповещения</summary>
    public interface INotificationSystem : IModelObject
    {
        /// <summary>
        /// The raw stored data of the general notification settings, with the mail settings and
        /// enabled notification types.
        /// </summary>
        INotificationSystemData Data { get; }

        /// <summary> система оповещения электронной почты</summary>
        IMailNotificationSystem MailNotificationSystem { get; }

        /// <summary> система всплывающих оповещений</summary>
        IToastNotificationSystem ToastNotificationSystem { get; }

        /// <summary> общие типы оповещения</summary>
        NotificationTypes NotificationTypes { get; set; }

        /// <summary> метод вызова оповещения</summary>
        /// <param name="message">сообщение</param>
        /// <param name="owner">получатель</param>
        /// <param name="publisher">источник всплывающего сообщения</param>
        void Notify(NotificationMessage message, INotificationOwner owner, IToastMessagesPublisher publisher);
    }
}
