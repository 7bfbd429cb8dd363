using System.Text.Json.Serialization;
using Microsoft.Extensions.Configuration;

namespace Welletec.Common.Web.Server.Configuration;

/// <summary>
/// Конфигурационные данные, относящиеся к подсистеме идентификации и аутентификации.
/// </summary>
internal record AuthenticationConfig
{
    /// <summary>
    /// Путь к закрытому ключу.
    /// </summary>
    [JsonPropertyName("privateKeyPath")]
    [ConfigurationKeyName("privateKeyPath")]
    public string PrivateKeyPath { get; set; } = string.Empty;

    /// <summary>
    /// Путь к открытому ключу.
    /// </summary>
    [JsonPropertyName("publicKeyPath")]
    [ConfigurationKeyName("publicKeyPath")]
    public string PublicKeyPath { get; set; } = string.Empty;

    /// <summary>
    /// Путь к папке с доверенными сертификатами.
    /// </summary>
    [JsonPropertyName("trustedCertificatesPath")]
    [ConfigurationKeyName("trustedCertificatesPath")]
    public string TrustedCertificatesPath { get; set; } = string.Empty;
}
