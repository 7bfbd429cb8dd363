/*
 * Model wrapper for the TLS settings of a broker connection: certificate passphrase and path,
 * server name, and whether remote certificate chain errors are ignored. Each property passes
 * straight through to ISslConfigurationData, and ProcessMemberChangedEvent republishes data
 * changes as PropertyChanged under the same names after the base class has handled them. It holds
 * no reference back to the RabbitMqConfiguration that links to its data.
 */
using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Engine.Common.Interfaces;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Members;

namespace Welletec.Polynom.Wrapper.Security.Extensions.Model.ExternalAuthorizations
{
    public class SslConfiguration : ModelObject, ISslConfiguration
    {
        /// <summary>
        /// Accepts the registry before the subscriptions manager and reorders them for ModelObject;
        /// the registry is not kept because nothing here resolves linked objects.
        /// </summary>
        public SslConfiguration(ISslConfigurationData data, ISecurityModelRegistry registry, 
            ISubscriptionsManager subscriptionsManager) : base(data, subscriptionsManager, registry)
        {
        }

        public new ISslConfigurationData Data => (ISslConfigurationData) base.Data;

        /// <summary>
        /// Stored and returned exactly as given, unlike Permission.Description, which is converted
        /// before storing.
        /// </summary>
        public string CertificatePassphrase
        {
            get => Data.CertificatePassphrase;
            set => Data.CertificatePassphrase = value;
        }      
        public string CertificatePath
        {
            get => Data.CertificatePath;
            set => Data.CertificatePath = value;
        }
        /// <summary>
        /// Only stores the flag; its effect on certificate validation depends on the code that
        /// consumes this configuration.
        /// </summary>
        public bool IgnoreRemoteCertificateChainErrors
        {
            get => Data.IgnoreRemoteCertificateChainErrors;
            set => Data.IgnoreRemoteCertificateChainErrors = value;
        }
        public string ServerName
        {
            get => Data.ServerName;
            set => Data.ServerName = value;
        }

        protected override void ProcessMemberChangedEvent(string memberName)
        {
            base.ProcessMemberChangedEvent(memberName);

            switch (memberName)
            {
                case nameof(CertificatePassphrase) : 
                    OnPropertyChanged(nameof(CertificatePassphrase));
                    break;
                case nameof(CertificatePath) :
                    OnPropertyChanged(nameof(CertificatePath));
                    break;
                case nameof(IgnoreRemoteCertificateChainErrors) :
                    OnPropertyChanged(nameof(IgnoreRemoteCertificateChainErrors));
                    break;
                case nameof(ServerName):
                    OnPropertyChanged(nameof(ServerName));
                    break;
            }

        }
    }
}
