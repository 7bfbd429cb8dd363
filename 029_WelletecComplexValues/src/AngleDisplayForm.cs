using System.ComponentModel;

namespace Welletec.ComplexValues;

/// <summary>
/// Формат отображения значения
/// </summary>
public enum AngleDisplayForm
{
    /// <summary>
    /// Градусы минуты секунды
    /// </summary>
    [DisplayNameAttribute(typeof(Resources), nameof(Resources.AngleValue_DegreesMinutesSeconds))]
    DegreesMinutesSeconds,

    /// <summary>
    /// Градусы
    /// </summary>
    [DisplayNameAttribute(typeof(Resources), nameof(Resources.AngleValue_Degrees))]
    Degrees,

    /// <summary>
    /// Радианы
    /// </summary>
    [DisplayNameAttribute(typeof(Resources), nameof(Resources.AngleValue_Radians))]
    Radians
}
