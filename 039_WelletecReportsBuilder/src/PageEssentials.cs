using System;
using System.Collections.Generic;

namespace Welletec.Reports.Builder
{
    /// <summary>
    /// Реквизиты страницы отчета.
    /// </summary>
    public class PageEssentials : IPageEssentials
    {
        /// <summary>
        /// Инициализирует новый экземпляр класса.
        /// </summary>
        public PageEssentials()
        {
            // Only the tables list is created here; Hash and UsedObjectsSourceIds stay null until
            // set.
            Tables = new List<TableEssentials>();
        }

        // Идентификатор списка изменений страницы
        /// <summary>
        /// Идентификатор списка изменений страницы
        /// </summary>
        public string ChangesListId { get; set; }
        // Хэш страницы
        /// <summary>
        /// Хэш страницы
        /// </summary>
        public byte[] Hash { get; set; }
        // Идентификатор страницы
        /// <summary>
        /// Идентификатор страницы
        /// </summary>
        public string Id { get; set; }
        // Индекс страницы
        /// <summary>
        /// Индекс страницы
        /// </summary>
        public uint Index { get; set; }
        // Признак того, является ли страница активной (используется)
        /// <summary>
        /// Признак того, является ли страница активной (используется)
        /// </summary>
        public bool IsActive { get; set; }
        // Признак работоспособности
        /// <summary>
        /// Признак работоспособности
        /// </summary>
        public bool IsOperational { get; set; }

        // Идентификатор главного объекта
        /// <summary>
        /// Идентификатор главного объекта
        /// </summary>
        public string MainObjectId { get; set; }
        // Имя главного объекта
        /// <summary>
        /// Имя главного объекта
        /// </summary>
        public string MainObjectName { get; set; }

        // Номер страницы
        /// <summary>
        /// Номер страницы
        /// </summary>
        public string PageNumber { get; set; }
        // Сквозной номер страницы
        /// <summary>
        /// Сквозной номер страницы
        /// </summary>
        public string PageThroughNumber { get; set; }

        // Идентификатор шаблона отчета, по которому построена страница отчета
        /// <summary>
        /// Идентификатор шаблона отчета, по которому построена страница отчета
        /// </summary>
        public Guid TemplateId { get; set; }
        // Имя шаблона отчета, по которому построена страница отчета
        /// <summary>
        /// Имя шаблона отчета, по которому построена страница отчета
        /// </summary>
        public string TemplateName { get; set; }
        // Индекс страницы шаблона, по которому построена страница
        /// <summary>
        /// Индекс страницы шаблона, по которому построена страница
        /// </summary>
        public int TemplatePageIndex { get; set; }
        // Реквизиты таблиц отчета
        /// <summary>
        /// Реквизиты таблиц отчета
        /// </summary>
        public List<TableEssentials> Tables { get; }
        // Идентификаторы объектов, используемые при построении страницы
        /// <summary>
        /// Идентификаторы объектов, используемые при построении страницы
        /// </summary>
        public string[] UsedObjectsSourceIds { get; set; }
        // Состояние страницы
        /// <summary>
        /// Состояние страницы
        /// </summary>
        public PageStatus Status { get; set; }
    }
}
