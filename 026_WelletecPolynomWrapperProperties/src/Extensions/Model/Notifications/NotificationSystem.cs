/*
 * Combines the e-mail and pop-up notification subsystems stored under one INotificationSystemData
 * object and routes one message to both for a single owner. The registry's factory builds a
 * wrapper for each subsystem from the data on demand, and NotificationTypes decides whether e-mail
 * is considered at all.
 */
using System.Collections.Generic;
using System.Security.Authentication;
using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Engine.Common.Interfaces;
using Welletec.Polynom.Engine.Core.Interfaces;
using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Presentation;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.PersistentSubscriptions;
using Welletec.Polynom.Tools;
using MailKit.Net.Smtp;
using MailKit.Security;
using MimeKit;

namespace Welletec.Polynom.Wrapper.Notifications.Extensions.Model
{
    /// <summary> Элемент, описывающий общие параметры системы оповещения</summary>
    public class NotificationSystem : ModelObject, INotificationSystem
    {
        #region Fields
        private readonly INotificationsModelRegistry _registry;

        #endregion

        #region Constructors

        /// <summary> Конструктор</summary>
        /// <param name="data">Данные об элементе</param>
        /// <param name="subscriptionsManager">Менеджер подписки</param>
        /// <param name="registry"></param>
        public NotificationSystem(INotificationSystemData data, ISubscriptionsManager subscriptionsManager, INotificationsModelRegistry registry)
            : base(data, subscriptionsManager, registry)
        {
            _registry = registry;
        }

        #endregion
        #region Overrides of ModelObject

        /// <summary>
        /// After the base handling, forwards only a change of NotificationTypes as PropertyChanged.
        /// </summary>
        protected override void ProcessMemberChangedEvent(string memberName)
        {
            base.ProcessMemberChangedEvent(memberName);

            if (memberName == "NotificationTypes")
                OnPropertyChanged("NotificationTypes");
        }
        #endregion
        #region Implementation of IStoreable

        public INotificationSystemData Data => (INotificationSystemData)base.Data;
        #endregion

        #region Implementation of INotificationSystem.

        /// <summary>
        /// Each read creates a wrapper through the factory from the stored data. Missing data
        /// yields null, which Notify skips through the null-conditional call.
        /// </summary>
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
            // E-mail needs both the Email flag on the system and the owner's own switch. With
            // NotificationTypes = Email | Toast (3) and the owner enabled, mail is sent; with
            // DefaultTypes (Toast only) it is not. The mail system sends asynchronously, so this
            // returns before delivery.
            if(NotificationTypes.HasFlag(NotificationTypes.Email) && owner.IsEmailNotificationEnabled)
                MailNotificationSystem?.Notify(message.Subject, message.Body, new[] { owner });

            // The toast call is not gated by NotificationTypes here; it goes to the toast system
            // whenever one is configured.
            ToastNotificationSystem?.Notify(message, owner, publisher);
        }

        #endregion
    }
}
