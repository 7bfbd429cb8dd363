/*
 * Maps the four SSL settings of a wrapped configuration object, the certificate path, certificate
 * passphrase, server name and the flag for ignoring remote certificate chain errors, to API member
 * indexes from Meta.SslConfiguration. Reads return the stored values as they are, writes cast the
 * incoming object to string or bool and assign only on change, and change notifications from the
 * wrapper become queued property events for the same four members. The base class gets every index
 * first, and a false result means the index is unknown at this level.
 */
using Welletec.Polynom.Api.Metadata.Base;
using Welletec.Polynom.Api.Metadata.Meta;
using Welletec.Polynom.Api.Service.Implementations.Interfaces;
using Welletec.Polynom.Api.Service.Implementations.Operations;
using Welletec.Polynom.Api.Service.Internal;
using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Wrapper.FullMdm.Interfaces;

namespace Welletec.Polynom.Api.Service.Implementations.Objects
{
    /// <summary>
    /// Sealed, so the four-member mapping below is the complete set this type adds to what
    /// ModelObjectImpl handles.
    /// </summary>
    internal sealed class SslConfigurationImpl : ModelObjectImpl, ISslConfigurationImpl
    {
        // Создание экземпляра класса и инициализация оболочки полномодельного объекта
        internal SslConfigurationImpl(ObjectManager objectManager, ISslConfiguration fullMdmSslConfiguration)
            : base(objectManager, Meta.SslConfiguration, fullMdmSslConfiguration, true)
        {
            SslConfiguration = fullMdmSslConfiguration;
        }

        /// <summary>
        /// Оболочка полномодельного объекта
        /// </summary>
        public ISslConfiguration SslConfiguration { get; }

        #region Implementation IImplementation

        /// <summary>
        /// No SSL-specific operations exist, so this only forwards to the base and returns false
        /// for anything else.
        /// </summary>
        public override bool ExecuteOperation(SyncOverAsyncOperationImpl operationImpl, byte index)
        {
            if (base.ExecuteOperation(operationImpl, index))
                return true;

            return false;
        }

        // Метод получения значения свойства объекта
        // в случае когда свойство не определено, возвращает false, value = определения типа свойства по умолчанию.
        protected override bool GetValue(byte index, out object value)
        {
            if (base.GetValue(index, out value))
                return true;

            // All four members are simple values, so they are handed back directly without
            // ApiObjectData conversion.
            if (Meta.SslConfiguration.CertificatePath.Match(index))
            {
                value = SslConfiguration.CertificatePath;
                return true;
            }

            if (Meta.SslConfiguration.CertificatePassphrase.Match(index))
            {
                value = SslConfiguration.CertificatePassphrase;
                return true;
            }

            if (Meta.SslConfiguration.ServerName.Match(index))
            {
                value = SslConfiguration.ServerName;
                return true;
            }

            if (Meta.SslConfiguration.IgnoreRemoteCertificateChainErrors.Match(index))
            {
                value = SslConfiguration.IgnoreRemoteCertificateChainErrors;
                return true;
            }

            return false;
        }

        protected override bool SetValue(byte index, object value)
        {
            if (base.SetValue(index, value))
                return true;

            if (Meta.SslConfiguration.CertificatePath.Match(index))
            {
                // A non-string value throws InvalidCastException; null is accepted and compared by
                // content like any other string, so null over null does not call the setter.
                string v = (string)value;
                if (SslConfiguration.CertificatePath != v)
                    SslConfiguration.CertificatePath = v;
                return true;
            }

            if (Meta.SslConfiguration.CertificatePassphrase.Match(index))
            {
                string v = (string)value;
                if (SslConfiguration.CertificatePassphrase != v)
                    SslConfiguration.CertificatePassphrase = v;
                return true;
            }

            if (Meta.SslConfiguration.ServerName.Match(index))
            {
                string v = (string)value;
                if (SslConfiguration.ServerName != v)
                    SslConfiguration.ServerName = v;
                return true;
            }

            if (Meta.SslConfiguration.IgnoreRemoteCertificateChainErrors.Match(index))
            {
                // Unboxing requires a boxed bool; a null value or any other type throws here.
                // Writing false over a stored false leaves the wrapper untouched.
                bool v = (bool)value;
                if (SslConfiguration.IgnoreRemoteCertificateChainErrors != v)
                    SslConfiguration.IgnoreRemoteCertificateChainErrors = v;
                return true;
            }

            return false;
        }

        /// <summary>
        /// Сигнал об изменении свойства в оболочке полномодельного объекта.
        /// </summary>
        /// <param name="publisher">Базовый интерфейс издателей соответствий интерфейсам подписки, отписки (<see cref="ISubscriber{TPublisher}"/>)</param>
        /// <param name="propertyName">Имя свойства, которое изменилось (PascalCase).</param>
        protected override void ProcessPropertyChangedEvent(IPublisher publisher, string propertyName)
        {
            base.ProcessPropertyChangedEvent(publisher, propertyName);

            // Case labels must match the wrapper's property names exactly; a wrapper property with
            // a different name would produce no event for that member.
            switch (propertyName)
            {
                case "CertificatePath":
                    EnqueuePropertyEvent(Meta.SslConfiguration.CertificatePath);
                    break;
                case "CertificatePassphrase":
                    EnqueuePropertyEvent(Meta.SslConfiguration.CertificatePassphrase);
                    break;
                case "ServerName":
                    EnqueuePropertyEvent(Meta.SslConfiguration.ServerName);
                    break;
                case "IgnoreRemoteCertificateChainErrors":
                    EnqueuePropertyEvent(Meta.SslConfiguration.IgnoreRemoteCertificateChainErrors);
                    break;
            }
        }

        #endregion
    }
}
