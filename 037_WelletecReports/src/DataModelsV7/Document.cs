using System;
using System.Collections.Generic;
using System.Text.Json;
using System.Text.Json.Serialization;
using Welletec.Reports.DataModels;
using Attribute = Welletec.Reports.DataModels.Attribute;

namespace Welletec.Reports.DataModelsV7
{
    /// <summary>
    /// Document in the older format. Strings and lists start out empty, never null.
    /// </summary>
    internal sealed class Document
    {
        public Document()
        {
            BeforeBuildScript = string.Empty;
            AfterBuildScript = string.Empty;
            ExternalId = string.Empty;
            Code = string.Empty;
            Name = string.Empty;
            Type = string.Empty;
            Standart = string.Empty;
            Form = string.Empty;
            // The lists are read-only properties, so callers fill them but cannot replace them.
            Attributes = new List<DataModels.Attribute>();
            Pages = new List<Page>();
        }

        /// <summary>
        /// Внешний идентификатор
        /// </summary>
        public string ExternalId { get; set; } = default!;

        /// <summary>
        /// Типовой код документа
        /// </summary>
        public string Code { get; set; } = default!;

        /// <summary>
        /// Наименование документа
        /// </summary>
        public string Name { get; set; } = default!;

        /// <summary>
        /// Тип документа
        /// </summary>
        public string Type { get; set; } = default!;

        /// <summary>
        /// Стандарт
        /// </summary>
        public string Standart { get; set; } = default!;

        /// <summary>
        /// Форма
        /// </summary>
        public string Form { get; set; } = default!;

        /// <summary>
        /// Признак рабочего документа (а не шаблона)
        /// </summary>
        public bool IsOperational { get; set; } = default!;
        /// <summary>
        /// Unlike the other flags, this one has no description of its own.
        /// </summary>
        public bool ExpandTypes { get; set; } = default!;

        /// <summary>
        /// Скрипт, выполняемый перед построением документа
        /// </summary>
        public string BeforeBuildScript { get; set; } = default!;

        /// <summary>
        /// Скрипт, выполняемый после построения документа
        /// </summary>
        public string AfterBuildScript { get; set; } = default!;

        /// <summary>
        /// Список атрибутов
        /// </summary>
        public List<DataModels.Attribute> Attributes { get; }

        /// <summary>
        /// Страницы
        /// </summary>
        public List<Page> Pages { get; }
    }
}
