using System;
using System.Collections.Generic;

namespace Welletec.Reports.Builder
{
    /// <summary>
    /// Источник данных для построения отчетов.
    /// </summary>
    public class DataSource
    {
        #region Конструкторы

        /// <summary>
        /// Инициализирует новый экземпляр класса.
        /// </summary>
        public DataSource()
        {
            // The map exists from construction and has no setter, so callers fill it in place and
            // it is never null; keys are report file GUIDs, values are file system paths.
            ExternalFiles = new Dictionary<Guid, string>();
        }

        #endregion

        #region Свойства

        /// <summary>
        /// Обрабатываемое дерево объектов.
        /// </summary>
        public ProcessableObjectTree ObjectsTree { get; set; }

        /// <summary>
        /// Внешние документы. Коллекция соответствий между GUID'ом файла отчета 
        /// и путем к документу в файловой системе.
        /// </summary>
        public Dictionary<Guid, string> ExternalFiles { get; }

        #endregion
    }
}
