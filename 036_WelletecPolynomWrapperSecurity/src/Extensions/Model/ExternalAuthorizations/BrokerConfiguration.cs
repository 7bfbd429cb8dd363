/*
 * Abstract base for message broker connection settings: each property reads and writes the
 * matching field of the wrapped IBrokerConfigurationData. When ModelObject passes a changed member
 * name to ProcessMemberChangedEvent, the base handling runs first and then PropertyChanged is
 * raised under the same property name, so listeners on the wrapper follow edits made to the data.
 */
using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Engine.Common.Interfaces;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Members;

namespace Welletec.Polynom.Wrapper.Security.Extensions.Model.ExternalAuthorizations
{
    public abstract class BrokerConfiguration : ModelObject, IBrokerConfiguration
    {
        /// <summary>
        /// Receives the registry before the subscriptions manager and swaps them for ModelObject,
        /// which takes the subscriptions manager first.
        /// </summary>
        protected BrokerConfiguration(IBrokerConfigurationData data, ISecurityModelRegistry registry, ISubscriptionsManager subscriptionsManager) : base(data, subscriptionsManager, registry)
        {
        }

        public string Host
        {
            get => Data.Host;
            set => Data.Host = value;
        }

        public int Port
        {
            get => Data.Port;
            set => Data.Port = value;
        }

        public string Login
        {
            get => Data.Login;
            set => Data.Login = value;
        }

        public string Password
        {
            get => Data.Password;
            set => Data.Password = value;
        }

        public string QueueName
        {
            get => Data.QueueName;
            set => Data.QueueName = value;
        }

        /// <summary>
        /// Hides the base Data with a typed view; the cast holds because the constructor only
        /// accepts IBrokerConfigurationData.
        /// </summary>
        public new IBrokerConfigurationData Data => (IBrokerConfigurationData)base.Data;

        protected override void ProcessMemberChangedEvent(string memberName)
        {
            base.ProcessMemberChangedEvent(memberName);
            // Names other than these five are ignored here; RabbitMqConfiguration calls this first
            // and then handles its own names.
            switch (memberName)
            {
                case nameof(Host):
                    OnPropertyChanged(nameof(Host));
                    break;
                case nameof(Password): 
                    OnPropertyChanged(nameof(Password));
                    break;
                case nameof(Login):
                    OnPropertyChanged(nameof(Login));
                    break;
                case nameof(Port):
                    OnPropertyChanged(nameof(Port));
                    break;
                case nameof(QueueName):   
                    OnPropertyChanged(nameof(QueueName));
                    break;
      
            }
        }
    }
}
