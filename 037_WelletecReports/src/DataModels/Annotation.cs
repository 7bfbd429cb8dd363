using System;

namespace Welletec.Reports.DataModels
{
    /// <summary>
    /// Аннотация.
    /// </summary>
    internal class Annotation : PageElement
    {
        /// <summary>
        /// Идентификатор связанного элемента страницы.
        /// </summary>
        public Guid LinkedElementId { get; set; }

        /// <summary>
        /// Значение.
        /// </summary>
        public string? Value { get; set; }
    }
}
