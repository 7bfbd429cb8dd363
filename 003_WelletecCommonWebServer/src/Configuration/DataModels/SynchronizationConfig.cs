/*
 * Synchronization settings come in two shapes: a JSON-serialized DTO hidden from Swagger, and an
 * internal record bound from configuration keys and exposed through ISynchronizationConfig. Both
 * default to enabled and a non-null RabbitMQ section.
 */
using Welletec.Common.Web.Server.Configuration.DataModels;
using Welletec.Common.Web.Swagger;
using Microsoft.Extensions.Configuration;
using System.Text.Json.Serialization;

namespace Welletec.Common.Web.Server.Configuration.DataModels;

[SwaggerExclude]
public record SynchronizationConfigDto
{
    [JsonPropertyName("enabled")]
    public bool IsEnabled { get; set; } = true;

    [JsonPropertyName("rabbitMq")]
    public RabbitMqConfigDto RabbitMq { get; set; } = new();
}

record SynchronizationConfig : ISynchronizationConfig
{
    [ConfigurationKeyName("enabled")]
    [JsonPropertyName("enabled")]
    public bool IsEnabled { get; set; } = true;

    [ConfigurationKeyName("rabbitMq")]
    [JsonPropertyName("rabbitMq")]
    public RabbitMqConfig RabbitMq { get; set; } = new RabbitMqConfig();

    /// <summary>
    /// Explicit implementation lets the concrete RabbitMqConfig property satisfy the interface's
    /// IRabbitMqConfig member.
    /// </summary>
    IRabbitMqConfig ISynchronizationConfig.RabbitMq => RabbitMq;
}
