/*
 * Plain string complex value, backed by a private nullable field that starts empty.
 */
using System.Text.Json.Serialization;

namespace Welletec.ComplexValues.DataModels;

public record StringValueDto: ComplexValueDto
{
	private string? _value;

    /// <summary>
    /// Значение
    /// </summary>
    [JsonPropertyName("value")]
    public string Value
    {
        get => this._value!;
        set => this._value = value;
    }

    public StringValueDto()
    {
        // Makes Value read as an empty string, not null, on new instances.
        this._value = String.Empty;
    }
}
