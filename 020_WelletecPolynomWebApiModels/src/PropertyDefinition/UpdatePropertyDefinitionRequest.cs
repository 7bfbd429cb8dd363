using Welletec.Polynom.Web.Api.Data.Base;
using Welletec.Polynom.Web.Api.Data.Definition;
using Welletec.Polynom.Web.Api.Models.Common;

namespace Welletec.Polynom.Web.Api.Models.PropertyDefinition
{
    /// <summary>
    /// Unlike the other optional fields, DataType defaults to String when omitted. A client must
    /// send null explicitly to leave it unset.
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
        public PropertyDataType? DataType { get; set; } = PropertyDataType.String;
    }
}
