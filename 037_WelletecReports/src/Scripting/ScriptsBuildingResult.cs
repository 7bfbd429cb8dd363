namespace Welletec.Reports.Scripting
{
    /// <summary>
    /// Представляет результат компиляции скриптов.
    /// </summary>
    public class ScriptsBuildingResult
    {
        #region Constructor
        /// <summary>
        /// Создаёт экземпляр результата компиляции скриптов.
        /// </summary>
        internal ScriptsBuildingResult()
        {
            // Both lists are always present and start empty, so callers can add to them without a
            // null check.
            this.Errors = new List<ScriptCompilationLogEntry>();
            this.Warnings = new List<ScriptCompilationLogEntry>();
        }
        #endregion

        #region Public properties
        /// <summary>
        /// Возвращает компилированную сборку.
        /// </summary>
        public byte[] Assembly { get; internal set; }

        /// <summary>
        /// Возвращает коллекцию ошибок компиляции.
        /// </summary>
        public List<ScriptCompilationLogEntry> Errors { get; }

        /// <summary>
        /// Возвращает коллекцию предупреждений компиляции.
        /// </summary>
        public List<ScriptCompilationLogEntry> Warnings { get; }
        #endregion
    }
}
