/*
 * Wraps one bool as a ComplexValueDto record under the JSON name value.
 */
using System.Text.Json.Serialization;

namespace Welletec.ComplexValues.DataModels;
public record BooleanValueDto : ComplexValueDto
{
  private bool value;

  [JsonPropertyName("value")]
  public bool Value { get => this.value; set => this.value = value; }
}
