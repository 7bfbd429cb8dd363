using Welletec.Polynom.Web.Api.Data.Base;
using Welletec.Polynom.Web.Api.Models.Common;

namespace Welletec.Polynom.Web.Api.Models.PropertyDefinition
{
    /// <summary>
    /// Запрос на перемещение определения свойства из одной группы в другую
    /// </summary>
    public class MoveToPropertyDefinitionGroupRequest : WebApiRequest
    {
        /// <summary>
        /// Идентфиикатор определения свойства
        /// </summary>
        public IdentifiableObject ObjectIdentifier { get; set; } = new IdentifiableObject();
        /// <summary>
        /// Идентификтаор группы
        /// </summary>
        public int GroupId { get; set; }
    }
}
