using Welletec.Polynom.Common.Values;

namespace Welletec.Polynom.Api
{
  /// <summary>
  /// Интерфейс данных свойства типа Rtf
  /// </summary>
  public interface IRtfPropertyValueData : IPropertyValueData, Common.IRtfValue
  {
    /// <summary>
    /// RTF текст, сохраненный in a format similar to rtf
    /// </summary>
    string Value { get; }

    /// <summary>
    /// Get plain text
    /// </summary>
    /// <returns><see cref="string"/></returns>
    string ToPlainText();
  }
}
