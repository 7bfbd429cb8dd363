using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Classification;
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Statistics;
using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Base;
using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Element;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Repository;

/// <summary>
/// Интерфейс работы с группами элементов классификатора изделия.
/// </summary>
public interface IElementGroupRepository : ILocateableRepository<IElementGroup>
{
    /// <summary>
    /// Получение группы по логическому идентификатору.
    /// </summary>
    /// <param name="uid">Логический идентификатор.</param>
    /// <param name="cancellationToken">Токен отмены.</param>
    /// <returns>Группа элементов.</returns>
    public Task<IElementGroup> GetByUidAsync(string uid,
        CancellationToken cancellationToken = default);

    /// <summary>
    /// Получение всех нижестоящих элементов группы (иерархия вниз).
    /// </summary>
    /// <param name="request">Идентификатор группы.</param>
    /// <param name="cancellationToken">Токен отмены.</param>
    /// <returns>Группы элементов.</returns>
    public Task<List<IElementGroup>>
        GetByGroupAsync(IIdentifierRequest request,
            CancellationToken cancellationToken = default);

    /// <summary>
    /// Получение всех вышестоящих элементов группы (иерархия вверх).
    /// </summary>
    /// <param name="request">Идентификатор группы.</param>
    /// <param name="cancellationToken">Токен отмены.</param>
    /// <returns>Группы элементов.</returns>
    public Task<List<IElementGroup>> GetByCatalogAsync(IIdentifierRequest request,
        CancellationToken cancellationToken = default);

    /// <summary>
    /// Получение количества элементов в группе.
    /// </summary>
    /// <param name="request">Идентификатор группы.</param>
    /// <param name="cancellationToken">Токен отмены.</param>
    /// <returns>Количество элементов в группе.</returns>
    public Task<int> GetElementsCount(IIdentifierRequest request,
        CancellationToken cancellationToken = default);

    /// <summary>
    /// Получение статистики для группы.
    /// </summary>
    /// <param name="request">Идентификатор группы.</param>
    /// <param name="cancellationToken">Токен отмены.</param>
    /// <returns>Статистика по группе.</returns>
    public Task<IGroupStatistics> GetStatisticsAsync(
        IIdentifierRequest request,
        CancellationToken cancellationToken = default);

    /// <summary>
    /// Создание группы элементов.
    /// </summary>
    /// <param name="request">Запрос создания.</param>
    /// <param name="cancellationToken">Токен отмены.</param>
    /// <returns>Группа элементов.</returns>
    public Task<IElementGroup> CreateAsync(ICreateElementGroupRequest request,
        CancellationToken cancellationToken = default);

    /// <summary>
    /// Обновление группы элементов.
    /// </summary>
    /// <param name="request">Запрос обновления.</param>
    /// <param name="cancellationToken">Токен отмены.</param>
    /// <returns>Группа элементов.</returns>
    public Task<IElementGroup> UpdateAsync(IUpdateElementGroupRequest request,
        CancellationToken cancellationToken = default);

    /// <summary>
    /// Удаление группы элементов.
    /// </summary>
    /// <param name="request">Запрос удаления.</param>
    /// <param name="cancellationToken">Токен отмены.</param>
    public Task DeleteAsync(IDeleteRequest request,
        CancellationToken cancellationToken = default);
}
