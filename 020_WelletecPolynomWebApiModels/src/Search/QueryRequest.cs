using Welletec.Polynom.Web.Api.Data.Base;
using Welletec.Polynom.Web.Api.Models.Common;
using System.Collections.Generic;

namespace Welletec.Polynom.Web.Api.Models.Search
{
    /// <summary>
    /// Scopes and Query have no initializer, so both are null when omitted. PageNumber and PageSize
    /// default to zero unless the client sends them.
    /// </summary>
    public class QueryRequest : WebApiRequest
    {
        /// <summary>
        /// Запрос, согласно правилу составления запроса в поисковое ядро
        /// </summary>
        public string Query { get; set; }
        /// <summary>
        /// Один из элементов Items будет не нулевым
        /// Каждый элемент содержит либо список типов, либо идентификатор объекта
        /// StructureItem - любой объект который умеет быть родителем
        /// TypeId - любой объект, включая типы конструкторского состава
        /// Id - любой объект
        /// </summary>
        public List<IdentifiableObject> Scopes { get; set; }
        /// <summary>
        /// Номер страницы для пагинации
        /// </summary>
        public int PageNumber { get; set; }
        /// <summary>
        /// Размер страницы для пагинации
        /// </summary>
        public int PageSize { get; set; }
    }
}
