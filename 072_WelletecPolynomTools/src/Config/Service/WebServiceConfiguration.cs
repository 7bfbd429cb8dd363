using Welletec.Polynom.Tools.Config;
using PE = Welletec.Polynom.Common.Environment;

namespace Welletec.Polynom.Tools.Config.Service
{
    public class WebServiceConfiguration : IWebServiceConfiguration
    {
        private AuthorizationInfo _authorizationInfo;
        private AuthorizationInfo _authorizationInfoWeb;

        public WebServiceConfiguration()
        {
            Name = PE.DefaultWebServiceName;
            ServiceName = PE.DefaultWebServiceName;
            Address = "0.0.0.0";
            Port = "5100";
            AuthorizationInfo = AuthorizationInfo.CreateNetworkServiceSecurity();
            DisplayName = PE.DefaultWebServiceDisplayName;
        }

        public WebServiceConfiguration(IWebServiceConfiguration other)
        {
            Name = PE.DefaultWebServiceName;
            ServiceName = PE.DefaultWebServiceName;
            DisplayName = PE.DefaultWebServiceDisplayName;
            Address = other.Address;
            Port = other.Port;
            AuthorizationInfo = other.AuthorizationInfo;
            PathToPfxFile = other.PathToPfxFile;
            PasswordPfx = other.PasswordPfx;
        }


        public System.Guid Id { get; }
        public string DisplayName { get; set; }
        public string Name { get; set; }
        public string ServiceName { get; set; }
        public string Address { get; set; }
        public string Port { get; set; }
        public int ConnectionTimeout { get; set; }
        public bool NeedToShare { get; set; }
        /// <summary>
        /// The getter never returns null. If the field is null, for example after null was
        /// assigned, it creates an integrated-security AuthorizationInfo, stores it and returns it.
        /// </summary>
        public AuthorizationInfo AuthorizationInfo { get { return _authorizationInfo ?? (_authorizationInfo = AuthorizationInfo.CreateIntegratedSecurity()); } set { _authorizationInfo = value; } }
        public AuthorizationInfo AuthorizationInfoWeb { get { return _authorizationInfoWeb ?? (_authorizationInfoWeb = AuthorizationInfo.CreateIntegratedSecurity()); } set { _authorizationInfoWeb = value; } }
        public System.Collections.Generic.IList<string> ExternalAuthorizationQueues { get; set; }
        /// <summary>
        /// Because this goes through the copy constructor, the clone's DisplayName, Name and
        /// ServiceName come from PE, not from this instance.
        /// </summary>
        public IServiceConfiguration Clone()
        {
            return new WebServiceConfiguration(this);
        }

        public string PathToPfxFile { get; set; }

        public string PasswordPfx { get; set; }
    }
}
