/*
 * Text complex value whose Value, serialized as JSON "value", starts empty instead of null.
 */
using System.Text.Json.Serialization;

namespace Welletec.ComplexValues.DataModels;

public record TextValueDto: ComplexValueDto
{
    /// <summary>
    /// Текст
    /// </summary>
    [JsonPropertyName("value")]
    public string Value { get; set; }

    public TextValueDto()
    {
        // The non-nullable property has no initializer, so the constructor supplies the empty
        // default.
        this.Value = String.Empty;
    }
}
