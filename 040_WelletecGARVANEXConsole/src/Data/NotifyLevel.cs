namespace Welletec.GARVANEX.Console.Data
{
    /// <summary>
    /// Уровень оповещения операций с данными
    /// </summary>
    public enum NotifyLevel
    {
        /// <summary>
        /// Не оповещать
        /// </summary>
        None = 0,

        /// <summary>
        /// Информировать только результат операции
        /// </summary>
        Info = 1,

        /// <summary>
        /// Информировать о процессе и результате
        /// </summary>
        High = 2
    }
}
