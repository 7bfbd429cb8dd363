using System.Collections.Generic;
using Welletec.Polynom.Web.Api.Models.Common;

namespace Welletec.Polynom.Web.Api.Models.LinkInstance
{
    /// <summary>
    /// Модель запроса для Добавления агрегации в состав
    /// </summary>
    public class AddConceptsRequest: WebApiRequest
    {
        /// <summary>
        /// Идентификатор объекта, для которого будет добавляться агрегация
        /// </summary>
        public int LinkInstanceId { get; set; }
        
        /// <summary>
        /// Список идентификаторов объектов агрегации
        /// </summary>
        public List<int> ConceptIds { get; set; } = new List<int>();
    }
}
