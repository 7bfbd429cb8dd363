using Welletec.Polynom.Web.Api.Data.Base;
using Welletec.Polynom.Web.Api.Data.Definition;
using Welletec.Polynom.Web.Api.Data.ValueData;

namespace Welletec.Polynom.Web.Api.Data.Classification
{
    /// <summary>
    /// Свойство.
    /// </summary>
    public class Property: IdentifiableObject
    {
        /// <summary>
        /// АК.
        /// </summary>
        public IdentifiableObject Contract { get; set; }

        /// <summary>
        /// Свойство АК.
        /// </summary>
        public IdentifiableObject ContractProperty { get; set; }

        /// <summary>
        /// Определение.
        /// </summary>
        public IdentifiableObject Definition { get; set; } = new IdentifiableObject();

        /// <summary>
        /// Тип данных.
        /// </summary>
        public PropertyDataType DataType { get; set; }

        /// <summary>
        /// Значение.
        /// </summary>
        public PropertyValueData Value { get; set; }

        /// <summary>
        /// Редим вычисления.
        /// </summary>
        public EvaluationMode EvaluationMode { get; set; }

        /// <summary>
        /// Признак того, что набор значений связанный.
        /// </summary>
        public bool IsLinked { get; set; }
    }
}
