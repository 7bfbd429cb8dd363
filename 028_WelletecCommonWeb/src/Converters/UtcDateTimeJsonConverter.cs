/*
 * Writes DateTime as an ISO-style UTC string with milliseconds, and reads such strings back as UTC
 * when they carry a zone designator.
 */
using System.Globalization;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace Welletec.Common.Web.Converters;

public class UtcDateTimeJsonConverter : JsonConverter<DateTime>
{
    public UtcDateTimeJsonConverter() { }

    public override void Write(Utf8JsonWriter writer, DateTime date, JsonSerializerOptions options)
    {
        if (date.Kind == DateTimeKind.Local) date = date.ToUniversalTime();
        // Only Local values were converted above, so Utc and Unspecified values are written
        // unchanged, and all three get the literal Z suffix.
        writer.WriteStringValue(date.ToString("yyyy-MM-ddTHH:mm:ss.fffZ"));
    }

    public override DateTime Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
    {
        var dateString = reader.GetString();
        if (string.IsNullOrEmpty(dateString)) return DateTime.MinValue;
        // Without RoundtripKind, Parse turns a string ending in Z into local time with Kind Local,
        // so the next line restores UTC.
        var date = DateTime.Parse(dateString, CultureInfo.InvariantCulture);
        if (date.Kind == DateTimeKind.Local) date = date.ToUniversalTime();
        return date;
    }
}
