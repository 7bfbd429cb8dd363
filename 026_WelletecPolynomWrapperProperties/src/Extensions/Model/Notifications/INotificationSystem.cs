using System.Collections.Generic;
using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Wrapper.Security.Extensions.Model;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Notifications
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

        /// <summary> общие типы оповещения</summary>
        NotificationTypes NotificationTypes { get; set; }

        /// <summary> метод вызова оповещения</summary>
        /// <param name="subject">тема сообщения</param>
        /// <param name="body">текст сообщения</param>
        /// <param name="users">список пользователей</param>
        void Notify(string subject, string body, IList<IUser> users);
    }
}
