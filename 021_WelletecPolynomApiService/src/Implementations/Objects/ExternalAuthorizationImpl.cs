/*
 * Exposes a wrapper external-authorization object through the index-addressed object API. GetValue
 * reads five properties from the wrapper, SetValue accepts only Usage and Url, and
 * ProcessPropertyChangedEvent queues property events for all five when the wrapper reports them
 * changed. Every override defers to the base class before testing the Meta.ExternalAuthorization
 * descriptors.
 */
namespace Welletec.Polynom.Api.Service.Implementations.Objects
{
    using Welletec.Polynom.Api.Metadata.Meta;
    using Welletec.Polynom.Api.Service.Implementations.Interfaces;
    using Welletec.Polynom.Api.Service.Implementations.Operations;
    using Welletec.Polynom.Api.Service.Internal;
    using Welletec.Polynom.Wrapper.FullMdm.Interfaces;

    /// <summary>
    /// Sealed, unlike the other implementations in these files, so these overrides cannot be
    /// overridden again.
    /// </summary>
    internal sealed class ExternalAuthorizationImpl : ModelObjectImpl, IExternalAuthorizationImpl
    {
        internal ExternalAuthorizationImpl(
            ObjectManager objectManager,
            IExternalAuthorization fullMdmExternalAuthorization)
            : base(objectManager, Meta.ExternalAuthorization, fullMdmExternalAuthorization, true)
        {
            this.ExternalAuthorization = fullMdmExternalAuthorization;
        }

        public IExternalAuthorization ExternalAuthorization { get; }

        /// <summary>
        /// Adds no operations; any index the base class does not handle returns false.
        /// </summary>
        public override bool ExecuteOperation(SyncOverAsyncOperationImpl operationImpl, byte index)
        {
            if (base.ExecuteOperation(operationImpl, index))
            {
                return true;
            }

            return false;
        }

        protected override bool GetValue(byte index, out object value)
        {
            if (base.GetValue(index, out value))
            {
                return true;
            }

            if (Meta.ExternalAuthorization.Usage.Match(index))
            {
                value = this.ExternalAuthorization.Usage;

                return true;
            }

            if (Meta.ExternalAuthorization.LastTimestamp.Match(index))
            {
                value = this.ExternalAuthorization.LastTimestamp;

                return true;
            }

            if (Meta.ExternalAuthorization.SyncProcessState.Match(index))
            {
                value = this.ExternalAuthorization.SyncProcessState;

                return true;
            }

            // BrokerConfiguration is the only object-valued member and is converted to API object
            // data; the others are returned as the wrapper gives them.
            if (Meta.ExternalAuthorization.BrokerConfiguration.Match(index))
            {
                value = this.ObjectManager.GetApiObjectData(this.ExternalAuthorization.BrokerConfiguration);

                return true;
            }

            if (Meta.ExternalAuthorization.Url.Match(index))
            {
                value = this.ExternalAuthorization.Url;

                return true;
            }

            return false;
        }

        /// <summary>
        /// LastTimestamp, SyncProcessState and BrokerConfiguration have no branch here, so writes
        /// to them fall through to false unless the base class takes the index.
        /// </summary>
        protected override bool SetValue(byte index, object value)
        {
            if (base.SetValue(index, value))
            {
                return true;
            }

            if (Meta.ExternalAuthorization.Usage.Match(index))
            {
                var currentValue = this.ExternalAuthorization.Usage;
                // Unboxing throws InvalidCastException if value is not a boxed bool.
                var newValue = (bool)value;

                // Equal values skip the wrapper setter, so repeating the current value does not
                // write it again.
                if (currentValue != newValue)
                {
                    this.ExternalAuthorization.Usage = newValue;
                }

                return true;
            }

            if (Meta.ExternalAuthorization.Url.Match(index))
            {
                var currentValue = this.ExternalAuthorization.Url;
                // A null value casts to a null string without error, so Url can be set to null.
                var newValue = (string)value;

                // String != compares contents, so a different string instance with the same text
                // leaves the wrapper untouched.
                if (currentValue != newValue)
                {
                    this.ExternalAuthorization.Url = newValue;
                }

                return true;
            }

            return false;
        }

        /// <summary>
        /// After the base class has processed the notification, each of the five wrapper property
        /// names is mapped to its descriptor and queued; unlisted names add nothing.
        /// </summary>
        protected override void ProcessPropertyChangedEvent(Common.Subscriptions.IPublisher publisher, string propertyName)
        {
            base.ProcessPropertyChangedEvent(publisher, propertyName);

            switch (propertyName)
            {
                case nameof(this.ExternalAuthorization.Usage):
                    {
                        this.EnqueuePropertyEvent(Meta.ExternalAuthorization.Usage);

                        break;
                    }

                case nameof(this.ExternalAuthorization.LastTimestamp):
                    {
                        this.EnqueuePropertyEvent(Meta.ExternalAuthorization.LastTimestamp);

                        break;
                    }

                case nameof(this.ExternalAuthorization.SyncProcessState):
                    {
                        this.EnqueuePropertyEvent(Meta.ExternalAuthorization.SyncProcessState);

                        break;
                    }

                case nameof(this.ExternalAuthorization.BrokerConfiguration):
                    {
                        this.EnqueuePropertyEvent(Meta.ExternalAuthorization.BrokerConfiguration);

                        break;
                    }

                case nameof(this.ExternalAuthorization.Url):
                    {
                        this.EnqueuePropertyEvent(Meta.ExternalAuthorization.Url);

                        break;
                    }
            }
        }
    }
}
