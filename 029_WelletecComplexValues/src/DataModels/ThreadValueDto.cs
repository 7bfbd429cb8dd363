using System.Text.Json.Serialization;

namespace Welletec.ComplexValues.DataModels;

/// <summary>
/// Класс, представляющий значения типа резьба в формате для обмена в JSON
/// (без обработки словарей)
/// </summary>
public record ThreadValueDto : ComplexValueDto
{
    /// <summary>
    /// Тип резьбы
    /// </summary>
    [JsonPropertyName("type")]
    public int Type { get; set; }

    /// <summary>
    /// Вид резьбы
    /// </summary>
    [JsonPropertyName("kind")]
    public int Kind { get; set; }

    /// <summary>
    /// Направление нарезания резбы
    /// </summary>
    [JsonPropertyName("direction")]
    public int Direction { get; set; }

    /// <summary>
    /// Количество заходов
    /// </summary>
    [JsonPropertyName("startWindingCount")]
    public int StartWindingCount { get; set; }

    /// <summary>
    /// Диаметр, мм
    /// </summary>
    [JsonPropertyName("diameter")]
    public double Diameter { get; set; }

    /// <summary>
    /// Шаг, мм
    /// </summary>
    [JsonPropertyName("pitch")]
    public double Pitch { get; set; }

    /// <summary>
    /// Тип шага
    /// </summary>
    [JsonPropertyName("pitchType")]
    public int PitchType { get; set; }

    /// <summary>
    /// Обозначение диаметра
    /// </summary>
    [JsonPropertyName("diameterDesignation")]
    public string DiameterDesignation { get; set; }

    /// <summary>
    /// Поле допуска
    /// </summary>
    [JsonPropertyName("tolerance")]
    public string? Tolerance { get; set; }

    /// <summary>
    /// Длина свинчивания, мм
    /// </summary>
    [JsonPropertyName("engagementLength")]
    public double EngagementLength { get; set; }

    /// <summary>
    /// Длина свинчивания меньше номинальной
    /// </summary>
    [JsonPropertyName("isEngagementLengthSmaller")]
    public bool IsEngagementLengthSmaller { get; set; }

    /// <summary>
    /// Длина свинчивания нормальная
    /// </summary>
    [JsonPropertyName("isEngagementLengthNormal")]
    public bool IsEngagementLengthNormal { get; set; }

    /// <summary>
    /// Длина, мм
    /// </summary>
    [JsonPropertyName("length")]
    public double Length { get; set; }

    /// <summary>
    /// Смещение базовой плоскости, мм
    /// </summary>
    [JsonPropertyName("baseplaneShift")]
    public double BaseplaneShift { get; set; }

    /// <summary>
    /// Допуск на смещение базовой плоскости
    /// </summary>
    [JsonPropertyName("baseplaneShiftTolerance")]
    public double BaseplaneShiftTolerance { get; set; }
}
