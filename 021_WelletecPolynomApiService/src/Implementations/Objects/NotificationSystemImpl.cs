/*
 * Exposes a wrapped notification system to the API layer. GetValue reads its mail notification
 * system and notification types, SetValue writes the notification types, and property-changed
 * notifications are forwarded as metadata events. Every override defers to the base class first
 * and handles only indexes the base did not claim. No operations are defined at this level.
 */
using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Api.Metadata.Base;
using Welletec.Polynom.Api.Metadata.Meta;
using Welletec.Polynom.Api.Service.Implementations.Interfaces;
using Welletec.Polynom.Api.Service.Implementations.Operations;
using Welletec.Polynom.Api.Service.Internal;
using Welletec.Polynom.Wrapper;
using Welletec.Polynom.Wrapper.FullMdm;
using Welletec.Polynom.Wrapper.FullMdm.Interfaces;
using Welletec.Polynom.Api;
using Welletec.Polynom.Api.DataContract.Objects;
using Welletec.Polynom.Tools;

namespace Welletec.Polynom.Api.Service.Implementations.Objects
{
    /// <summary>
    /// Реализация <see cref="INotificationSystem"/>.
    /// </summary>
    internal class NotificationSystemImpl : ModelObjectImpl, INotificationSystemImpl
    {
        #region Constructors

        /// <summary>
        /// Конструктор.
        /// </summary>
        internal NotificationSystemImpl(ObjectManager objectManager, INotificationSystem fullMdmNotificationSystem)
            : base(objectManager, Meta.NotificationSystem, fullMdmNotificationSystem, true)
        {
            // Stored under its concrete interface so the members below can reach notification
            // properties without casting the base reference.
            NotificationSystem = fullMdmNotificationSystem;
        }

        #endregion // Constructors

        #region Wrappers

        /// <inheritdoc cref="INotificationSystemImpl.NotificationSystem"/>
        public INotificationSystem NotificationSystem { get; }

        #endregion // Wrappers

        #region Public methods

        /// <inheritdoc />
        public override bool ExecuteOperation(SyncOverAsyncOperationImpl operationImpl, byte index)
        {
            // Only base operations exist for this type.
            if (base.ExecuteOperation(operationImpl, index))
                return true;

            // Every index the base rejects is reported as unhandled.
            return false;
        }

        #endregion // Public methods

        #region Protected methods

        /// <inheritdoc />
        protected override bool GetValue(byte index, out object value)
        {
            if (base.GetValue(index, out value))
                return true;

            if (Meta.NotificationSystem.MailNotificationSystem.Match(index))
            {
                // The mail notification system is an object, so it is converted to API data rather
                // than returned as the wrapped instance.
                value = ObjectManager.GetApiObjectData(NotificationSystem.MailNotificationSystem);
                return true;
            }

            if (Meta.NotificationSystem.NotificationTypes.Match(index))
            {
                // The enum goes out as its int value. For example, a value whose underlying number
                // is 5 is returned as the boxed int 5.
                value = (int)NotificationSystem.NotificationTypes;
                return true;
            }

            return false;
        }

        /// <inheritdoc />
        protected override bool SetValue(byte index, object value)
        {
            if (base.SetValue(index, value))
                return true;

            if (Meta.NotificationSystem.NotificationTypes.Match(index))
            {
                var current = NotificationSystem.NotificationTypes;
                // The incoming value must unbox to this enum type, otherwise the cast throws
                // InvalidCastException.
                var newValue = (Welletec.Polynom.Api.NotificationTypes)value;
                // Writing only on a difference keeps an unchanged value from reaching the wrapped
                // setter.
                if (current != newValue)
                    NotificationSystem.NotificationTypes = newValue;

                // True is returned even when nothing was written, because the index was
                // recognised.
                return true;
            }

            return false;
        }

        /// <inheritdoc />
        protected override void ProcessPropertyChangedEvent(IPublisher publisher, string propertyName)
        {
            // Base events are queued before the ones matched here.
            base.ProcessPropertyChangedEvent(publisher, propertyName);
            switch(propertyName)
            {
                // Names must match the wrapped object's property names. Unknown names are ignored.
                case "MailNotificationSystem":
                    EnqueuePropertyEvent(Meta.NotificationSystem.MailNotificationSystem);
                    break;
                case "NotificationTypes":
                    EnqueuePropertyEvent(Meta.NotificationSystem.NotificationTypes);
                    break;
                
            }
        }

        #endregion // Protected methods
    }
}
