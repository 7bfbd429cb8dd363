/*
 * Wraps one DateTime as a ComplexValueDto record, serialized under the JSON name value.
 */
using System;
using System.Text.Json.Serialization;

namespace Welletec.ComplexValues.DataModels;
public record DateTimeValueDto : ComplexValueDto
{
  private DateTime value;

  [JsonPropertyName("value")]
  public DateTime Value { get => this.value; set => this.value = value; }
}
