using System.Text.Json.Serialization;
using Welletec.Common.Web.Converters;

namespace Welletec.Common.Web.DataModels.Synchronization;

/// <summary>
/// Описание ошибки в сообшении.
/// </summary>
public record ErrorMessageDto
{
    /// <summary>
    /// Дата и время возникновения события.
    /// </summary>
    [JsonPropertyName("timestamp")]
    [JsonConverter(typeof(UtcDateTimeJsonConverter))]
    public DateTime Timestamp { get; set; }

    /// <summary>
    /// Код ошибки.
    /// </summary>
    [JsonPropertyName("code")]
    public int Code { get; set; }

    /// <summary>
    /// Описание ошибки.
    /// </summary>
    [JsonPropertyName("description")]
    public string Description { get; set; } = string.Empty; 

    /// <summary>
    /// Тип события: 
    /// - Create - элемент создан
    /// - Update - элемент обновлен
    /// - Delete - элемент удален
    /// </summary>
    [JsonPropertyName("queue")]
    public string Queue { get; set; } = string.Empty;

    /// <summary>
    /// Сериализованные данные.
    /// </summary>
    [JsonPropertyName("data")]
    public string Data { get; set; } = string.Empty;
}
