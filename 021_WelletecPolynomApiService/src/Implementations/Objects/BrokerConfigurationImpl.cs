/*
 * Maps five settings of a wrapped broker configuration onto the API's index-based reads, writes
 * and change events. The five are host, login, password, port and queue name. GetValue and
 * SetValue test each setting's metadata entry only after the base class declines the index.
 * ProcessPropertyChangedEvent turns a change reported by name on the wrapped object into an event
 * for the matching metadata entry. The class is abstract, and subclasses supply the metadata
 * passed to the constructor.
 */
using Welletec.Polynom.Api.Metadata.Meta;
using Welletec.Polynom.Api.Metadata.Metas;
using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Api.Service.Internal;
using Welletec.Polynom.Api.Service.Implementations.Interfaces;
using Welletec.Polynom.Api.Service.Implementations.Operations;
using Welletec.Polynom.Wrapper.FullMdm.Interfaces;


namespace Welletec.Polynom.Api.Service.Implementations.Objects
{
    internal abstract class BrokerConfigurationImpl : ModelObjectImpl, IBrokerConfigurationImpl
    {
        /// <summary>
        /// apiObjectMeta comes from the concrete subclass, so these handlers serve every broker
        /// configuration type built on this class.
        /// </summary>
        internal BrokerConfigurationImpl(ObjectManager objectManager, ApiObjectMeta apiObjectMeta, IBrokerConfiguration fullMdmBrokerConfiguration) :
            base(objectManager, apiObjectMeta, fullMdmBrokerConfiguration, true)
        {
            BrokerConfiguration = fullMdmBrokerConfiguration;
        }

        public IBrokerConfiguration BrokerConfiguration { get; }

        public override bool ExecuteOperation(SyncOverAsyncOperationImpl operationImpl, byte index)
        {
            // No operations are added here: any index the base does not run returns false.
            if (base.ExecuteOperation(operationImpl, index))
                return true;

            return false;
        }

        protected override bool GetValue(byte index, out object? value)
        {
            if (base.GetValue(index, out value))
                return true;
            
            // Each read returns the wrapped setting as is, including null strings.
            if (Meta.BrokerConfiguration.Host.Match(index))
            {
                value = BrokerConfiguration.Host;
                return true;
            }

            if (Meta.BrokerConfiguration.Login.Match(index))
            {
                value = BrokerConfiguration.Login;
                return true;
            }

            if (Meta.BrokerConfiguration.Password.Match(index))
            {
                value = BrokerConfiguration.Password;
                return true;
            }

            // Port is returned boxed as the wrapped object's numeric value.
            if (Meta.BrokerConfiguration.Port.Match(index))
            {
                value = BrokerConfiguration.Port;
                return true;
            }

            if (Meta.BrokerConfiguration.QueueName.Match(index))
            {
                value = BrokerConfiguration.QueueName;
                return true;
            }

            return false;
        }

        protected override bool SetValue(byte index, object value)
        {
            if (base.SetValue(index, value))
                return true;

            // Each write compares before assigning, so an equal value leaves the wrapped object
            // untouched, but the index still counts as handled.
            if (Meta.BrokerConfiguration.Host.Match(index))
            {
                var oldValue = BrokerConfiguration.Host;
                // A non-string value makes this cast throw; null passes and is written through
                // when Host differs.
                var newValue = (string?)value;
                if (oldValue != newValue)
                    BrokerConfiguration.Host = newValue;
                return true;
            }

            if (Meta.BrokerConfiguration.Login.Match(index))
            {
                var oldValue = BrokerConfiguration.Login;
                var newValue = (string?)value;
                if (oldValue != newValue)
                    BrokerConfiguration.Login = newValue;
                return true;
            }

            if (Meta.BrokerConfiguration.Password.Match(index))
            {
                var oldValue = BrokerConfiguration.Password;
                var newValue = (string?)value;
                if (oldValue != newValue)
                    BrokerConfiguration.Password = newValue;
                return true;
            }

            if (Meta.BrokerConfiguration.Port.Match(index))
            {
                var oldValue = BrokerConfiguration.Port;
                // Port unboxes to int, so a null value throws NullReferenceException and a boxed
                // long, for example, throws InvalidCastException.
                var newValue = (int)value;
                if (oldValue != newValue)
                    BrokerConfiguration.Port = newValue;
                return true;
            }

            if (Meta.BrokerConfiguration.QueueName.Match(index))
            {
                var oldValue = BrokerConfiguration.QueueName;
                var newValue = (string?)value;
                if (oldValue != newValue)
                    BrokerConfiguration.QueueName = newValue;
                return true;
            }

            // Indices outside these five settings stay unhandled.
            return false;
        }

        protected override void ProcessPropertyChangedEvent(IPublisher publisher, string propertyName)
        {
            // Base processing runs first for every name; the switch then adds at most one event,
            // and names outside the five settings add none.
            base.ProcessPropertyChangedEvent(publisher, propertyName);
            switch (propertyName)
            {
                // Each case uses nameof on the wrapped property, so a rename there keeps the label
                // in step.
                case nameof(BrokerConfiguration.Host):
                    EnqueuePropertyEvent(Meta.BrokerConfiguration.Host);
                    break;
                case nameof(BrokerConfiguration.Login):
                    EnqueuePropertyEvent(Meta.BrokerConfiguration.Login);
                    break;
                case nameof(BrokerConfiguration.Password):
                    EnqueuePropertyEvent(Meta.BrokerConfiguration.Password);
                    break;
                case nameof(BrokerConfiguration.Port):
                    EnqueuePropertyEvent(Meta.BrokerConfiguration.Port);
                    break;
                case nameof(BrokerConfiguration.QueueName):
                    EnqueuePropertyEvent(Meta.BrokerConfiguration.QueueName);
                    break;
            }
        }
    }
}
