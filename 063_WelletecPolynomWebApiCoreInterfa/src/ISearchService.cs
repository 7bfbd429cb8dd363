using Welletec.Polynom.Web.Api.Data.Interfaces.Enums;
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Search;
using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Search;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;
using System.Threading;
using System.Threading.Tasks;

namespace Welletec.Polynom.Web.Api.Core.Interfaces;

/// <summary>
/// Интерфейс searchService
/// </summary>
public interface ISearchService
{
    /// <summary>
    /// Поиск в базе
    /// </summary>
    /// <param name="request">Запрос к базе</param>
    /// <param name="cancellationToken">Токен отмены поиска в базе</param>
    Task<IPaginatedList<ISearchResultItem>> SearchAsync(ISearchRequest request, CancellationToken cancellationToken);

    /// <summary>
    /// Метод получения состояния поиска
    /// </summary>
    /// <returns>Состояние поиска</returns>
    SearchStatusEnum GetStatus();
}
