using System.Collections.Generic;
using System.Security.Authentication;
using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Engine.Common.Interfaces;
using Welletec.Polynom.Engine.Core.Interfaces;
using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Presentation;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.RestrictedLists;
using Welletec.Polynom.Wrapper.Security.Extensions.Model;
using Welletec.Polynom.Tools;
using MailKit.Net.Smtp;
using MailKit.Security;
using MimeKit;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Notifications
{
    /// <summary> Элемент, описывающий общие параметры системы оповещения</summary>
    public class NotificationSystem : ModelObject, INotificationSystem
    {
        #region Fields
        private readonly IPropertiesModelRegistry _registry;

        #endregion

        #region Constructors

        /// <summary> Конструктор</summary>
        /// <param name="data">Данные об элементе</param>
        /// <param name="subscriptionsManager">Менеджер подписки</param>
        /// <param name="registry"></param>
        public NotificationSystem(INotificationSystemData data, ISubscriptionsManager subscriptionsManager, IPropertiesModelRegistry registry)
            : base(data, subscriptionsManager, registry)
        {
            _registry = registry;
        }

        #endregion
        #region Overrides of ModelObject

        /// <summary>
        /// Only the notification types are forwarded as a property change; others are left to the
        /// base class.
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
        /// A new mail wrapper is created from the factory on each access.
        /// </summary>
        public IMailNotificationSystem MailNotificationSystem => (IMailNotificationSystem)_registry.ModelObjectsFactory.Create(Data.MailNotificationSystem);

        public NotificationTypes NotificationTypes
        {
            get => Data.NotificationTypes;
            set => Data.NotificationTypes = value;
        }

        public void Notify(string subject, string body, IList<IUser> users)
        {
            // Email is a flag, so mail is sent whenever it is set, regardless of other bits; with
            // None nothing happens.
            if(NotificationTypes.HasFlag(NotificationTypes.Email))
                MailNotificationSystem.Notify(subject,body,users);
        }

        #endregion
    }
}
