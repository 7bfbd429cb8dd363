namespace Welletec.GARVANEX.Console.Data
{

    /// <summary>
    /// Уровень информирования пользователя
    /// </summary>
    public enum InfoLevel
    {
        /// <summary>
        /// Debug
        /// </summary>
        Debug,

        /// <summary>
        /// Information
        /// </summary>
        Info,

        /// <summary>
        /// Warning
        /// </summary>
        Warning,

        /// <summary>
        /// Error
        /// </summary>
        Error,

        /// <summary>
        /// Fatal error
        /// </summary>
        Fatal,
    }
}
