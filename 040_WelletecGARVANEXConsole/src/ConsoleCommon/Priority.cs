using System.ComponentModel;

namespace Welletec.GARVANEX.Console.ConsoleCommon
{

    /// <summary>
    /// Приоритеты обработки очереди запросов для MonitorMessageDispather
    /// </summary>
    public enum Priority
    {

        /// <summary>
        /// Приоритет HIGH
        /// </summary>
        [Description("MonitorMessageDispatherH")]
        High = 0,

        /// <summary>
        /// Приоритет MEDIUM
        /// </summary>
        [Description("MonitorMessageDispatherM")]
        Medium = 1,

        /// <summary>
        /// Приоритет LOW
        /// </summary>
        [Description("MonitorMessageDispatherL")]
        Low = 2
    }
}
