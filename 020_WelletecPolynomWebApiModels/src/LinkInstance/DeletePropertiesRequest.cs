using System.Collections.Generic;
using Welletec.Polynom.Web.Api.Data.Base;
using Welletec.Polynom.Web.Api.Models.Common;

namespace Welletec.Polynom.Web.Api.Models.LinkInstance
{
    /// <summary>
    /// Модель запроса на удаление свойств
    /// </summary>
    public class DeletePropertiesRequest : WebApiRequest
    {
        /// <summary>
        /// Идентификатор объекта, для которого будут удаляться свойства
        /// </summary>
        public int LinkInstanceId { get; set; }
        
        /// <summary>
        /// Список объектов свойств
        /// </summary>
        public List<IdentifiableObject> PropertyDefinitions { get; set; } = new List<IdentifiableObject>();
    }
}
