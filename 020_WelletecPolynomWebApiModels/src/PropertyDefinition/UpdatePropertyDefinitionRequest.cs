using Welletec.Polynom.Web.Api.Data.Base;
using Welletec.Polynom.Web.Api.Data.Definition;
using Welletec.Polynom.Web.Api.Models.Common;

namespace Welletec.Polynom.Web.Api.Models.PropertyDefinition
{
    /// <summary>
    /// Like the other optional fields, DataType is null when omitted, so the data type is left
    /// unset.
    /// </summary>
    public class UpdatePropertyDefinitionRequest : WebApiRequest
    {
        /// <summary>
        /// Идентификатор объекта
        /// </summary>
        public int ObjectId { get; set; }

        /// <summary>
        /// Тип
        /// </summary>
        public IdentifiableObjectType TypeId { get; set; }

        /// <summary>
        /// Имя
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Описание
        /// </summary>
        public string Description { get; set; }

        /// <summary>
        /// Код
        /// </summary>
        public string Code { get; set; }
        
        /// <summary>
        /// Идентификатор единицы измерения
        /// </summary>
        public int? MeasureEntityId { get; set; }

        /// <summary>
        /// Тип данных свойства
        /// </summary>
        public PropertyDataType? DataType { get; set; }
    }
}
