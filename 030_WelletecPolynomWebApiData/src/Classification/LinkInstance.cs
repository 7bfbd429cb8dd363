using Welletec.Polynom.Web.Api.Data.Base;

namespace Welletec.Polynom.Web.Api.Data.Classification
{
    /// <summary>
    /// Экземпляр связи.
    /// </summary>
    public class LinkInstance : IdentifiableObject
    {
        /// <summary>
        /// Ссылка на элемент исходной связи.
        /// </summary>
        public Link SourceLink { get; set; }

        /// <summary>
        /// Ссылка на элемент конечной связи.
        /// </summary>
        public Link DestinationLink { get; set; }

        /// <summary>
        /// Идентификатор экземпляра связи.
        /// </summary>
        public string Id { get; set; } = string.Empty;

        /// <summary>
        /// Объект, с которого инициировано создание связи.
        /// </summary>
        public IdentifiableObject SourceLinkableItem { get; set; }

        /// <summary>
        /// Объект, которым инициировано создание связи.
        /// </summary>
        public IdentifiableObject DestinationLinkableItem { get; set; }
    }
}
