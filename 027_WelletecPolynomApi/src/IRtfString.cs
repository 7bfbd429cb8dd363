namespace Welletec.Polynom.Api
{
  /// <summary>
  /// Contains rtf string
  /// </summary>
  public interface IRtfString
  {
    /// <summary>
    /// Rtf string in a format similar to rtf
    /// </summary>
    string Value { get; set; }

    /// <summary>
    /// Get plain text.
    /// </summary>
    /// <returns><see cref="string"/></returns>
    string ToPlainText();
  }
}
