/*
 * Wraps raw bytes as a ComplexValueDto record, which System.Text.Json writes as a Base64 string
 * under the name value.
 */
using System;
using System.Text.Json.Serialization;

namespace Welletec.ComplexValues.DataModels;

public record BinaryValueDto : ComplexValueDto
{
  private byte[] value;

  public BinaryValueDto()
  {
    // Starting from an empty array keeps Value non-null until it is assigned.
    this.value = Array.Empty<byte>();
  }

  [JsonPropertyName("value")]
  public byte[] Value { get => this.value; set => this.value = value; }
}
