/*
 * Reference complex value: a designation string under JSON key "value", empty rather than null by
 * default.
 */
using System.Text.Json.Serialization;

namespace Welletec.ComplexValues.DataModels;

public record ReferenceValueDto: ComplexValueDto
{
    /// <summary>
    /// Обозначение
    /// </summary>
    [JsonPropertyName("value")]
    public string Value { get; set; } = String.Empty;
}
