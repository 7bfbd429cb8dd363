using Welletec.Polynom.Web.Api.Data.Interfaces.Base;
using Welletec.Polynom.Web.Api.Data.Base;

namespace Welletec.Polynom.Web.Api.Data.Definition
{
    /// <summary>
    /// Концепт характеристики.
    /// Используется для классифицирования характеристик, в рамках выбранного концепта.
    /// Может быть использован другими концептами, как концепт-свойство.
    /// </summary>
    public class Concept : NamedObject, IHaveId, IHaveAbsoluteCode, IHaveCode
    {
        /// <summary>
        /// Описание.
        /// </summary>  
        public string Description { get; set; }

        /// <summary>
        /// Признак того, что данный концепт является системным.
        /// </summary>
        public bool? IsSystemObject { get; set; }

        /// <summary>
        /// Концепт источник.
        /// </summary>
        public IdentifiableObject SuperConcept { get; set; }

        /// <summary>
        /// Абсолютный код.
        /// </summary>
        public string AbsoluteCode { get; set; }

        /// <summary>
        /// Код.
        /// </summary>
        public string Code { get; set; }

        /// <summary>
        /// Идентификатор.
        /// </summary>
        public string Id { get; set; } = string.Empty;
    }
}
