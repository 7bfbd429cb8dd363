/*
 * Converts an attribute data model to and from a JSON object by hand, because several of its
 * fields are typed by the attribute's ValueType. Read walks the object's properties in any order,
 * but Value, MinValue, MaxValue and AllowableValues are decoded according to whatever ValueType
 * has already been read, so ValueType must appear before them in the input. Write always emits
 * ValueType ahead of those fields, which keeps its own output readable by Read.
 */
using System.Text.Json;
using System.Text.Json.Serialization;

namespace Welletec.Reports
{
  internal class AttributeDataModelJsonConverter : JsonConverter<DataModels.Attribute>
  {
    public override DataModels.Attribute Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
    {
      var d = new DataModels.Attribute();
      // Stops at the first EndObject token and returns the model built so far. Properties that are
      // absent keep the defaults of a new Attribute.
      while (reader.Read())
      {
        if (reader.TokenType == JsonTokenType.EndObject) break;
        if (reader.TokenType == JsonTokenType.PropertyName)
        {
          var name = reader.GetString();
          // Moves from the property name onto its value token so that each Deserialize call below
          // starts on the value.
          reader.Read();
          switch (name)
          {
            case "Name": d.Name = JsonSerializer.Deserialize<string>(ref reader) ?? string.Empty; break;
            case "ValueType": d.ValueType = JsonSerializer.Deserialize<AttributeValueType>(ref reader); break;
            case "DisplayName": d.DisplayName = JsonSerializer.Deserialize<string>(ref reader) ?? string.Empty; break;
            case "Value":
              d.Value = d.ValueType switch
              {
                AttributeValueType.None => null,
                AttributeValueType.Boolean => JsonSerializer.Deserialize<bool>(ref reader),
                AttributeValueType.Integer => JsonSerializer.Deserialize<int>(ref reader),
                AttributeValueType.Double => JsonSerializer.Deserialize<double>(ref reader),
                AttributeValueType.String => JsonSerializer.Deserialize<string>(ref reader),
                AttributeValueType.Binary => reader.TokenType == JsonTokenType.String ? JsonSerializer.Deserialize<byte[]>(ref reader) : JsonSerializer.Deserialize<List<byte>>(ref reader)?.ToArray(),
                _ => d.Value
              };
              break;
            case "MinValue":
              // Only Integer and Double attributes take a range. For other types the current
              // MinValue stays unchanged, and the same holds for MaxValue below.
              d.MinValue = d.ValueType switch
              {
                AttributeValueType.Integer => JsonSerializer.Deserialize<int>(ref reader),
                AttributeValueType.Double => JsonSerializer.Deserialize<double>(ref reader),
                _ => d.MinValue
              };
              break;
            case "MaxValue":
              d.MaxValue = d.ValueType switch
              {
                AttributeValueType.Integer => JsonSerializer.Deserialize<int>(ref reader),
                AttributeValueType.Double => JsonSerializer.Deserialize<double>(ref reader),
                _ => d.MaxValue
              };
              break;
            case "IsReadOnly": d.IsReadOnly = JsonSerializer.Deserialize<bool>(ref reader); break;
            case "IsSystem": d.IsSystem = JsonSerializer.Deserialize<bool>(ref reader); break;
            case "AllowableValues":
              // Entries are appended to the existing AllowableValues collection with an element
              // type matching ValueType. For Boolean, Binary or None, nothing is added.
              switch (d.ValueType)
              {
                case AttributeValueType.Integer: foreach (var v in JsonSerializer.Deserialize<List<int>>(ref reader) ?? []) d.AllowableValues.Add(v); break;
                case AttributeValueType.Double: foreach (var v in JsonSerializer.Deserialize<List<double>>(ref reader) ?? []) d.AllowableValues.Add(v); break;
                case AttributeValueType.String: foreach (var v in JsonSerializer.Deserialize<List<string>>(ref reader) ?? []) d.AllowableValues.Add(v); break;
              }
              break;
          }
        }
      }
      return d;
    }

    public override void Write(Utf8JsonWriter writer, DataModels.Attribute value, JsonSerializerOptions options)
    {
      writer.WriteStartObject();
      writer.WriteString("Name", value.Name);
      // The enum goes out as its integer, which Read turns back into the enum.
      writer.WriteNumber("ValueType", (int)value.ValueType);
      writer.WriteString("DisplayName", value.DisplayName);
      switch (value.ValueType)
      {
        case AttributeValueType.None: writer.WriteNull("Value"); break;
        // A null Boolean, Integer or Double value is written as false or 0 rather than null.
        case AttributeValueType.Boolean: writer.WriteBoolean("Value", ((bool?)value.Value).GetValueOrDefault()); break;
        case AttributeValueType.Integer: writer.WriteNumber("Value", ((int?)value.Value).GetValueOrDefault()); break;
        case AttributeValueType.Double: writer.WriteNumber("Value", ((double?)value.Value).GetValueOrDefault()); break;
        case AttributeValueType.String: writer.WriteString("Value", (string)value.Value!); break;
        case AttributeValueType.Binary:
          writer.WritePropertyName("Value");
          writer.WriteStartArray();
          foreach (var b in (byte[])value.Value! ?? Array.Empty<byte>()) writer.WriteNumberValue(b);
          writer.WriteEndArray();
          break;
        default: throw new ArgumentOutOfRangeException(nameof(value), nameof(value.ValueType));
      }
      writer.WriteBoolean("IsReadOnly", value.IsReadOnly);
      writer.WriteBoolean("IsSystem", value.IsSystem);
      // Double attributes write their range as doubles. Every other type casts MinValue and
      // MaxValue to int.
      switch (value.ValueType)
      {
        case AttributeValueType.None:
        case AttributeValueType.Boolean:
        case AttributeValueType.Integer:
        case AttributeValueType.String:
        case AttributeValueType.Binary:
          writer.WriteNumber("MinValue", (int)value.MinValue!);
          writer.WriteNumber("MaxValue", (int)value.MaxValue!);
          break;
        case AttributeValueType.Double:
          writer.WriteNumber("MinValue", (double)value.MinValue!);
          writer.WriteNumber("MaxValue", (double)value.MaxValue!);
          break;
        default: throw new ArgumentOutOfRangeException(nameof(value), nameof(value.ValueType));
      }
      writer.WritePropertyName("AllowableValues");
      writer.WriteStartArray();
      foreach (var v in value.AllowableValues)
      {
        // Only int, double and string entries are written. Entries of any other type are left out
        // of the array.
        switch (v)
        {
          case int i: writer.WriteNumberValue(i); break;
          case double d: writer.WriteNumberValue(d); break;
          case string s: writer.WriteStringValue(s); break;
        }
      }
      writer.WriteEndArray();
      writer.WriteEndObject();
    }
  }
}
