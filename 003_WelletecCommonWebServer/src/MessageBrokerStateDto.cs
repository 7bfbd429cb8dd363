/*
 * Serializable message broker connection status; attributes fix the camelCase JSON names
 * independently of property names.
 */
namespace Welletec.Common.Web.Server;

using System.Text.Json.Serialization;

public record MessageBrokerStateDto
{
    [JsonPropertyName("host")]
    public string Host { get; set; } = string.Empty;

    [JsonPropertyName("port")]
    public int Port { get; set; }

    [JsonPropertyName("isActive")]
    public bool IsActive { get; set; }
}
