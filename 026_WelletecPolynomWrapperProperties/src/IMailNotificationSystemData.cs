using Welletec.Polynom.Engine.Core.Interfaces;

namespace Welletec.Polynom.Wrapper.Notifications
{
    /// <summary> Данные системы оповещения по электронной почте</summary>
    public interface IMailNotificationSystemData : ICoreObject
    {
        #region Properties

        /// <summary> метод аутентификации на SMTP сервере</summary>
        MailAuthenticationMechanism AuthenticationMechanism { get; set; }

        /// <summary> кодировка сообщения</summary>
        MailBodyEncoding BodyEncoding { get; set; }

        /// <summary> адрес отправителя</summary>
        string From { get; set; }

        /// <summary> имя SMTP хоста</summary>
        string Host { get; set; }

        /// <summary> логин аутентификации на SMTP сервере</summary>
        string Login { get; set; }

        /// <summary> пароль аутентификации на SMTP сервере</summary>
        string Password { get; set; }

        /// <summary> порт SMTP</summary>
        int Port { get; set; }

        /// <summary> параметры защищенного канала SMTP сервера</summary>
        MailSecureSocketOptions SecureSocketOptions { get; set; }

        /// <summary> набор протоколов канала SMTP сервера</summary>
        int SslProtocols { get; set; }

        /// <summary> общая система оповещения</summary>
        INotificationSystemData NotificationSystem { get; set; }

        #endregion
    }
}
