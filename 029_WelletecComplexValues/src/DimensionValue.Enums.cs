using System.ComponentModel;

namespace Welletec.ComplexValues;

/// <summary>
/// Вид отверстия
/// </summary>
public enum DimensionFormType
{
    /// <summary>
    /// Отверстие
    /// </summary>
    [DisplayNameAttribute(typeof(Resources), nameof(Resources.DimensionValue_Hole), "Отверстие")]
    Hole = 0,

    /// <summary>
    /// Вал
    /// </summary>
    [DisplayNameAttribute(typeof(Resources), nameof(Resources.DimensionValue_Shaft), "Вал")]
    Shaft = 1
}

/// <summary>
/// Символ
/// </summary>
public enum DimensionSymbol
{
    /// <summary>
    /// Длина
    /// </summary>
    [DisplayNameAttribute(typeof(Resources), nameof(Resources.DimensionValue_Length), "Длина")]
    Length = 0,

    /// <summary>
    /// Диаметр
    /// </summary>
    [DisplayNameAttribute(typeof(Resources), nameof(Resources.DimensionValue_Diameter), "Диаметр")]
    Diameter = 1,

    /// <summary>
    /// Квадрат
    /// </summary>
    [DisplayNameAttribute(typeof(Resources), nameof(Resources.DimensionValue_Square), "Квадрат")]
    Square = 2,

    /// <summary>
    /// Радиус
    /// </summary>
    [DisplayNameAttribute(typeof(Resources), nameof(Resources.DimensionValue_Radius), "Радиус")]
    Radius = 3
}
