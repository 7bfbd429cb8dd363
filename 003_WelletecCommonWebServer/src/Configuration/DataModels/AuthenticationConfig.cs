using System.Text.Json.Serialization;

using Microsoft.Extensions.Configuration;

namespace Welletec.Common.Web.Server.Configuration.DataModels;

/// <summary>
/// Authentication configuration. Part of application component configuration.
/// </summary>
internal record AuthenticationConfig: IAuthenticationConfig
{
    /// <summary>
    /// Path to private key.
    /// </summary>
    [JsonPropertyName("privateKeyPath")]
    [ConfigurationKeyName("privateKeyPath")]
    public string PrivateKeyPath { get; set; }

    /// <summary>
    /// Path to public key.
    /// </summary>
    [JsonPropertyName("publicKeyPath")]
    [ConfigurationKeyName("publicKeyPath")]
    public string PublicKeyPath { get; set; }

    /// <summary>
    /// Path to trusted certificate for the sender.
    /// </summary>
    [JsonPropertyName("trustedCertificatesPath")]
    [ConfigurationKeyName("trustedCertificatesPath")]
    public string TrustedCertificatesPath { get; set; }

    /// <summary>
    /// Initializes a new instance of the <see cref="AuthenticationConfig"/> class.
    /// </summary>
    public AuthenticationConfig()
    {
        // Empty strings rather than null, so a section that omits a key still leaves a non-null
        // path; callers must treat empty as not configured.
        PrivateKeyPath = string.Empty;
        PublicKeyPath = string.Empty;
        TrustedCertificatesPath = string.Empty;
    }
}
