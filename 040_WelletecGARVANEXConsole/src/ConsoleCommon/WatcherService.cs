namespace Welletec.GARVANEX.Console.ConsoleCommon
{
    /// <summary>
    /// Описывает какие сервисы это Watcher.
    /// </summary>
    public enum WatcherService
    {
        /// <summary>
        /// Слежение за установками
        /// </summary>
        InstallationWatcherService = 0,

        /// <summary>
        /// Слежение за файлами
        /// </summary>
        FileWatcherService = 1,
    }
}
