using System;
using System.Collections.Generic;
using Welletec.Reports.DataModels;
using System.Linq.Expressions;
using System.Reflection.Metadata;
using System.Drawing;
using Point = Welletec.Reports.Point;

namespace Welletec.Reports.DataModelsV7
{
    /// <summary>
    /// A page in the older format. Size is held in whole numbers, unlike the newer page model.
    /// </summary>
    internal class Page
    {
        public Page()
        {
            BaseReport = string.Empty;
            BeforeBuildScript = string.Empty;
            AfterBuildScript = string.Empty;
            TemplateId = string.Empty;
            TemplateName = string.Empty;
            TemplateCaption = string.Empty;
            PageMainObjectId = string.Empty;
            PageMainObjectName = string.Empty;
            Items = new List<GraphicElement>();
            // Extra data keyed by Guid. The values are untyped objects, so readers must check
            // their types.
            CustomData = new Dictionary<Guid, object>();
            // Output areas are kept apart from the items list.
            Areas = new List<Area>();
        }

        /// <summary>
        /// Ширина страницы
        /// </summary>
        public int Width { get; set; } = default!;

        /// <summary>
        /// Высота страницы
        /// </summary>
        public int Height { get; set; } = default!;

        /// <summary>
        /// Базовый документ
        /// </summary>
        public string BaseReport { get; set; } = default!;

        /// <summary>
        /// Индекс страницы базового документа
        /// </summary>
        public int BaseReportPageIndex { get; set; } = default!;

        /// <summary>
        /// Скрипт, выполняемый перед построением страницы
        /// </summary>
        public string BeforeBuildScript { get; set; } = default!;

        /// <summary>
        /// Скрипт, выполняемый после построения листа
        /// </summary>
        public string AfterBuildScript { get; set; } = default!;

        /// <summary>
        /// Идентификатор шаблона, из которого строится страница
        /// </summary>
        public string TemplateId { get; set; } = default!;

        /// <summary>
        /// Наименование шаблона, из которого строится страница
        /// </summary>
        public string TemplateName { get; set; } = default!;

        /// <summary>
        /// Caption шаблона, из которого строится страница
        /// </summary>
        public string TemplateCaption { get; set; } = default!;

        /// <summary>
        /// Индекс страницы шаблона, из которого строится страница
        /// </summary>
        public int TemplatePageIndex { get; set; } = default!;

        /// <summary>
        /// Статус страницы
        /// </summary>
        public int PageStatus { get; set; } = default!;

        /// <summary>
        /// Ссылка на главный объект документа
        /// </summary>
        public string PageMainObjectId { get; set; } = default!;

        /// <summary>
        /// Признак рабочего документа (а не шаблона)
        /// </summary>
        public bool IsOperational { get; set; } = default!;

        /// <summary>
        /// Наименование главного объекта документа
        /// </summary>
        public string PageMainObjectName { get; set; } = default!;

        /// <summary>
        /// Дополнительные данные
        /// </summary>
        public Dictionary<Guid, object> CustomData { get; }

        /// <summary>
        /// Области вывода
        /// </summary>
        public List<Area> Areas { get; }

        /// <summary>
        /// Элементы страницы
        /// </summary>
        public List<GraphicElement> Items { get; }
    }
}
