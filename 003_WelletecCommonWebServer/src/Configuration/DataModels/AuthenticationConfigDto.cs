using System.Text.Json.Serialization;

using Welletec.Common.Web.Swagger;

namespace Welletec.Common.Web.Server.Configuration.DataModels;

/// <summary>
/// Authentication configuration. Part of application component configuration.
/// </summary>
[SwaggerExclude]
public record AuthenticationConfigDto
{
    /// <summary>
    /// Path to private key.
    /// </summary>
    [JsonPropertyName("privateKeyPath")]
    public string PrivateKeyPath { get; set; }

    /// <summary>
    /// Path to public key.
    /// </summary>
    [JsonPropertyName("publicKeyPath")]
    public string PublicKeyPath { get; set; }

    /// <summary>
    /// Path to trusted certificate for the sender.
    /// </summary>
    [JsonPropertyName("trustedCertificatesPath")]
    public string TrustedCertificatesPath { get; set; }

    /// <summary>
    /// Initializes a new instance of the <see cref="AuthenticationConfigDto"/> class.
    /// </summary>
    public AuthenticationConfigDto()
    {
        // Empty defaults keep paths non-null when the JSON omits a property, since
        // System.Text.Json only assigns properties present in the payload.
        PrivateKeyPath = string.Empty;
        PublicKeyPath = string.Empty;
        TrustedCertificatesPath = string.Empty;
    }
}
