using System.Text.Json.Serialization;
using Welletec.Polynom.Web.Api.Data.Converters;

namespace Welletec.Polynom.Web.Api.Data;

/// <summary>
/// A value of a partial update: HasValue tells a field that was sent (even as null) from one left out.
/// </summary>
[JsonConverter(typeof(OptionalConverterFactory))]
public readonly struct Optional<T>
{
    private readonly T value;

    public Optional(T value)
    {
        this.value = value;
        HasValue = true;
    }

    public bool HasValue { get; }

    public T Value => HasValue ? value : throw new InvalidOperationException("Optional value is not set.");

    public T GetValueOrDefault(T defaultValue = default) => HasValue ? value : defaultValue;

    public static implicit operator Optional<T>(T value) => new(value);

    public override string ToString() => HasValue ? value?.ToString() ?? string.Empty : string.Empty;
}
