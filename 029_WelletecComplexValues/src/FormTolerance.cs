namespace Welletec.ComplexValues;

/// <summary>
/// Форма и расположение поверхностей
/// </summary>
public enum GeometricalCharacteristics
{
    /// <summary>
    /// Не выбрано
    /// </summary>
    None = 0,

    /// <summary>
    /// Прямолинейность
    /// </summary>
    Straightness = 1,

    /// <summary>
    /// Плоскостность
    /// </summary>
    Flatness = 2,

    /// <summary>
    /// Круглость
    /// </summary>
    Circularity = 3,

    /// <summary>
    /// Цилиндричность
    /// </summary>
    Cylindricity = 4,

    /// <summary>
    /// Профиль продольного сечения
    /// </summary>
    ProfileOfLongitudinalSection = 5,

    /// <summary>
    /// Параллельность
    /// </summary>
    Parallelism = 6,

    /// <summary>
    /// Перпендикулярность
    /// </summary>
    Perpendicularity = 7,

    /// <summary>
    /// Наклон
    /// </summary>
    Angularity = 8,

    /// <summary>
    /// Соосность
    /// </summary>
    Concentricity = 9,

    /// <summary>
    /// Симметричность
    /// </summary>
    Symmetry = 10,

    /// <summary>
    /// Позиционный допуск
    /// </summary>
    Position = 11,

    /// <summary>
    /// Пересечение осей
    /// </summary>
    IntersectionOfAxes = 12,

    /// <summary>
    /// Радиальное биение
    /// </summary>
    CircularRunout = 13,

    /// <summary>
    /// Торцевое биение
    /// </summary>
    EndRunout = 14,

    /// <summary>
    /// Биение в заданном направлении
    /// </summary>
    DirectedRunout = 15,

    /// <summary>
    /// Радиальное полное биение
    /// </summary>
    CircularTotalRunout = 16,

    /// <summary>
    /// Осевое полное биение
    /// </summary>
    EndTotalRunout = 17,

    /// <summary>
    /// Профиль линии
    /// </summary>
    ProfileOfLine = 18,

    /// <summary>
    /// Профиль поверхности
    /// </summary>
    ProfileOfSurface = 19,

    /// <summary>
    /// Биение
    /// </summary>
    Runout = 20,

    /// <summary>
    /// Полное биение
    /// </summary>
    TotalRunout = 21
}

/// <summary>
/// Тип плоскости
/// </summary>
public enum GeometricalTolerancePlaneType
{
    /// <summary>
    /// Не выбрано
    /// </summary>
    None = -1,

    /// <summary>
    /// В плоскости пересечения
    /// </summary>
    Intersection = 0,

    /// <summary>
    /// В биссекторной плоскости
    /// </summary>
    Orientation = 1
}
