namespace Welletec.Polynom.Api
{
    /// <summary>
    /// Тип значения свойства
    /// </summary>
    public enum PropertyType : ushort
    {
        /// <summary>
        /// Пустое значение
        /// </summary>
        Null,
        /// <summary>
        /// Число
        /// </summary>
        Double,
        /// <summary>
        /// Строка
        /// </summary>
        String,
        /// <summary>
        /// Логическое
        /// </summary>
        Boolean,
        /// <summary>
        /// Цветовое
        /// </summary>
        Color,
        /// <summary>
        /// Оптика
        /// </summary>
        Optic,
        /// <summary>
        /// Дата и время
        /// </summary>
        DateTime,
        /// <summary>
        /// Изображение
        /// </summary>
        Image,
        /// <summary>
        /// Документ
        /// </summary>
        Rtf,
        /// <summary>
        /// Перечисление
        /// </summary>
        Enum,
        /// <summary>
        /// Множество
        /// </summary>
        Set,
        /// <summary>
        /// Целое
        /// </summary>
        Integer,
        /// <summary>
        /// Бинарное
        /// </summary>
        Binary,
        /// <summary>
        /// Глобальный идентификатор
        /// </summary>
        Guid,
        /// <summary>
        /// Перечисление с логическим значением
        /// </summary>
        EnumBool,
        /// <summary>
        /// Перечисление с числовым значением
        /// </summary>
        EnumDouble,
        /// <summary>
        /// Перечисление с целочисленным значением
        /// </summary>
        EnumInt,
        /// <summary>
        /// Перечисление со строковым значением
        /// </summary>
        EnumString,
        /// <summary>
        /// Таблица
        /// </summary>
        Table,
        // Members the application server's callers use.
        Raw,
    }
}
