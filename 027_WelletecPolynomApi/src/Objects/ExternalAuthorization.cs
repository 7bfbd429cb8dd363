/*
 * Represents an external authorization object with five values, each cached in a private field and
 * read through RequestData with its metadata descriptor. Usage and Url also have setters that go
 * through SendData. SetValue and GetValue map a byte index to those fields by testing each
 * descriptor's Match in turn, and they always let ApiObject try first so inherited indexes take
 * priority. SetValue covers all five fields, while GetValue answers only for Usage and Url.
 */
using System;
using Welletec.Polynom.Api.Metadata.Base;
using Welletec.Polynom.Api.Metadata.Metas;
using Welletec.Polynom.Api.Metadata.Meta;

namespace Welletec.Polynom.Api.Objects
{
    internal sealed class ExternalAuthorization : ApiObject, IExternalAuthorization
    {
        public ExternalAuthorization(ApiObjectMeta apiObjectMeta, int objectId) 
            : base(apiObjectMeta, objectId)
        {
        }

        private bool _usage;

        public bool Usage
        {
            get { return RequestData(Meta.ExternalAuthorization.Usage, ref _usage); }
            set { SendData(Meta.ExternalAuthorization.Usage, ref _usage, value); }
        }

        private DateTime _lastTimestamp;

        public DateTime LastTimestamp
        {
            get { return RequestData(Meta.ExternalAuthorization.LastTimestamp, ref _lastTimestamp); }
        }

        private bool _syncProcessState;

        public bool SyncProcessState
        {
            get { return RequestData(Meta.ExternalAuthorization.SyncProcessState, ref _syncProcessState); }
        }

        private IBrokerConfiguration _brokerConfiguration;

        public IBrokerConfiguration BrokerConfiguration
        {
            get { return RequestData(Meta.ExternalAuthorization.BrokerConfiguration, ref _brokerConfiguration); }
        }

        private string _url;

        public string Url
        {
            get { return RequestData(Meta.ExternalAuthorization.Url, ref _url); }
            set { SendData(Meta.ExternalAuthorization.Url, ref _url, value); }
        }

        protected override bool SetValue(byte index, object value)
        {
            if (base.SetValue(index, value))
                return true;

            if (Meta.ExternalAuthorization.Usage.Match(index))
            {
                // Unboxing to bool throws NullReferenceException on a null value and
                // InvalidCastException on any other boxed type, and the DateTime unboxing below
                // behaves the same way.
                _usage = (bool)value;
                return true;
            }

            if (Meta.ExternalAuthorization.LastTimestamp.Match(index))
            {
                _lastTimestamp = (DateTime)value;
                return true;
            }

            if (Meta.ExternalAuthorization.SyncProcessState.Match(index))
            {
                _syncProcessState = (bool)value;
                return true;
            }

            if (Meta.ExternalAuthorization.BrokerConfiguration.Match(index))
            {
                // A reference cast accepts null, but an object that does not implement
                // IBrokerConfiguration throws InvalidCastException.
                _brokerConfiguration = (IBrokerConfiguration)value;
                return true;
            }

            if (Meta.ExternalAuthorization.Url.Match(index))
            {
                _url = (string)value;
                return true;
            }

            return false;
        }

        /// <summary>
        /// Reports the cached field for a matching index and returns true. Only the settable Usage
        /// and Url are answered here, so LastTimestamp, SyncProcessState and BrokerConfiguration
        /// indexes return false unless ApiObject handles them.
        /// </summary>
        protected override bool GetValue(byte index, out object value)
        {
            if (base.GetValue(index, out value))
                return true;

            if (Meta.ExternalAuthorization.Usage.Match(index))
            {
                value = _usage;
                return true;
            }

            if (Meta.ExternalAuthorization.Url.Match(index))
            {
                value = _url;
                return true;
            }

            return false;
        }
    }
}
