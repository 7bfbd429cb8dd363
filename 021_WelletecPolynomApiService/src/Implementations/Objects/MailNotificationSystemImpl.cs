/*
 * Exposes a wrapped mail notification system through the generic property, operation and
 * change-event hooks of ModelObjectImpl, addressing each member by a byte index. The hooks are
 * GetValue, SetValue, ExecuteOperation and ProcessPropertyChangedEvent. Each override asks the
 * base class first and stops at its answer if it claims the index. Only then does it test the
 * index against the Meta.MailNotificationSystem descriptors in turn. Reads and writes go straight
 * to the wrapped object. Property-change notifications raised by that object are turned back into
 * queued events keyed by the same descriptors, so reads, writes and events share one index space.
 */
using Welletec.Polynom.Api.Metadata;
using Welletec.Polynom.Api.Metadata.Meta;
using Welletec.Polynom.Api.Service.Implementations.Interfaces;
using Welletec.Polynom.Api.Service.Implementations.Operations;
using Welletec.Polynom.Api.Service.Internal;
using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Wrapper.FullMdm.Interfaces;

namespace Welletec.Polynom.Api.Service.Implementations.Objects
{
    internal class MailNotificationSystemImpl : ModelObjectImpl,
        IMailNotificationSystemImpl
    {


        #region Конструктор

        /// <summary>
        /// The base receives the MailNotificationSystem metadata descriptor and the wrapped object,
        /// with the flag true. The same reference is also kept under its specific interface so the
        /// overrides can reach mail-specific members without casting.
        /// </summary>
        internal MailNotificationSystemImpl(ObjectManager objectManager,
             IMailNotificationSystem fullMdmMailNotificationSystem)
            : base(objectManager, Meta.MailNotificationSystem, fullMdmMailNotificationSystem, true) 
        {
            MailNotificationSystem = fullMdmMailNotificationSystem;
        }

        #endregion


        #region Реализация IMailNotificationSystemImpl

        /// <summary>
        /// Holds the wrapped object that every getter, setter and operation below reads or writes.
        /// It is set once in the constructor.
        /// </summary>
        public IMailNotificationSystem MailNotificationSystem { get; }

        #endregion

        #region Переопределения

        /// <summary>
        /// Returns true when the index names an operation this class or its base handles, and false
        /// otherwise. A false result lets a caller try elsewhere.
        /// </summary>
        public override bool ExecuteOperation(SyncOverAsyncOperationImpl operationImpl, byte index)
        {
            if (base.ExecuteOperation(operationImpl, index))
            {
                return true;
            }

            if (Meta.MailNotificationSystem.TestConnection.Match(index)) 
            {
                // Any exception thrown by TestConnection leaves this method before ReturnVoid is
                // reached, so no result is recorded for the operation.
                MailNotificationSystem.TestConnection();
                return operationImpl.ReturnVoid();
            }

            return false;
        }

        /// <summary>
        /// Tries each descriptor in turn, and the first match wins. If none matches, value keeps
        /// whatever the base call put there and false is returned.
        /// </summary>
        protected override bool GetValue(byte index, out object value)
        {
            if (base.GetValue(index, out value))
            {
                return true;
            }

            if (Meta.MailNotificationSystem.Host.Match(index))
            {
                value = MailNotificationSystem.Host;
                return true;
            }

            if (Meta.MailNotificationSystem.Port.Match(index))
            {
                value = MailNotificationSystem.Port;
                return true;
            }

            if (Meta.MailNotificationSystem.AuthenticationMechanism.Match(index))
            {
                // Enum-typed members are handed out as int, not as their enum type. The same
                // applies to SecureSocketOptions, BodyEncoding and SslProtocols below.
                value = (int)MailNotificationSystem.AuthenticationMechanism;
                return true;
            }

            if (Meta.MailNotificationSystem.Login.Match(index))
            {
                value = MailNotificationSystem.Login;
                return true;
            }

            if (Meta.MailNotificationSystem.Password.Match(index))
            {
                value = MailNotificationSystem.Password;
                return true;
            }

            if (Meta.MailNotificationSystem.SecureSocketOptions.Match(index))
            {
                value = (int)MailNotificationSystem.SecureSocketOptions;
                return true;
            }

            if (Meta.MailNotificationSystem.From.Match(index))
            {
                value = MailNotificationSystem.From;
                return true;
            }

            if (Meta.MailNotificationSystem.BodyEncoding.Match(index))
            {
                value = (int)MailNotificationSystem.BodyEncoding;
                return true;
            }

            if (Meta.MailNotificationSystem.SslProtocols.Match(index))
            {
                value = (int)MailNotificationSystem.SslProtocols;
                return true;
            }

            return false;
        }

        /// <summary>
        /// Each branch casts the incoming object to the member's type. A value of the wrong type
        /// throws InvalidCastException, and a null sent for an int or enum member throws as well. A
        /// matched index returns true even when nothing was assigned.
        /// </summary>
        protected override bool SetValue(byte index, object value)
        {
            if (base.SetValue(index, value))
            {
                return true;
            }

            if (Meta.MailNotificationSystem.Host.Match(index))
            {
                // The setter is called only when the value differs. For example, sending
                // "smtp.example" when Host already holds it returns true without touching the
                // wrapped object.
                if (MailNotificationSystem.Host != (string)value)
                {
                    MailNotificationSystem.Host = (string)value;
                }
                return true;
            }

            if (Meta.MailNotificationSystem.Port.Match(index))
            {
                // The object must be a boxed int. With Port at 25, a value of 25 skips the
                // assignment, while 587 assigns and returns true.
                if (MailNotificationSystem.Port != (int)value)
                {
                    MailNotificationSystem.Port = (int)value;
                }
                return true;
            }

            if (Meta.MailNotificationSystem.AuthenticationMechanism.Match(index))
            {
                // GetValue hands this member out as int. Here the incoming object is unboxed
                // straight to the enum type instead.
                if (MailNotificationSystem.AuthenticationMechanism != (Welletec.Polynom.Api.MailAuthenticationMechanism)value)
                {
                    MailNotificationSystem.AuthenticationMechanism = (Welletec.Polynom.Api.MailAuthenticationMechanism)value;
                }
                return true;
            }

            if (Meta.MailNotificationSystem.Login.Match(index))
            {
                if (MailNotificationSystem.Login != (string)value)
                {
                    MailNotificationSystem.Login = (string)value;
                }
                return true;
            }

            if (Meta.MailNotificationSystem.Password.Match(index))
            {
                if (MailNotificationSystem.Password != (string)value)
                {
                    MailNotificationSystem.Password = (string)value;
                }
                return true;
            }

            if (Meta.MailNotificationSystem.SecureSocketOptions.Match(index))
            {
                if (MailNotificationSystem.SecureSocketOptions != (Welletec.Polynom.Api.MailSecureSocketOptions)value)
                {
                    MailNotificationSystem.SecureSocketOptions = (Welletec.Polynom.Api.MailSecureSocketOptions)value;
                }
                return true;
            }

            if (Meta.MailNotificationSystem.From.Match(index))
            {
                if (MailNotificationSystem.From != (string)value)
                {
                    MailNotificationSystem.From = (string)value;
                }
                return true;
            }

            if (Meta.MailNotificationSystem.BodyEncoding.Match(index))
            {
                if (MailNotificationSystem.BodyEncoding != (Welletec.Polynom.Api.MailBodyEncoding)value)
                {
                    MailNotificationSystem.BodyEncoding = (Welletec.Polynom.Api.MailBodyEncoding)value;
                }
                return true;
            }

            if (Meta.MailNotificationSystem.SslProtocols.Match(index))
            {
                if (MailNotificationSystem.SslProtocols != (System.Security.Authentication.SslProtocols)value)
                {
                    MailNotificationSystem.SslProtocols = (System.Security.Authentication.SslProtocols)value;
                }
                return true;
            }

            return false;
        }

        protected override void ProcessPropertyChangedEvent(IPublisher publisher, string propertyName)
        {
            // The base sees every notification first. The switch then adds events only for this
            // type's own members.
            base.ProcessPropertyChangedEvent(publisher, propertyName);

            // Names are matched through nameof on the wrapped members, so each case follows a
            // rename of those members. A property name not listed here enqueues nothing.
            switch (propertyName)
            {
                case nameof(MailNotificationSystem.Host):
                     EnqueuePropertyEvent(Meta.MailNotificationSystem.Host);
                    break;
                case nameof(MailNotificationSystem.Port):
                     EnqueuePropertyEvent(Meta.MailNotificationSystem.Port);
                    break;
                case nameof(MailNotificationSystem.AuthenticationMechanism):
                     EnqueuePropertyEvent(Meta.MailNotificationSystem.AuthenticationMechanism);
                    break;
                case nameof(MailNotificationSystem.Login):
                     EnqueuePropertyEvent(Meta.MailNotificationSystem.Login);
                    break;
                case nameof(MailNotificationSystem.Password):
                     EnqueuePropertyEvent(Meta.MailNotificationSystem.Password);
                    break;
                case nameof(MailNotificationSystem.SecureSocketOptions):
                     EnqueuePropertyEvent(Meta.MailNotificationSystem.SecureSocketOptions);
                    break;
                case nameof(MailNotificationSystem.From):
                     EnqueuePropertyEvent(Meta.MailNotificationSystem.From);
                    break;
                case nameof(MailNotificationSystem.BodyEncoding):
                     EnqueuePropertyEvent(Meta.MailNotificationSystem.BodyEncoding);
                    break;
                case nameof(MailNotificationSystem.SslProtocols):
                     EnqueuePropertyEvent(Meta.MailNotificationSystem.SslProtocols);
                    break;
            }
        }
        

        #endregion

    }
}
