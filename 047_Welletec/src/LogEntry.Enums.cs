namespace Welletec
{      
    /// <summary>
    /// Режим отображения записи в журнале событий
    /// </summary>
    public enum LogEntryDisplayMethod
    {
        /// <summary>
        /// Нет отображения
        /// </summary>
        None = 0,
        /// <summary>
        /// Всплывающее уведомление
        /// </summary>
        Popup = 1,
        /// <summary>
        /// Сообщение об ошибке
        /// </summary>
        MessageBox = 2
    }

    /// <summary>
    /// Уровень записи в журнале событий
    /// </summary>
    public enum LogEntryLevel
    {
        /// <summary>
        /// Трассировка
        /// </summary>
        Trace = 0,

        /// <summary>
        /// Отладка
        /// </summary>
        Debug = 1,

        /// <summary>
        /// Информация
        /// </summary>
        Information = 2,

        /// <summary>
        /// Предупреждение
        /// </summary>
        Warning = 3,

        /// <summary>
        /// Ошибка
        /// </summary>
        Error = 4,

        /// <summary>
        /// Критично
        /// </summary>
        Fatal = 5
    }
}
