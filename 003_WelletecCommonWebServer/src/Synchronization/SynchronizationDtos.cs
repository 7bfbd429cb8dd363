using System.Text.Json.Serialization;

namespace Welletec.Common.Web.Server.Synchronization;

/// <summary>
/// Класс SynchronizationStateDto описывает свойства объекта, который содержит информацию о состоянии синхронизации данных.
/// </summary>
public record SynchronizationStateDto
{
    /// <summary>
    /// These JSON names form the contract with the client; renaming one breaks clients that read or
    /// send it.
    /// </summary>
    [JsonPropertyName("isEnabled")]
    public bool IsEnabled { get; set; }

    [JsonPropertyName("isActive")]
    public bool IsActive { get; set; } 

    [JsonPropertyName("hasQueues")]
    public bool HasQueues { get; set; }

    [JsonPropertyName("hasQueuesWithErrors")]
    public bool HasQueuesWithErrors { get; set; }
}

/// <summary>
/// Класс SynchronizationErrorsRequestDto описывает свойства объекта, который содержит информацию о синхронизации очередей отправки событий.
/// </summary>
public record SynchronizationErrorsRequestDto
{
    /// <summary>
    /// A missing field leaves this empty rather than null.
    /// </summary>
    [JsonPropertyName("queueName")]
    public string QueueName { get; set; } = string.Empty;
}

/// <summary>
/// Класс SynchronizationErrorRequestDto описывает свойства объекта, который содержит информацию об ошибке процесса синхронизации.
/// </summary>
public record SynchronizationErrorRequestDto
{
    [JsonPropertyName("queueName")]
    public string QueueName { get; set; } = string.Empty;

    /// <summary>
    /// Sent together with QueueName in the same request.
    /// </summary>
    [JsonPropertyName("timestamp")]
    public long Timestamp { get; set; }
}
