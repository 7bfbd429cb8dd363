/*
 * Holds the SSL options nested under the LDAP settings' ssl key, bound from JSON or configuration
 * under identical camelCase names. When their keys are absent, both flags stay false,
 * CertificatePath stays empty and CertificateProcessingMethod takes its enum's zero value.
 */
using Microsoft.Extensions.Configuration;
using System.Text.Json.Serialization;

namespace Welletec.Common.Web.Server.Configuration
{
    internal record LdapSslConfig
    {
        [JsonPropertyName("enabled")]
        [ConfigurationKeyName("enabled")]
        public bool Enabled { get; set; }

        [JsonPropertyName("useTls")]
        [ConfigurationKeyName("useTls")]
        public bool UseTls { get; set; }

        [JsonPropertyName("certificateProcessingMethod")]
        [ConfigurationKeyName("certificateProcessingMethod")]
        public LdapCertificateProcessingMethod CertificateProcessingMethod { get; set; }

        [JsonPropertyName("certificatePath")]
        [ConfigurationKeyName("certificatePath")]
        public string CertificatePath { get; set; } = string.Empty;
    }
}
