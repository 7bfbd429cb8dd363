using System;

namespace Welletec.Reports.Builder
{
    /// <summary>
    /// Реквизиты запрещенной (удаленной) страницы.
    /// </summary>
    public class BannedPageEssentials : IPageEssentials
    {
        // Идентификатор страницы
        /// <summary>
        /// Идентификатор страницы
        /// </summary>
        public string Id { get; set; }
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

        // Идентификатор списка изменений страницы
        /// <summary>
        /// Идентификатор списка изменений страницы
        /// </summary>
        public string ChangesListId { get; set; }
    }
}
