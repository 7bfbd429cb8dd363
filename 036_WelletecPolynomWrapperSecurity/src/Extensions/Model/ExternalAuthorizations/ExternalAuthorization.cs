/*
 * Wraps IExternalAuthorizationData as a model object exposing a timestamp, a sync state, a usage
 * flag, a URL and a linked broker configuration. Scalar properties pass straight through to the
 * data, while the broker link stores only the configuration's data object and rebuilds a wrapper
 * on each read through the registry's ModelObjectsFactory. ProcessMemberChangedEvent republishes
 * data changes as PropertyChanged for the scalar properties.
 */
using System;
using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Engine.Common.Interfaces;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Members;

namespace Welletec.Polynom.Wrapper.Security.Extensions.Model.ExternalAuthorizations
{
    public class ExternalAuthorization : ModelObject, IExternalAuthorization
    {
        private readonly ISecurityModelRegistry _registry;

        public ExternalAuthorization(IExternalAuthorizationData data, ISecurityModelRegistry registry,
            ISubscriptionsManager subscriptionsManager) : base(data, subscriptionsManager, registry)
        {
            _registry = registry;
        }

        public new IExternalAuthorizationData Data => (IExternalAuthorizationData)base.Data;

        public DateTime LastTimestamp
        {
            get => Data.LastTimestamp;
            set => Data.LastTimestamp = value;
        }

        public bool SyncProcessState
        {
            get => Data.SyncProcessState;
            set => Data.SyncProcessState = value;
        }

        public bool Usage
        {
            get => Data.Usage;
            set => Data.Usage = value;
        }

        public string Url
        {
            get => Data.Url;
            set => Data.Url = value;
        }

        public IBrokerConfiguration BrokerConfiguration
        {
            // Each read asks the factory for a wrapper over the stored data; whether repeated
            // reads return the same instance is up to the factory.
            get => (IBrokerConfiguration)_registry.ModelObjectsFactory.Create(Data.BrokerConfiguration);
            // Private, so SetBrokerConfiguration is the public way in; null clears the link,
            // otherwise only the wrapped data object is stored.
            private set => Data.BrokerConfiguration = value != null ? value.Data : null;
        }

        public void SetBrokerConfiguration(IBrokerConfiguration brokerConfiguration)
        {
            BrokerConfiguration = brokerConfiguration;
        }

        protected override void ProcessMemberChangedEvent(string memberName)
        {
            base.ProcessMemberChangedEvent(memberName);

            // BrokerConfiguration has no case here, so changing the link raises no PropertyChanged
            // from this switch.
            switch (memberName)
            {
                case nameof(LastTimestamp) :
                    OnPropertyChanged(nameof(LastTimestamp));
                    break;
                case nameof(SyncProcessState): 
                    OnPropertyChanged(nameof(SyncProcessState));
                    break;
                case nameof(Usage) :
                    OnPropertyChanged(nameof(Usage));
                    break;
                case nameof(Url):
                    OnPropertyChanged(nameof(Url));
                    break;
            }

        }
    }
}
