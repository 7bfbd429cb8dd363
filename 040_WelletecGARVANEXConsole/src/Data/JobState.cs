namespace Welletec.GARVANEX.Console.Data
{
    /// <summary>
    /// Состояние задач загрузчика
    /// </summary>
    public enum JobState
    {
        /// <summary>
        /// Пустая
        /// </summary>
        Empty = 100,

        /// <summary>
        /// Идет отправка
        /// </summary>
        Sending = -1,

        /// <summary>
        /// Задача останавливается
        /// </summary>
        Stopping = 14
    }
}
