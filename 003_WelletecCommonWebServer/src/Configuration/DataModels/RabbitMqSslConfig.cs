using System.Text.Json.Serialization;

using Microsoft.Extensions.Configuration;

namespace Welletec.Common.Web.Server.Configuration.DataModels;

/// <summary>
/// Enabled and IgnoreRemoteCertificateChainErrors default to false, so TLS is off and chain errors
/// are not ignored unless configuration sets them.
/// </summary>
internal record RabbitMqSslConfig: IRabbitMqSslConfig
{
    /// <summary>
    /// Gets or sets a value indicating whether SSL is enabled.
    /// </summary>
    [JsonPropertyName("enabled")]
    [ConfigurationKeyName("enabled")]
    public bool Enabled { get; set; }

    /// <summary>
    /// RabbitMQ host name.
    /// </summary>
    [JsonPropertyName("serverName")]
    [ConfigurationKeyName("serverName")]
    public string ServerName { get; set; }

    /// <summary>
    /// Path to server certificate.
    /// </summary>
    [JsonPropertyName("certPath")]
    [ConfigurationKeyName("certPath")]
    public string CertPath { get; set; }

    /// <summary>
    /// Server certificate passphrase.
    /// </summary>
    [JsonPropertyName("certPassphrase")]
    [ConfigurationKeyName("certPassphrase")]
    public string CertPassphrase { get; set; }

    /// <summary>
    /// Gets or sets a value indicating whether allow remote certificate chain errors.
    /// </summary>
    [JsonPropertyName("ignoreRemoteCertificateChainErrors")]
    [ConfigurationKeyName("ignoreRemoteCertificateChainErrors")]
    public bool IgnoreRemoteCertificateChainErrors { get; set; }

    /// <summary>
    /// Initializes a new instance of the <see cref="RabbitMqSslConfig"/> class.
    /// </summary>
    public RabbitMqSslConfig()
    {
        // Empty strings keep these non-null when TLS keys are omitted; ServerName, CertPath and
        // CertPassphrase are left unset only as empty.
        ServerName = string.Empty;
        CertPath = string.Empty;
        CertPassphrase = string.Empty;
    }
}
