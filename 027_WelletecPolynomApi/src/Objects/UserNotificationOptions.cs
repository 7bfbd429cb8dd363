/*
 * Exposes a single NotificationTypes value, read through RequestData and written through SendData
 * with the Meta.UserNotificationOptions entry and a ref to the backing field. SetValue and
 * GetValue map a byte index onto that field after the base ApiObject has had first chance.
 * GetValue returns the enum as an int.
 */
using Welletec.Polynom.Api.Metadata.Meta;
using Welletec.Polynom.Api.Metadata.Metas;

namespace Welletec.Polynom.Api.Objects
{
    internal class UserNotificationOptions : ApiObject, IUserNotificationOptions
    {
        #region Поля

        private NotificationTypes _notificationTypes;

        #endregion

        #region Конструкторы

        public UserNotificationOptions(ApiObjectMeta apiObjectMeta, int objectId) : base(apiObjectMeta, objectId)
        { }

        #endregion

        #region Свойства

        /// <inheritdoc/>
        public NotificationTypes NotificationTypes
        {
            get => RequestData(Meta.UserNotificationOptions.NotificationTypes, ref _notificationTypes);
            set => SendData(Meta.UserNotificationOptions.NotificationTypes, ref _notificationTypes, value);
        }

        #endregion

        #region Методы

        /// <inheritdoc/>
        protected override bool SetValue(byte index, object value)
        {
            if (base.SetValue(index, value))
                return true;
            // Unboxing throws if the value is null or is not a NotificationTypes or its underlying
            // integral type.
            if (Meta.UserNotificationOptions.NotificationTypes.Match(index)) { _notificationTypes = (NotificationTypes)value; return true; }
            return false;
        }

        /// <inheritdoc/>
        protected override bool GetValue(byte index, out object value)
        {
            if (base.GetValue(index, out value))
                return true;
            // The enum is converted to int, so callers receive a boxed number rather than a
            // NotificationTypes value.
            if (Meta.UserNotificationOptions.NotificationTypes.Match(index)) { value = (int)_notificationTypes; return true; }
            return false;
        }

        #endregion
    }
}
