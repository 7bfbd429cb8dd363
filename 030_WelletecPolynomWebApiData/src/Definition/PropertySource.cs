using Welletec.Polynom.Web.Api.Data.Base;
using Welletec.Polynom.Web.Api.Data.Interfaces.Base;

namespace Welletec.Polynom.Web.Api.Data.Definition
{
    /// <summary>
    /// Свойство как источник для создания характеристики.
    /// </summary>
    public class PropertySource: IdentifiableObject, IHaveAbsoluteCode
    {
        /// <summary>
        /// Определение свойства.
        /// </summary>
        public PropertyDefinition Definition { get; set; }
        /// <summary>
        /// Владелец АК в котором находится данное свойство.
        /// </summary>
        public string OwnerContractName { get; set; }
        /// <summary>
        /// Флаг указывающий связанна ли данная характеристика.
        /// </summary>
        public bool IsLinked { get; set; }
        /// <summary>
        /// Конец связи.
        /// </summary>
        public string LinkDefinitionEndName { get; set; }

        /// <summary>
        /// Абсолютный код.
        /// </summary>
        public string AbsoluteCode { get; set; }
    }
}
