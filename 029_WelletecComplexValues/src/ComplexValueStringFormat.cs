namespace Welletec.ComplexValues;

/// <summary>
/// Вид строкового представления сложного значения.
/// </summary>
internal enum ComplexValueStringFormat
{
    /// <summary>
    /// Формат представления со словарем.
    /// </summary>
    Tagged = 0,

    /// <summary>
    /// Простой формат без обозначений.
    /// </summary>
    Simple = 1,

    /// <summary>
    /// Простой формат без обозначений в скобках.
    /// </summary>
    SimpleWithBrackets = 2
}
