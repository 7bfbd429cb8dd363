/*
 * Presents a toast message to the API layer: its subject, body, creation date, pin state, owner
 * and publisher can be read, only the pin state can be written, and the message can be deleted.
 * Each override tries the base class first and then matches the metadata index against the toast
 * message members, returning false when none match. Property-change notifications from the wrapped
 * message are mapped back to metadata members and queued as API events.
 */
using Welletec.Polynom.Api.Metadata.Meta;
using Welletec.Polynom.Api.Service.Implementations.Interfaces;
using Welletec.Polynom.Api.Service.Implementations.Operations;
using Welletec.Polynom.Api.Service.Internal;
using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Wrapper.FullMdm.Interfaces;

namespace Welletec.Polynom.Api.Service.Implementations.Objects
{
    internal class ToastMessageImpl : ModelObjectImpl, IToastMessageImpl
    {
        #region internal
        internal ToastMessageImpl(ObjectManager objectManager, IToastMessage fullMdmToastMessage) : base(objectManager, Meta.ToastMessage, fullMdmToastMessage, true)
        {
            ToastMessage = fullMdmToastMessage;
        }
        #endregion

        #region IToastMessageImpl
        public IToastMessage ToastMessage { get; }
        #endregion

        #region IDeleteableApiObjectImpl
        /// <summary>
        /// Returns the wrapped message itself, so deleting through this view acts on the same
        /// object that the typed property holds.
        /// </summary>
        public IDeleteableApiObject DeleteableApiObject { get { return ToastMessage; } }
        #endregion

        #region ModelObjectImpl
        /// <summary>
        /// Dispatches synchronous operations by index; the only one added here is Delete, and
        /// unknown indexes return false.
        /// </summary>
        public override bool ExecuteOperation(SyncOverAsyncOperationImpl operationImpl, byte index)
        {
            if (base.ExecuteOperation(operationImpl, index))
                return true;

            if (Meta.IntfDeleteableApiObject.Delete.Match(index))
            {
                ToastMessage.Delete();
                // Delete produces no value, so the call is completed with ReturnVoid instead of
                // ReturnResult.
                return operationImpl.ReturnVoid();
            }

            return false;
        }

        protected override bool GetValue(byte index, out object value)
        {
            if (base.GetValue(index, out value))
                return true;

            if (Meta.ToastMessage.Subject.Match(index))
            {
                value = ToastMessage.Subject;
                return true;
            }

            if (Meta.ToastMessage.Body.Match(index))
            {
                value = ToastMessage.Body;
                return true;
            }

            if (Meta.ToastMessage.DateOfCreation.Match(index))
            {
                value = ToastMessage.DateOfCreation;
                return true;
            }

            if (Meta.ToastMessage.IsPinned.Match(index))
            {
                value = ToastMessage.IsPinned;
                return true;
            }

            if (Meta.ToastMessage.Owner.Match(index))
            {
                // Owner and Publisher are object references and are converted with
                // GetApiObjectData, while subject, body, date and pin state are returned as
                // stored.
                value = ObjectManager.GetApiObjectData(ToastMessage.Owner);
                return true;
            }
            
            if (Meta.ToastMessage.Publisher.Match(index))
            {
                value = ObjectManager.GetApiObjectData(ToastMessage.Publisher);
                return true;
            }

            return false;
        }

        protected override bool SetValue(byte index, object value)
        {
            if (base.SetValue(index, value))
                return true;

            if (Meta.ToastMessage.IsPinned.Match(index))
            {
                bool currentValue = ToastMessage.IsPinned;

                // Unboxing throws if value is null or not a bool. The wrapped property is written
                // only when the value changes, and the method still returns true when the value is
                // unchanged, so the index counts as handled.
                bool newValue = (bool)value;
                if (currentValue != newValue)
                {
                    ToastMessage.IsPinned = newValue;
                }

                return true;
            }

            return false;
        }

        /// <summary>
        /// Maps each property name reported by the wrapped message to its metadata member and
        /// queues an API property event; names not listed add nothing beyond the base call.
        /// </summary>
        protected override void ProcessPropertyChangedEvent(IPublisher publisher, string propertyName)
        {
            base.ProcessPropertyChangedEvent(publisher, propertyName);

            switch (propertyName)
            {
                case nameof(ToastMessage.Subject):
                    EnqueuePropertyEvent(Meta.ToastMessage.Subject);
                    break;

                case nameof(ToastMessage.Body):
                    EnqueuePropertyEvent(Meta.ToastMessage.Body);
                    break;

                case nameof(ToastMessage.DateOfCreation):
                    EnqueuePropertyEvent(Meta.ToastMessage.DateOfCreation);
                    break;

                case nameof(ToastMessage.IsPinned):
                    EnqueuePropertyEvent(Meta.ToastMessage.IsPinned);
                    break;

                case nameof(ToastMessage.Owner):
                    EnqueuePropertyEvent(Meta.ToastMessage.Owner);
                    break;

                case nameof(ToastMessage.Publisher):
                    EnqueuePropertyEvent(Meta.ToastMessage.Publisher);
                    break;
            }
        }
        #endregion
    }
}
