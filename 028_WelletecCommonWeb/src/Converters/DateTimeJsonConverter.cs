/*
 * Converts DateTime to and from a JSON string using one format pattern held per instance. Both
 * directions format with the invariant culture, so output and parsing depend only on that pattern.
 */
using System.Globalization;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace Welletec.Common.Web.Converters;

public class DateTimeJsonConverter : JsonConverter<DateTime>
{
    private readonly string _Format;

    public DateTimeJsonConverter()
    {
        // The pattern is read once, from the culture current at construction; later culture
        // changes do not affect this instance.
        _Format = CultureInfo.CurrentCulture.DateTimeFormat.FullDateTimePattern;
    }

    public DateTimeJsonConverter(string format)
    {
        _Format = format;
    }

    public override void Write(Utf8JsonWriter writer, DateTime date, JsonSerializerOptions options)
    {
        writer.WriteStringValue(date.ToString(_Format, CultureInfo.InvariantCulture));
    }

    public override DateTime Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
    {
        var dateString = reader.GetString();
        // A JSON null or empty string becomes DateTime.MinValue; any other text must match the
        // pattern exactly or ParseExact throws.
        if (string.IsNullOrEmpty(dateString)) return DateTime.MinValue;
        return DateTime.ParseExact(dateString, _Format, CultureInfo.InvariantCulture);
    }
}
