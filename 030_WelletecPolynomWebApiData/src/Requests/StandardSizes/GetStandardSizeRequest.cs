using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Classification;
using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.StandardSizes;
using Welletec.Polynom.Web.Api.Data.Requests.Base;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;

namespace Welletec.Polynom.Web.Api.Data.Requests.StandardSizes
{
    /// <summary>
    /// Запрос на получение типоразмера
    /// </summary>
    public class GetStandardSizeRequest : PaginatedRequest, IGetStandardSizeRequest
    {
        /// <summary>
        /// Идетификатор ассортимента
        /// </summary>
        public IIdentifiableObject Assortment { get; set; }

        /// <summary>
        /// Фильтры для поиска типоразмеров
        /// </summary>
        public IStandardsizeFilter Filter { get; set; }
    }
}
