/*
 * Serializable snapshot of one message broker queue; attributes pin the JSON names, so renaming a
 * property keeps the wire format.
 */
namespace Welletec.Common.Web.Server;

using System.Text.Json.Serialization;

public record MessageBrokerQueueDto
{
    [JsonPropertyName("name")]
    public string Name { get; set; } = string.Empty;

    [JsonPropertyName("state")]
    public string State { get; set; } = string.Empty;

    [JsonPropertyName("messagesCount")]
    public int MessagesCount { get; set; }
}
