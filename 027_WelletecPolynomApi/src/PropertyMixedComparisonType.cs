namespace Welletec.Polynom.Api
{
    /// <summary>
    /// Тип сравнения смешанных свойств
    /// </summary>
    public enum PropertyMixedComparisonType
    {
        /// <summary>
        /// Тип сравнения смешанных свойств не определен
        /// </summary>
        None,

        /// <summary>
        /// Для свойств типа "Бинарный"
        /// </summary>
        Binary,
        /// <summary>
        /// Для свойств типа "Логический"
        /// </summary>
        BooleanBased,
        /// <summary>
        /// Для свойств типа "Цветовое"
        /// </summary>
        Color,
        /// <summary>
        /// Для свойств типа "Дата и время"
        /// </summary>
        DateTime,
        /// <summary>
        /// Для свойств типа "Текстовое"
        /// </summary>
        TextBased,
        /// <summary>
        /// Для свойств типа "Изображение"
        /// </summary>
        Image,
        /// <summary>
        /// Для свойств типа "Число", "Целое", "Перечисление с числовым значением"
        /// </summary>
        Numeric,
        /// <summary>
        /// Для свойств типа "Оптика"
        /// </summary>
        Optical,
        /// <summary>
        /// Для свойств типа "Глобальный идентификатор"
        /// </summary>
        Guid,
        /// <summary>
        /// Для свойств типа Таблица
        /// </summary>
        Table,
    }
}
