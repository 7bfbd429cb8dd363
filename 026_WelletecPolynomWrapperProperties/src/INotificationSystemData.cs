using Welletec.Polynom.Engine.Core.Interfaces;

namespace Welletec.Polynom.Wrapper.Notifications
{
    /// <summary> Данные общих параметров системы оповещения</summary>
    public interface INotificationSystemData : ICoreObject
    {
        #region Properties

        /// <summary> общие типы оповещения</summary>
        NotificationTypes NotificationTypes { get; set; }

        /// <summary> система оповещения электронной почты</summary>
        IMailNotificationSystemData MailNotificationSystem { get; set; }

        /// <summary> система всплывающих оповещений</summary>
        IToastNotificationSystemData ToastNotificationSystem { get; set; }

        #endregion
    }
}
