using System;
using System.Collections.Generic;

namespace Welletec.Reports.DataModels
{
    /// <summary>
    /// Represents a <see cref="Page"/>.
    /// </summary>
    internal class Page
    {
        internal Page()
        {
            // The lists are created here, but TemplateData starts as null despite its non-nullable
            // type.
            Elements = new List<PageElement>();
            Attributes = new List<Attribute>();
            // Code reading TemplateData must allow for null until it is assigned.
            TemplateData = null!;
        }

        /// <summary>
        /// Page Id.
        /// By default, it is the same as the document Id.
        /// </summary>
        public Guid Id { get; set; } = default!;

        /// <summary>
        /// Страницы - ВАЖНО. предварительно выполнить метод ConvertToMillimeters().
        /// </summary>
        public double Width { get; set; } = default!;

        /// <summary>
        /// Страницы - ВАЖНО. предварительно выполнить метод ConvertToMillimeters().
        /// </summary>
        public double Height { get; set; } = default!;

        /// <summary>
        /// Page elements.
        /// </summary>
        public List<PageElement> Elements { get; }

        /// <summary>
        /// Page attributes.
        /// </summary>
        public List<Attribute> Attributes { get; }

        /// <summary>
        /// Template data.
        /// </summary>
        public PageTemplateData TemplateData { get; set; }
    }
}
