namespace Welletec.GARVANEX.Console.ConsoleCommon
{
    /// <summary>
    /// Описывает состояние сервиса слежения.
    /// </summary>
    public enum WatchServiceStatus
    {
        /// <summary>
        /// Ведется слежение
        /// </summary>
        Watching = 1,

        /// <summary>
        /// Остановлен
        /// </summary>
        Stopped = 0
    }
}
