using System.Collections.Generic;
using Welletec.Polynom.Web.Api.Data.Search;
using Welletec.Polynom.Web.Api.Models.Common;

namespace Welletec.Polynom.Web.Api.Models.Search
{
    /// <summary>
    /// Модель для запроса на поиск и замену дубликатов свойств
    /// </summary>
    public class ReplaceDuplicatesRequest: WebApiRequest
    {
        /// <summary>
        /// Коллекция дубликатов
        /// </summary>
        public List<DuplicateObjectItem> DuplicateItems { get; set; }
    }
}
