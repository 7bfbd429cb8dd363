using System.Collections.Generic;
using Welletec.Polynom.Web.Api.Data.Search;
using Welletec.Polynom.Web.Api.Models.Common;

namespace Welletec.Polynom.Web.Api.Models.Search
{
    /// <summary>
    /// Модель для запроса на удаление дубликатов свойств. <br />
    /// </summary>
    public class DeleteDuplicatesRequest : WebApiRequest
    {
        /// <summary>
        /// Коллекция дубликатов <br />
        /// </summary>
        public List<DuplicateObjectItem> DuplicateItems { get; set; }
    }
}
