/*
 * Adds RabbitMQ-specific settings to BrokerConfiguration: a virtual host, an SSL switch and a
 * linked SSL configuration. As with the broker link in ExternalAuthorization, the SSL link keeps
 * only the data object and the getter rebuilds a wrapper through the registry's factory. Change
 * handling defers to the broker base and then adds cases for the two new scalar names.
 */
using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Engine.Common.Interfaces;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Members;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Events;

namespace Welletec.Polynom.Wrapper.Security.Extensions.Model.ExternalAuthorizations
{
    public class RabbitMqConfiguration : BrokerConfiguration, IRabbitMqConfiguration
    {
        private readonly ISecurityModelRegistry _registry;

        /// <summary>
        /// Takes the subscriptions manager before the registry, the reverse of the
        /// BrokerConfiguration constructor, and swaps them when calling it.
        /// </summary>
        public RabbitMqConfiguration(IRabbitMqConfigurationData data, 
            ISubscriptionsManager subscriptionsManager, ISecurityModelRegistry registry) 
            : base(data, registry, subscriptionsManager)
        {
            _registry = registry;
        }

        public string VirtualHost
        {
            get => Data.VirtualHost;
            set => Data.VirtualHost = value;
        }

        public new IRabbitMqConfigurationData Data => (IRabbitMqConfigurationData) base.Data;

        public ISslConfiguration SslConfiguration
        {
            get => (ISslConfiguration) _registry.ModelObjectsFactory.Create(Data.SslConfiguration);
            // Private setter; SetSslConfiguration is the public entry, and null clears the link.
            private set => Data.SslConfiguration = value != null ? value.Data : null;
        }

        /// <summary>
        /// A separately stored flag; attaching or clearing the SSL link does not change it.
        /// </summary>
        public bool UseSsl
        {
            get => Data.UseSsl;
            set => Data.UseSsl = value;
        }

        public void SetSslConfiguration(ISslConfiguration sslConfiguration)
        {
            SslConfiguration = sslConfiguration;
        }

        protected override void ProcessMemberChangedEvent(string memberName)
        {
            base.ProcessMemberChangedEvent(memberName);
            
            switch (memberName)
            {
                case nameof(VirtualHost):
                    OnPropertyChanged(nameof(VirtualHost));
                    break;
                case nameof(UseSsl):
                    OnPropertyChanged(nameof(UseSsl));
                    break;
            }
        }
    }
}
