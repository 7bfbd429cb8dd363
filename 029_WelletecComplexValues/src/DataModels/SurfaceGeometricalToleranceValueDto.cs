using System.Text.Json.Serialization;

namespace Welletec.ComplexValues.DataModels;

/// <summary>
/// Значение ШГО
/// </summary>
public record SurfaceGeometricalToleranceValueDto: ComplexValueDto
{
    /// <summary>
    /// Текст перед значением
    /// </summary>
    [JsonPropertyName("textBefore")]
    public string? TextBefore { get; set; }

    /// <summary>
    /// Тип допуска
    /// </summary>
    [JsonPropertyName("toleranceType")]
    public int ToleranceType { get; set; }

    /// <summary>
    /// Значение до данных
    /// </summary>
    [JsonPropertyName("textBeforeValue")]
    public string? TextBeforeValue { get; set; }

    /// <summary>
    /// Значение
    /// </summary>
    [JsonPropertyName("value")]
    public double Value { get; set; }

    /// <summary>
    /// Дополнительное значение
    /// </summary>
    [JsonPropertyName("additionalValue")]
    public double AdditionalValue { get; set; }

    /// <summary>
    /// Значение после данных
    /// </summary>
    [JsonPropertyName("textAfterValue")]
    public string? TextAfterValue { get; set; }

    /// <summary>
    /// Ограниченная длина
    /// </summary>
    [JsonPropertyName("restrictedLength")]
    public string? RestrictedLength { get; set; }

    /// <summary>
    /// Базовая поверхность
    /// </summary>
    [JsonPropertyName("datum")]
    public string? Datum { get; set; }

    /// <summary>
    /// Тип первой плоскости
    /// </summary>
    [JsonPropertyName("firstPlaneType")]
    public int FirstPlaneType { get; set; }

    /// <summary>
    /// Ориентация первой плоскости
    /// </summary>
    [JsonPropertyName("firstPlaneOrientation")]
    public string? FirstPlaneOrientation { get; set; }

    /// <summary>
    /// База первой плоскости
    /// </summary>
    [JsonPropertyName("firstPlaneDatum")]
    public string? FirstPlaneDatum { get; set; }

    /// <summary>
    /// Тип второй плоскости
    /// </summary>
    [JsonPropertyName("secondPlaneType")]
    public int SecondPlaneType { get; set; }

    /// <summary>
    /// Ориентация второй плоскости
    /// </summary>
    [JsonPropertyName("secondPlaneOrientation")]
    public string? SecondPlaneOrientation { get; set; }

    /// <summary>
    /// База второй плоскости
    /// </summary>
    [JsonPropertyName("secondPlaneDatum")]
    public string? SecondPlaneDatum { get; set; }

    /// <summary>
    /// Текст после данных
    /// </summary>
    [JsonPropertyName("textAfter")]
    public string? TextAfter { get; set; }
}
