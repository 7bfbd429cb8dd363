using System;
using System.Collections.Generic;

namespace Welletec.Polynom.Tools.Config.Service
{
    internal class ServiceConfiguration : IServiceConfiguration
    {
        /// <summary>
        /// Backing fields for the two authorization properties. Either may be null, and the
        /// matching getter then fills it on first read.
        /// </summary>
        private AuthorizationInfo _authorizationInfo;
        private AuthorizationInfo _authorizationInfoWeb;

        public ServiceConfiguration()
        {
            Id = Guid.Empty;
            Name = Common.Environment.DefaultServiceDisplayName;
            ServiceName = Common.Environment.DefaultServiceName;

            Address = "127.0.0.1";
            Port = "49001";

            AuthorizationInfo = Welletec.Polynom.Tools.AuthorizationInfo.CreateNetworkServiceSecurity();

            ConnectionTimeout = 30;
            NeedToShare = false;

            DisplayName = "NO-NAME";
            AuthorizationInfoWeb = AuthorizationInfo.CreateNetworkServiceSecurity();
            ExternalAuthorizationQueues = new List<string>();
        }

        public ServiceConfiguration(IServiceConfiguration other)
        {
            Id = other.Id;
            Name = other.Name;
            ServiceName = other.ServiceName;

            Address = other.Address;
            Port = other.Port;

            ConnectionTimeout = other.ConnectionTimeout;

            // These reads go through the source's getters, so a ServiceConfiguration source never
            // hands a null descriptor to the copy.
            AuthorizationInfo = other.AuthorizationInfo;

            NeedToShare = other.NeedToShare;

            DisplayName = other.DisplayName;
            AuthorizationInfoWeb = other.AuthorizationInfoWeb;
            ExternalAuthorizationQueues = other.ExternalAuthorizationQueues;
        }

        public Guid Id { get; set; }

        public string DisplayName { get; set; }

        public string Name { get; set; }

        public string ServiceName { get; set; }

        public string Address { get; set; }

        public string Port { get; set; }

        public int ConnectionTimeout { get; set; }

        public AuthorizationInfo AuthorizationInfo
        {
            get
            {
                // A null backing value, whether never set or set to null, is replaced on first
                // read by integrated security and kept, so the getter never returns null. This
                // fallback differs from the network service security that the parameterless
                // constructor assigns.
                return _authorizationInfo ?? (_authorizationInfo = AuthorizationInfo.CreateIntegratedSecurity());
            }
            set { _authorizationInfo = value; }
        }

        public AuthorizationInfo AuthorizationInfoWeb
        {
            get
            {
                return _authorizationInfoWeb ?? (_authorizationInfoWeb = AuthorizationInfo.CreateIntegratedSecurity());
            }
            set { _authorizationInfoWeb = value; }
        }

        public IList<string> ExternalAuthorizationQueues { get; set; }

        public bool NeedToShare { get; set; }

        public IServiceConfiguration Clone()
        {
            return new ServiceConfiguration(this);
        }
    }
}
