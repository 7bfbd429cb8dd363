using Welletec.Polynom.Web.Api.Data.Base;
using Welletec.Polynom.Web.Api.Data.Interfaces.Base;

namespace Welletec.Polynom.Web.Api.Data.Definition
{
    /// <summary>
    /// Описание связи.
    /// </summary>
    public class LinkDefinition : IdentifiableObject, IHaveId, IHaveAbsoluteCode, IHaveCode
    {
        /// <summary>
        /// Идентификатор.
        /// </summary>
        public string Id { get; set; } = string.Empty;

        /// <summary>
        /// Первый конец связи.
        /// </summary>
        public LinkDefinitionEnd Source { get; set; } = new LinkDefinitionEnd();

        /// <summary>
        /// Второй конец связи.
        /// </summary>
        public LinkDefinitionEnd Destination { get; set; } = new LinkDefinitionEnd();

        /// <summary>
        /// Направление связи.
        /// </summary>
        public LinkDefinitionDirection Direction { get; set; }

        /// <summary>
        /// Признак того, что по этой связи можно задавать фильтры.
        /// </summary>
        public bool UseForFiltering { get; set; }

        /// <summary>
        /// Группа связей.
        /// </summary>
        public IdentifiableObject OwnerGroup { get; set; } = new IdentifiableObject();

        /// <summary>
        /// Абсолютный код.
        /// </summary>
        public string AbsoluteCode { get; set; }

        /// <summary>
        /// Код.
        /// </summary>
        public string Code { get; set; }
    }
}
