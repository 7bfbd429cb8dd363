using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Text.Unicode;

namespace Welletec.GARVANEX.Common
{
  /// <summary>Общие настройки сериализации и десериализации</summary>
  public static class CommonSerializeOptions
  {
    /// <summary>Настройки для корректной сериализации и дессиреализации объекта Exception</summary>
    public static JsonSerializerOptions Get()
    {
      // Each call returns a new instance, so a caller can change it without affecting others.
      // Preserve writes $id/$ref metadata, so the reader must use the same setting. Latin and
      // Cyrillic text is written unescaped; other characters are escaped.
      var options = new JsonSerializerOptions()
      {
        IncludeFields = true,
        WriteIndented = true,
        ReferenceHandler = ReferenceHandler.Preserve,
        Encoder = JavaScriptEncoder.Create(UnicodeRanges.BasicLatin, UnicodeRanges.Cyrillic)
      };
      return options;
    }

    /// <summary>Маркер, являющихся признаком того, что строка инициализации Exception - является StackTrace</summary>
    public const string StackTraceMarker = "§ST§";
    /// <summary>Маркер, являющихся признаком того, что строка инициализации Exception - это содержит путь к файлу лога</summary>
    public const string LogFileMarker = "§LF§";
  }
}
