using Welletec.Polynom.Web.Api.Data.Base;
using Welletec.Polynom.Web.Api.Models.Common;

namespace Welletec.Polynom.Web.Api.Models.PropertyDefinition
{
    /// <summary>
    /// Модель запроса для создания определения свойства
    /// </summary>
    public class CreatePropertyDefinitionRequest: WebApiRequest
    {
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
        /// Группа, куда нужно добавить свойство
        /// </summary>
        public int GroupId { get; set; }
    }
}
