using System.Collections.Generic;
using System.Security.Authentication;
using Welletec.Polynom.Wrapper.Common.Extensions.Model;

namespace Welletec.Polynom.Wrapper.Notifications.Extensions.Model
{
    /// <summary> Элемент, описывающий параметры системы оповещения по электронной почте</summary>
    public interface IMailNotificationSystem : IModelObject
    {
        #region Properties

        /// <summary> данные</summary>
        IMailNotificationSystemData Data { get; }

        /// <summary>имя SMTP хоста</summary>
        string Host { get; set; }

        /// <summary> порт SMTP</summary>
        int Port { get; set; }

        /// <summary> метод аутентификации на SMTP сервере</summary>
        MailAuthenticationMechanism AuthenticationMechanism { get; set; }

        /// <summary> логин аутентификации на SMTP сервере</summary>
        string Login { get; set; }

        /// <summary> пароль аутентификации на SMTP сервере</summary>
        string Password { get; set; }

        /// <summary> параметры защиенного канала SMTP сервера</summary>
        MailSecureSocketOptions SecureSocketOptions { get; set; }

        /// <summary> адрес отправителя</summary>
        string From { get; set; }

        /// <summary> набор протоколов канала SMTP сервера</summary>
        SslProtocols SslProtocols { get; set; }

        /// <summary> кодировка сообщения</summary>
        MailBodyEncoding BodyEncoding { get; set; }

        #endregion

        #region Methods

        /// <summary> метод вызова оповещения</summary>
        /// <param name="subject">тема сообщения</param>
        /// <param name="body">текст сообщения</param>
        /// <param name="users">список пользователей</param>
        void Notify(string subject, string body, IList<INotificationOwner> users);

        /// <summary> проверка соединения с SMTP сервером</summary>
        void TestConnection();

        #endregion
    }
}
