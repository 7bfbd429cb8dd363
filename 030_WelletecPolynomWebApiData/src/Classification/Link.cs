using Welletec.Polynom.Web.Api.Data.Base;

namespace Welletec.Polynom.Web.Api.Data.Classification
{
    /// <summary>
    /// Связь.
    /// </summary>
    public class Link: NamedObject
    {
        /// <summary>
        /// Отображаемый объект.
        /// </summary>
        public IdentifiableObject SourceLinkedItem { get; set; }

        /// <summary>
        /// Ссылка на описание конца связи.
        /// </summary>
        public IdentifiableObject LinkDefinitionEnd { get; set; }

        /// <summary>
        /// Количество связанных объектов.
        /// </summary>
        public int LinkedItemsCount { get; set; }
    }
}
