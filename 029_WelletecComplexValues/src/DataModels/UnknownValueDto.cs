using System.Text.Json.Serialization;

namespace Welletec.ComplexValues.DataModels;

/// <summary>
/// Класс, представляющий значения неизвестного типа в формате для обмена в JSON
/// (без обработки словарей)
/// </summary>
public record UnknownValueDto : ComplexValueDto
{
    /// <summary>
    /// Идентификатор
    /// </summary>
    [JsonPropertyName("id")]
    public Guid Id { get; set; }

    /// <summary>
    /// Двоичные данные
    /// </summary>
    [JsonPropertyName("data")]
    public byte[] Data { get; set; }

    /// <summary>
    /// Создает новый экземпляр данных неизвестного типа
    /// </summary>
    public UnknownValueDto() => Data = [];
}
