using Welletec.Polynom.Web.Api.Data.Base;
using Welletec.Polynom.Web.Api.Data.Interfaces.Base;

namespace Welletec.Polynom.Web.Api.Data.Definition
{
    /// <summary>
    /// Определение свойств.
    /// Типы данных.
    /// </summary>
    public class PropertyDefinition : IdentifiableObject, IHaveId, IHaveAbsoluteCode, IHaveCode
    {
        /// <summary>
        /// Идентификатор.
        /// </summary>
        public string Id { get; set; } = string.Empty;

        /// <summary>
        /// Наименование.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Тип данных свойства <see cref="PropertyDataType"/>.
        /// </summary>
        public PropertyDataType DataType { get; set; }

        /// <summary>
        /// Описание.
        /// </summary>
        public string Description { get; set; }

        /// <summary>
        /// Код.
        /// </summary>
        public string Code { get; set; }
        /// <summary>
        /// Признак того, являет ли созданным системой.
        /// </summary>
        public bool? IsSystemObject { get; set; }

        /// <summary>
        /// Абсолютный код.
        /// </summary>
        public string AbsoluteCode { get; set; }
    }
}
