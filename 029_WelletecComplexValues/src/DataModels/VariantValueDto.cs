using System.Text.Json.Serialization;

namespace Welletec.ComplexValues.DataModels;

/// <summary>
/// Класс, представляющий значения произвольного типа в формате для обмена в JSON
/// (без обработки словарей)
/// </summary>
public record VariantValueDto : ComplexValueDto
{
    /// <summary>
    /// Тип данных
    /// </summary>
    [JsonPropertyName("valueType")]
    public ComplexValueType ValueType { get; set; }

    /// <summary>
    /// Содержимое
    /// </summary>
    [JsonPropertyName("value")]
    public object Value { get; set; }

    /// <summary>
    /// Создает новый экземпляр
    /// </summary>
    public VariantValueDto() => Value = new StringValueDto();
}
