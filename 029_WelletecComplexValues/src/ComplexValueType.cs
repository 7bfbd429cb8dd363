namespace Welletec.ComplexValues;

/// <summary>
/// Тип данных
/// </summary>
public enum ComplexValueType
{
    /// <summary>
    /// Неизвестный
    /// </summary>
    Unknown = -1,

    /// <summary>
    /// Строка
    /// </summary>
    String,

    /// <summary>
    /// Целое
    /// </summary>
    Integer,

    /// <summary>
    /// Вещественное
    /// </summary>
    Double,

    /// <summary>
    /// Дата
    /// </summary>
    DateTime,

    /// <summary>
    /// Текст
    /// </summary>
    Text = 5,

    /// <summary>
    /// Изображение
    /// </summary>
    Image,

    /// <summary>
    /// Ссылка
    /// </summary>
    Reference,

    /// <summary>
    /// Двоичные данные
    /// </summary>
    Binary,

    /// <summary>
    /// Логическое
    /// </summary>
    Boolean,

    /// <summary>
    /// Измеренная величина
    /// </summary>
    Measurand = 21,

    /// <summary>
    /// Размер
    /// </summary>
    Dimension,

    /// <summary>
    /// Угол
    /// </summary>
    Angle,

    /// <summary>
    /// Шероховатость
    /// </summary>
    Roughness,

    /// <summary>
    /// Резьба
    /// </summary>
    Thread,

    /// <summary>
    /// Допуск формы
    /// </summary>
    GeometricalTolerance,

    /// <summary>
    /// Маркер
    /// </summary>
    Marker,

    /// <summary>
    /// Набор идентификаторов
    /// </summary>
    IdentifiersSet,

    /// <summary>
    /// Произвольного вида
    /// </summary>
    Variant,

    /// <summary>
    /// Допуск формы поверхности
    /// </summary>
    SurfaceGeometricalTolerance
}
