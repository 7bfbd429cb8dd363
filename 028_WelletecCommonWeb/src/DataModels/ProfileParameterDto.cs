/*
 * JSON shape of a profile parameter: its name, its value type, and its value carried as a string.
 */
using System.Text.Json.Serialization;

namespace Welletec.Common.Web.DataModels;

public record ProfileParameterDto
{
    [JsonPropertyName("name")]
    public string Name { get; set; } = string.Empty;
    [JsonPropertyName("valueType")]
    public ProfileParameterValueType ValueType { get; set; }
    [JsonPropertyName("value")]
    public string Value { get; set; } = string.Empty;
}
