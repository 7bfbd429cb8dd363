using Welletec.Common.Web.Swagger;

using System.Text.Json.Serialization;

namespace Welletec.Common.Web.Server.Configuration;

/// <summary>
/// Конфигурация аутентификации
/// </summary>
[SwaggerExclude]
public record AuthenticationConfigDto
{
    /// <summary>
    /// Путь к приватному ключу
    /// </summary>
    [JsonPropertyName("privateKeyPath")]
    public string PrivateKeyPath { get; set; } = string.Empty;

    /// <summary>
    /// Путь к публичному ключу
    /// </summary>
    [JsonPropertyName("publicKeyPath")]
    public string PublicKeyPath { get; set; } = string.Empty;

    /// <summary>
    /// Путь к доверенным сертификатам
    /// </summary>
    [JsonPropertyName("trustedCertificatesPath")]
    public string TrustedCertificatesPath { get; set; } = string.Empty;
}
