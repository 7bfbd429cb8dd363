using Welletec.Polynom.Web.Api.Models.Common;

namespace Welletec.Polynom.Web.Api.Models.RestrictedLists
{
    /// <summary>
    /// Модель запроса для получения всех справочников
    /// </summary>
    public class RestrictedListGetAllRequest : PaginatedRequest
    {
        /// <summary>
        /// Строка для фильтрации
        /// </summary>
        public string FilterString { get; set; }
    }
}
