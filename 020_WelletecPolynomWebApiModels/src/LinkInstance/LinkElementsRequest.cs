using System.Collections.Generic;
using Welletec.Polynom.Web.Api.Models.Common;

namespace Welletec.Polynom.Web.Api.Models.LinkInstance
{
    /// <summary>
    /// Модель запроса для создания связывания объектов
    /// </summary>
    public class LinkElementsRequest : WebApiRequest
    {
        /// <summary>
        /// Идентификатор торца объекта, согласно заданному определению связи
        /// </summary>
        public int LinkDefinitionEndId { get; set; }

        /// <summary>
        /// Идентификатор объекта, с которым будет осуществляться связывание
        /// </summary>
        public int ElementId { get; set; }

        /// <summary>
        /// Список идентификаторов объектов(элементов), добавляемых в связь
        /// </summary>
        public List<int> ElementToLinkIds { get; set; } = new List<int>();
    }
}
