/*
 * Holds the settings for connecting to an LDAP directory. Each property carries matching
 * JsonPropertyName and ConfigurationKeyName attributes, so the same camelCase keys bind from a
 * JSON document or from an IConfiguration section. Strings default to empty, and the nested Ssl
 * object and the UsersAttributes list are created up front, so an omitted key leaves a usable
 * value rather than null.
 */
using Microsoft.Extensions.Configuration;
using System.Collections.Generic;
using System.Text.Json.Serialization;

namespace Welletec.Common.Web.Server.Configuration
{
    internal record LdapConfig
    {
        [JsonPropertyName("controllerHost")]
        [ConfigurationKeyName("controllerHost")]
        public string ControllerHost { get; set; } = string.Empty;

        [JsonPropertyName("domainName")]
        [ConfigurationKeyName("domainName")]
        public string DomainName { get; set; } = string.Empty;

        [JsonPropertyName("login")]
        [ConfigurationKeyName("login")]
        public string Login { get; set; } = string.Empty;

        [JsonPropertyName("password")]
        [ConfigurationKeyName("password")]
        public string Password { get; set; } = string.Empty;

        /// <summary>
        /// With no initializer, a missing authenticationType key leaves the enum's zero value.
        /// </summary>
        [JsonPropertyName("authenticationType")]
        [ConfigurationKeyName("authenticationType")]
        public LdapAuthenticationType AuthenticationType { get; set; }

        [JsonPropertyName("domainType")]
        [ConfigurationKeyName("domainType")]
        public string DomainType { get; set; } = string.Empty;

        [JsonPropertyName("ssl")]
        [ConfigurationKeyName("ssl")]
        public LdapSslConfig Ssl { get; set; } = new();

        /// <summary>
        /// In configuration, list items bind from indexed children such as usersAttributes:0:name.
        /// </summary>
        [JsonPropertyName("usersAttributes")]
        [ConfigurationKeyName("usersAttributes")]
        public List<LdapEntryAttribute> UsersAttributes { get; set; } = new List<LdapEntryAttribute>();
    }
}
