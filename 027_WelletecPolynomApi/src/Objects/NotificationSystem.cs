/*
 * Implements a notification-system API object with a read-only mail notification subsystem and
 * read-write notification types, each tied to a metadata descriptor and a private backing field.
 * Properties pass their field by reference to RequestData or SendData, while the SetValue and
 * GetValue overrides map a byte index to the matching field so the base class can fill or read it,
 * trying the base class's own indices first.
 */
using Welletec.Polynom.Api.Metadata.Meta;
using Welletec.Polynom.Api.Metadata.Metas;

namespace Welletec.Polynom.Api.Objects
{
    /// <inheritdoc cref="INotificationSystem"/>
    internal class NotificationSystem : ApiObject, INotificationSystem
    {
        /// <summary> Создание экземпляра класса </summary>
        /// <param name="apiObjectMeta">Метаданные объекта</param>
        /// <param name="objectId"> Идентификатор объекта Api </param>
        public NotificationSystem(ApiObjectMeta apiObjectMeta, int objectId) : base(apiObjectMeta, objectId)
        {

        }

        private IMailNotificationSystem _mailNotificationSystem;
        public IMailNotificationSystem MailNotificationSystem =>
            RequestData(Meta.NotificationSystem.MailNotificationSystem, ref _mailNotificationSystem);

        private NotificationTypes _notificationTypes;
        public NotificationTypes NotificationTypes
        {
            get => RequestData(Meta.NotificationSystem.NotificationTypes, ref _notificationTypes);
            set => SendData(Meta.NotificationSystem.NotificationTypes, ref _notificationTypes, value);
        }

        #region NetWork

        /// <summary>
        /// Returns false when neither the base class nor either descriptor claims the index.
        /// </summary>
        protected override bool SetValue(byte index, object value)
        {
            if (base.SetValue(index, value))
                return true;

            if (Meta.NotificationSystem.MailNotificationSystem.Match(index))
            {
                _mailNotificationSystem = (IMailNotificationSystem)value;
                return true;
            }

            if (Meta.NotificationSystem.NotificationTypes.Match(index))
            {
                _notificationTypes = (NotificationTypes)value;
                return true;
            }

            return false;
        }

        /// <summary>
        /// Only NotificationTypes is readable here, as its int value; the mail subsystem index
        /// falls through to false.
        /// </summary>
        protected override bool GetValue(byte index, out object value)
        {
            if (base.GetValue(index, out value))
                return true;

            if (Meta.NotificationSystem.NotificationTypes.Match(index))
            {
                value = (int)_notificationTypes;
                return true;
            }

            return false;
        }

        #endregion
    }
}
