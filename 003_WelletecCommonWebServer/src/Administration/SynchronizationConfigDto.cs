using System.Text.Json.Serialization;
using Welletec.Common.Web.Swagger;

namespace Welletec.Common.Web.Server.Administration;

/// <summary>
/// Настройки системы межсерверной синхронизации данных.
/// </summary>
[SwaggerExclude]
public record SynchronizationConfigDto
{
    /// <summary>
    /// Включить межсерверную синхронизацию данных.
    /// </summary>
    [JsonPropertyName("enabled")]
    public bool IsEnabled { get; set; } = true;

    /// <summary>
    /// Настройки брокера <c>RabbitMq</c>.
    /// </summary>
    [JsonPropertyName("rabbitMq")]
    public RabbitMqConfigDto RabbitMq { get; set; } = new();
}
