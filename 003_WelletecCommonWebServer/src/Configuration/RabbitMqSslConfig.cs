/*
 * Carries TLS options for a RabbitMQ connection as plain settable properties. Each property has
 * matching JsonPropertyName and ConfigurationKeyName attributes, so configuration binding and JSON
 * use the same camelCase keys.
 */
using System.Text.Json.Serialization;
using Microsoft.Extensions.Configuration;

namespace Welletec.Common.Web.Server.Configuration;

internal record RabbitMqSslConfig
{
    [JsonPropertyName("enabled")]
    [ConfigurationKeyName("enabled")]
    public bool Enabled { get; set; }
    
    [JsonPropertyName("serverName")]
    [ConfigurationKeyName("serverName")]
    public string ServerName { get; set; } = string.Empty;
    
    [JsonPropertyName("certPath")]
    [ConfigurationKeyName("certPath")]
    public string CertPath { get; set; } = string.Empty;

    [JsonPropertyName("certPassphrase")]
    [ConfigurationKeyName("certPassphrase")]
    public string CertPassphrase { get; set; } = string.Empty;
    
    /// <summary>
    /// Like Enabled, this stays false when its key is absent, while the string settings fall back
    /// to empty rather than null.
    /// </summary>
    [JsonPropertyName("ignoreRemoteCertificateChainErrors")]
    [ConfigurationKeyName("ignoreRemoteCertificateChainErrors")]
    public bool IgnoreRemoteCertificateChainErrors { get; set; }
}
