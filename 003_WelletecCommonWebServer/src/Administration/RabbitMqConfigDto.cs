using System.Text.Json.Serialization;
using Welletec.Common.Web.Swagger;

using JetBrains.Annotations;

namespace Welletec.Common.Web.Server.Administration;

/// <summary>
/// Настройки брокера <c>RabbitMq</c>.
/// </summary>
[SwaggerExclude]
public record RabbitMqConfigDto
{
    /// <summary>
    /// Имя хоста брокера <c>RabbitMq</c>.
    /// </summary>
    [JsonPropertyName("host")]
    public string Host { get; set; } = "localhost";

    /// <summary>
    /// Порт брокера <c>RabbitMq</c> для публикации и потребления сообщений.
    /// </summary>
    [JsonPropertyName("port")]
    public int Port { get; set; } = 5672;

    /// <summary>
    /// Порт Api-интерфейса брокера <c>RabbitMq</c>.
    /// </summary>
    [JsonPropertyName("apiPort")]
    public int ApiPort { get; set; } = 15672;

    /// <summary>
    /// Имя виртуального хоста брокера <c>RabbitMq</c>.
    /// </summary>
    [JsonPropertyName("virtualHost")]
    public string VirtualHost { get; set; } = "/";

    /// <summary>
    /// Имя пользователя для подключения к брокеру <c>RabbitMq</c>.
    /// </summary>
    [JsonPropertyName("user")]
    public string User { get; set; } = string.Empty;

    /// <summary>
    /// Пароль пользователя для подключения к брокеру <c>RabbitMq</c>.
    /// </summary>
    [JsonPropertyName("password")]
    public string Password { get; set; } = string.Empty;

    /// <summary>
    /// Использование <c>SSL</c> при подключении к брокеру <c>RabbitMq</c>.
    /// </summary>
    [JsonPropertyName("ssl")]
    public RabbitMqSslConfigDto Ssl { get; set; } = new();
}

/// <summary>
/// Настройки <c>SSL</c>-соединения с брокером <c>RabbitMq</c>.
/// </summary>
[SwaggerExclude]
public record RabbitMqSslConfigDto
{
    /// <summary>
    /// Включить использование <c>SSL</c>-соединения при подключении к брокеру <c>RabbitMq</c>.
    /// </summary>
    [JsonPropertyName("enabled")]
    public bool Enabled { get; set; } = false;

    /// <summary>
    /// Значение <c>CN</c> серверного <c>SSL</c>-сертификата.
    /// </summary>
    [JsonPropertyName("serverName")]
    [CanBeNull]
    public string ServerName { get; set; } = string.Empty;

    /// <summary>
    /// Расположение файла с клиентским <c>SSL</c>-сертификатом в формате <c>PFX</c>.
    /// </summary>
    [JsonPropertyName("certPath")]
    [CanBeNull]
    public string CertPath { get; set; } = string.Empty;

    /// <summary>
    /// Пароль для расшифровки закрытого ключа клиентского <c>SSL</c>-сертификата.
    /// </summary>
    [JsonPropertyName("certPassphrase")]
    [CanBeNull]
    public string CertPassphrase { get; set; } = string.Empty;

    /// <summary>
    /// Включить режим отключения проверки цепочки доверия серверного <c>SSL</c>-сертификата.
    /// </summary>
    [JsonPropertyName("ignoreRemoteCertificateChainErrors")]
    public bool IgnoreRemoteCertificateChainErrors { get; set; } = false;
}
