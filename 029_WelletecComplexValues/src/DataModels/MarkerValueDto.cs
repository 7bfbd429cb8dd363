/*
 * Marker complex value whose integer number is serialized under the JSON key "value".
 */
using System.Text.Json.Serialization;

namespace Welletec.ComplexValues.DataModels;

public record MarkerValueDto: ComplexValueDto
{
    /// <summary>
    /// Номер маркера
    /// </summary>
    [JsonPropertyName("value")]
    public int Value { get; set; }
}
