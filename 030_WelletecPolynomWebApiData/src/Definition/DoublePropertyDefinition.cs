using Welletec.Polynom.Web.Api.Data.Base;

namespace Welletec.Polynom.Web.Api.Data.Definition
{
    /// <summary>
    /// Определение свойства типа данных дабл.
    /// </summary>
    public class DoublePropertyDefinition: PropertyDefinition
    {
        /// <summary>
        /// Группа единиц измерения.
        /// </summary>
        public IdentifiableObject MeasureEntity { get; set; }
    }
}
