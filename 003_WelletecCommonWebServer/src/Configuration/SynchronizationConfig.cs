/*
 * Holds the synchronization switch and its RabbitMQ settings; the constructor turns
 * synchronization on, so it is off only when the input sets enabled to false.
 */
using System.Text.Json.Serialization;
using Microsoft.Extensions.Configuration;

namespace Welletec.Common.Web.Server.Configuration;

internal record SynchronizationConfig
{
    [JsonPropertyName("enabled")]
    [ConfigurationKeyName("enabled")]
    public bool IsEnabled { get; set; }

    [JsonPropertyName("rabbitMq")]
    [ConfigurationKeyName("rabbitMq")]
    public RabbitMqConfig RabbitMq { get; set; }

    public SynchronizationConfig()
    {
        IsEnabled = true;
        RabbitMq = new RabbitMqConfig();
    }
}
