using Welletec.Polynom.Web.Api.Data.Base;

namespace Welletec.Polynom.Web.Api.Data.Definition
{
    /// <summary>
    /// Конец сравнивающего условия.
    /// </summary>
    public class PropertyQualifier: IdentifiableObject
    {
        /// <summary>
        /// Определение свойства.
        /// </summary>
        public PropertyDefinition PropertyDefinition { get; set; }

        /// <summary>
        /// Первый элемент концепта, который которым является характеристика.
        /// </summary>
        public ConceptPropertySource ConceptPropertySource { get; set; }
    }
}
