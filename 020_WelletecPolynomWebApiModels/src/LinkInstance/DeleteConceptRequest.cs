using Welletec.Polynom.Web.Api.Models.Common;

namespace Welletec.Polynom.Web.Api.Models.LinkInstance
{
    /// <summary>
    /// Модель запроса за удаление агрегации из состава
    /// </summary>
    public class DeleteConceptRequest : WebApiRequest
    {
        /// <summary>
        /// Идентификатор объекта, для которого будет удаляться агрегация
        /// </summary>
        public int LinkInstanceId { get; set; }
        
        /// <summary>
        /// Идентификатор объекта агрегации
        /// </summary>
        public int ConceptId { get; set; }
    }
}
