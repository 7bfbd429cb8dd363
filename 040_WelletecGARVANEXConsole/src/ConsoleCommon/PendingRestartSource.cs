using System.ComponentModel;

namespace Welletec.GARVANEX.Console.ConsoleCommon
{

    /// <summary>
    /// Источник необходимости в рестарте список задач
    /// </summary>
    public enum PendingRestartSource
    {

        /// <summary>
        /// Службы компонентов
        /// </summary>
        [Description("Службы компонентов")]
        ComponentBasedServicing = 1,

        /// <summary>
        /// Windows Update
        /// </summary>
        [Description("Windows Update")]
        WindowsUpdate = 2,

        /// <summary>
        /// Отложенное обновление файлов
        /// </summary>
        [Description("Отложенное обновление файлов")]
        PendingFileRenameOperations = 3,

        /// <summary>
        /// Переименование компьютера
        /// </summary>
        [Description("Переименование компьютера")]
        RenameComputer = 4,

        /// <summary>
        /// Операции System Center
        /// </summary>
        [Description("Операции System Center")]
        SystemCenterConfigurationManager = 5,

        /// <summary>
        /// Рестарт не нужен
        /// </summary>
        [Description("Рестарт не нужен")]
        NoRestart = 0
    }
}
