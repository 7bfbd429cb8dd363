using System.ComponentModel;

namespace Welletec.ComplexValues;

/// <summary>
/// Вид скобок
/// </summary>
public enum Brackets
{
    /// <summary>
    /// Отсутствуют
    /// </summary>
    [DisplayNameAttribute(typeof(Resources), nameof(Resources.Brackets_None), "Отсутствуют")] None,

    /// <summary>
    /// Круглые
    /// </summary>
    [DisplayNameAttribute(typeof(Resources), nameof(Resources.Brackets_Round), "Круглые скобки")] Round,

    /// <summary>
    /// Квадратные
    /// </summary>
    [DisplayNameAttribute(typeof(Resources), nameof(Resources.Brackets_Square), "Квадратные скобки")] Square,

    /// <summary>
    /// Угловые
    /// </summary>
    [DisplayNameAttribute(typeof(Resources), nameof(Resources.Brackets_Angle), "Угловые скобки")] Angle,

    /// <summary>
    /// Фигурные
    /// </summary>
    [DisplayNameAttribute(typeof(Resources), nameof(Resources.Brackets_Curly), "Фигурные скобки")] Curly
}
