/*
 * Converts DateTime to and from a JSON number through the ToTimeStamp and FromTimeStamp
 * extensions.
 */
using System.Text.Json;
using System.Text.Json.Serialization;

using Welletec.Extensions;

namespace Welletec.Common.Web.Converters;

public class TimestampJsonConverter : JsonConverter<DateTime>
{
    public override void Write(Utf8JsonWriter writer, DateTime date, JsonSerializerOptions options)
    {
        writer.WriteNumberValue(date.ToTimeStamp());
    }

    public override DateTime Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
    {
        var timeStamp = reader.GetDouble();
        // The token must be numeric, since GetDouble throws otherwise; FromTimeStamp is called
        // with DateTime.Now as its receiver.
        return DateTime.Now.FromTimeStamp(timeStamp);
    }
}
