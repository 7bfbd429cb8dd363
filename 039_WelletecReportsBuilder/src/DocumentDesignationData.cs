using System;
using System.Collections.Generic;
using System.Linq;

namespace Welletec.Reports.Builder
{
    /// <summary>
    /// Данные, необходимые для построения обозначения документа.
    /// </summary>
    public class DocumentDesignationData
    {
        #region Конструкторы

        /// <summary>
        /// Инициализирует новый экземпляр класса.
        /// </summary>
        public DocumentDesignationData()
        {
            TemplateName = string.Empty;
            Designation = string.Empty;
            Type = string.Empty;
            LinkedTemplatesInfo = new List<string>();
        }

        #endregion

        #region Свойства

        /// <summary>
        /// Идентификатор объекта высшего уровня трассировки объектных связей.
        /// </summary>
        public Guid SourceObjectId { get; set; }

        /// <summary>
        /// Идентификатор шаблона документа.
        /// </summary>
        public Guid TemplateId { get; set; }

        /// <summary>
        /// Имя шаблона документа.
        /// </summary>
        /// <remarks>
        /// Если ведется построение по сохраненному обозначению, то хранит имя шаблона документа на момент его построения.
        /// Это стоит иметь в виду при подборе необходимого шаблона для построения.
        /// </remarks>
        public string TemplateName { get; set; }

        /// <summary>
        /// Обозначение документа.
        /// </summary>
        public string Designation { get; set; }

        /// <summary>
        /// Тип документа.
        /// </summary>
        public string Type { get; set; }

        /// <summary>
        /// Список информации о шаблонах, с которых строятся дополнительные документы комплекта обозначений.
        /// </summary>
        /// <remarks>
        /// <para>
        /// Значениями являются Идентификатор шаблона с последующим максимально индентично копируемым
        /// разделителем, далее через разделитель идет его имя.
        /// </para>
        /// <para>
        /// Имеем список (не словарь), потому что одному и тому же значению ключа может соответствовать
        /// несколько значений (если имеется несколько дополнительных документов с разными именами и/или одним шаблонов).
        /// </para>
        /// <para>
        /// Список становится доступным после построения документа.
        /// </para>
        /// </remarks>
        public List<string> LinkedTemplatesInfo { get; }

        #endregion

        #region Методы, общедоступные

        /// <summary>
        /// Возвращает признак того, имеет ли обозначение документа связь с шаблоном с указанным <paramref name="templateId"/>
        /// и <paramref name="templateName"/>.
        /// </summary>
        /// <param name="templateId">Идентификатор шаблона.</param>
        /// <param name="templateName">Имя шаблона.</param>
        /// <returns>Истина, если обозначение документа построено по указанному шаблону; иначе - ложь.</returns>
        public bool HasLink(string templateId, string templateName)
        {
            // This is a substring match on either the id or the name, so a match on the name alone
            // counts even when the id differs; an empty argument matches any entry.
            return LinkedTemplatesInfo.Any(value => value.Contains(templateId) || value.Contains(templateName));
        }

        #endregion
    }
}
