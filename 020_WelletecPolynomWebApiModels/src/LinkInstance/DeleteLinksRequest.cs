using System.Collections.Generic;
using Welletec.Polynom.Web.Api.Models.Common;

namespace Welletec.Polynom.Web.Api.Models.LinkInstance
{
    /// <summary>
    /// Модель запроса для удаления связывания
    /// </summary>
    public class DeleteLinksRequest : WebApiRequest
    {
        /// <summary>
        /// Идентификатор торца объекта, согласно заданному определению связи
        /// </summary>
        public int LinkDefinitionEndId { get; set; }

        /// <summary>
        /// Идентификатор объекта, с которым осуществлялось связывание
        /// </summary>
        public int ElementId { get; set; }

        /// <summary>
        /// Список идентификаторов объектов(элементов), удаляемых из связи
        /// </summary>
        public List<int> ElementToLinkIds { get; set; } = new List<int>();
    }
}
