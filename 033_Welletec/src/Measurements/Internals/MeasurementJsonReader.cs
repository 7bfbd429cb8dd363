namespace Welletec.Measurements.Internals
{
   using System.Text.Json;
   using System.Text.Json.Serialization;

   /// <summary>
   /// Чтение измерений в формате json
   /// </summary>
   internal class MeasurementJsonReader
   {
      /// <summary>
      /// Информация об измерениях
      /// </summary>
      public JsonMeasurement Measurement { get; }

      /// <summary>
      /// Конструктор
      /// </summary>
      public MeasurementJsonReader(string json)
      {
         // A null argument throws ArgumentNullException and malformed JSON throws JsonException.
         // JSON that is just the literal null leaves Measurement null. The options are rebuilt on
         // every call, and comments and trailing commas in the file are accepted.
         Measurement = JsonSerializer.Deserialize<JsonMeasurement>(json, GetJsonSerializerOptions());
      }

      /// <summary>
      /// Настройки конвертера
      /// </summary>
      public static JsonSerializerOptions GetJsonSerializerOptions() => new JsonSerializerOptions
      {
         PropertyNamingPolicy = JsonNamingPolicy.CamelCase,
         PropertyNameCaseInsensitive = true,
         DefaultIgnoreCondition = JsonIgnoreCondition.WhenWritingNull,
         ReadCommentHandling = JsonCommentHandling.Skip, // разрешить комментарии в файле
         AllowTrailingCommas = true // разрешить лишнюю запятую после последнего элемента
      };
   }
}
