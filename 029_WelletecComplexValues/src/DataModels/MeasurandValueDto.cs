using System.Text.Json.Serialization;

namespace Welletec.ComplexValues.DataModels;

/// <summary>
/// Missing JSON keys leave the numbers at 0, the unit id null and both show flags false, so a bare
/// value deserializes with no deviations or unit shown.
/// </summary>
public record MeasurandValueDto: ComplexValueDto
{
    /// <summary>
    /// Измеряемое значение
    /// </summary>
    [JsonPropertyName("value")]
    public double Value { get; set; }

    /// <summary>
    /// Верхнее отклонение
    /// </summary>
    [JsonPropertyName("upperDeviation")]
    public double UpperDeviation { get; set; }

    /// <summary>
    /// Нижнее отклонение
    /// </summary>
    [JsonPropertyName("lowerDeviation")]
    public double LowerDeviation { get; set; }

    /// <summary>
    /// Единица измерения
    /// </summary>
    [JsonPropertyName("measurementUnitId")]
    public string? MeasurementUnitId { get; set; }

    /// <summary>
    /// Выводится значений в документ
    /// </summary>
    [JsonPropertyName("precision")]
    public int Precision { get; set; } = 0;

    /// <summary>
    /// Выводить отклонения
    /// </summary>
    [JsonPropertyName("showDeviations")]
    public bool ShowDeviations { get; set; }

    /// <summary>
    /// Выводить единицу измерения
    /// </summary>
    [JsonPropertyName("showMeasurementUnit")]
    public bool ShowMeasurementUnit { get; set; }
}
