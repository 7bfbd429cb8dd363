using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Links;
using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Base;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Repository;

/// <summary>
/// Репозиторий связей
/// </summary>
public interface ILinkRepository : IBaseRepository<ILink>
{
    /// <summary>
    /// Получить связи на основании id элемента
    /// </summary>
    /// <param name="request">Объект запроса</param>
    /// <param name="cancellationToken"><see cref="CancellationToken">CancellationToken</see></param>
    /// <returns>Список связей <see cref="List{T}">List</see></returns>
    Task<List<ILink>> GetByElementAsync(IIdentifierRequest request, CancellationToken cancellationToken = default);
}
