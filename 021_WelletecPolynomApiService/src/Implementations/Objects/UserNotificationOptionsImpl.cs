/*
 * Exposes the notification-type setting of a wrapped IUserNotificationOptions through the
 * index-based object model. The base class is tried first in every entry point. The
 * NotificationTypes enum is read as an int and written back only when the new value differs. A
 * change notification for that property is turned into a queued property event.
 */
using Welletec.Polynom.Api.Metadata.Meta;
using Welletec.Polynom.Api.Service.Implementations.Collections;
using Welletec.Polynom.Api.Service.Implementations.Interfaces;
using Welletec.Polynom.Api.Service.Implementations.Operations;
using Welletec.Polynom.Api.Service.Internal;
using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Api;
using Welletec.Polynom.Wrapper.FullMdm.Interfaces;


namespace Welletec.Polynom.Api.Service.Implementations.Objects
{
    internal class UserNotificationOptionsImpl : ModelObjectImpl, IUserNotificationOptionsImpl
    {
        internal UserNotificationOptionsImpl(ObjectManager objectManager, IUserNotificationOptions fullMdmUserNotificationOptions) :
            base(objectManager, Meta.UserNotificationOptions, fullMdmUserNotificationOptions, true)
        {
            UserNotificationOptions = fullMdmUserNotificationOptions;
        }

        public IUserNotificationOptions UserNotificationOptions { get; }

        protected override bool GetValue(byte index, out object? value)
        {
            if (base.GetValue(index, out value))
                return true;

            if (Meta.UserNotificationOptions.NotificationTypes.Match(index))
            {
                // The enum is returned in its integer form, so clients see the numeric flag value.
                value = (int)UserNotificationOptions.NotificationTypes;
                return true;
            }
            return false;
        }

        protected override bool SetValue(byte index, object? value)
        {
            if (base.SetValue(index, value))
                return true;

            if (Meta.UserNotificationOptions.NotificationTypes.Match(index))
            {
                var oldValue = UserNotificationOptions.NotificationTypes;
                // The value is unboxed to NotificationTypes, so null throws. The assignment below
                // is skipped when the value already equals the current setting.
                var newValue = (NotificationTypes)value!;
                if (oldValue != newValue)
                {
                    UserNotificationOptions.NotificationTypes = newValue;
                }
                return true;
            }
            return false;
        }

        protected override void ProcessPropertyChangedEvent(IPublisher publisher, string propertyName)
        {
            base.ProcessPropertyChangedEvent(publisher, propertyName);

            // NotificationTypes is the only name mapped here, and every other property name is
            // left to the base class.
            switch (propertyName)
            {
                case nameof(UserNotificationOptions.NotificationTypes):
                    EnqueuePropertyEvent(Meta.UserNotificationOptions.NotificationTypes);
                    break;
            }
        }
    }
}
