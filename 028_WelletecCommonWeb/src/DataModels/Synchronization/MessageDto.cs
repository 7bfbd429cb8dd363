using System.Text.Json.Serialization;
using Welletec.Common.Web.Converters;

namespace Welletec.Common.Web.DataModels.Synchronization;

/// <summary>
/// Информация об элементе.
/// </summary>
public record MessageDto
{
    /// <summary>
    /// Тип выполняемой операции для данных в сообщении.
    /// </summary>
    [JsonPropertyName("type")]
    public ActionType Type { get; set; }

    /// <summary>
    /// Дата и время создания/обновления элемента.
    /// </summary>
    [JsonPropertyName("timestamp")]
    [JsonConverter(typeof(UtcDateTimeJsonConverter))]
    public DateTime Timestamp { get; set; }

    /// <summary>
    /// Предыдущая дата и время обработоки сообщений.
    /// </summary>
    [JsonPropertyName("prevTimestamp")]
    [JsonConverter(typeof(UtcDateTimeJsonConverter))]
    public DateTime? PrevTimestamp { get; set; }

    /// <summary>
    /// ИД элемента.
    /// </summary>
    [JsonPropertyName("data")]
    public string Data { get; set; } = string.Empty;
}
