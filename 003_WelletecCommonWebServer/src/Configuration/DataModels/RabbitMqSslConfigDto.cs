using System.Text.Json.Serialization;

using Welletec.Common.Web.Swagger;

namespace Welletec.Common.Web.Server.Configuration.DataModels;

/// <summary>
/// Конфигурация SSL для подключения к RabbitMQ.
/// </summary>
[SwaggerExclude]
public record RabbitMqSslConfigDto
{
    /// <summary>
    /// Возвращает или задает значение, указывающее, включен ли SSL.
    /// </summary>
    [JsonPropertyName("enabled")]
    public bool Enabled { get; set; }

    /// <summary>
    /// Возвращает или задает имя сервера SSL.
    /// </summary>
    [JsonPropertyName("serverName")]
    public string ServerName { get; set; }

    /// <summary>
    /// Возвращает или задает путь к SSL-сертификату.
    /// </summary>
    [JsonPropertyName("certPath")]
    public string CertPath { get; set; }

    /// <summary>
    /// Возвращает или задает пароль SSL-сертификата.
    /// </summary>
    [JsonPropertyName("certPassphrase")]
    public string CertPassphrase { get; set; }

    /// <summary>
    /// Возвращает или задает значение, указывающее, следует ли игнорировать ошибки цепочки удаленного сертификата.
    /// </summary>
    [JsonPropertyName("ignoreRemoteCertificateChainErrors")]
    public bool IgnoreRemoteCertificateChainErrors { get; set; }

    /// <summary>
    /// Инициализирует новый экземпляр класса <see cref="RabbitMqSslConfigDto"/>.
    /// </summary>
    public RabbitMqSslConfigDto()
    {
        // Empty strings rather than null let callers read these values without null checks. A JSON
        // payload that omits a key keeps the empty value, but an explicit null still overwrites
        // it.
        ServerName = string.Empty;
        CertPath = string.Empty;
        CertPassphrase = string.Empty;
    }
}
