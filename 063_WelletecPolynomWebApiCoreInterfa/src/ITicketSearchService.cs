using System.Threading;
using System.Threading.Tasks;
using Welletec.Polynom.Web.Api.Data.Interfaces.Enums;
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Search;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;

namespace Welletec.Polynom.Web.Api.Core.Interfaces;

/// <summary>
/// Интерфейс сервиса точек входа
/// </summary>
public interface ITicketSearchService
{
    /// <summary>
    /// метод получения списка точек входа
    /// </summary>
    Task<IPaginatedList<ISearchResultTicket>> SearchAsync(string searchText, int pageNumber, int pageSize, CancellationToken cancellationToken);

    /// <summary>
    /// Состояние сервиса
    /// </summary>
    SearchStatusEnum Status { get; }
}
