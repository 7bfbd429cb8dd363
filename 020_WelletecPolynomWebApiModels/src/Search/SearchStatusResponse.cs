using Welletec.Polynom.Web.Api.Data.Search;
using Welletec.Polynom.Web.Api.Models.Common;

namespace Welletec.Polynom.Web.Api.Models.Search
{
    /// <summary>
    /// Модель для ответа на запрос поиска дубликатов
    /// </summary>
    public class SearchStatusResponse : WebApiResponse
    {
        /// <summary>
        /// Статус выполнения задачи поиска дубликатов свойств
        /// </summary>
        public SearchStatusResponse(SearchStatusEnum status)
        {
            // The only constructor requires a status, so every response carries one explicitly.
            Status = status;
        }

        public SearchStatusEnum Status { get; set; }
    }
}
