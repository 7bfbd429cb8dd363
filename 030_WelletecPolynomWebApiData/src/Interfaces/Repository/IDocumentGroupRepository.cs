using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Classification;
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Statistics;
using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Base;
using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Document;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Repository;

/// <summary>
/// Интерфейс работы с группами документных справочников.
/// </summary>
public interface IDocumentGroupRepository : ILocateableRepository<IDocumentGroup>
{
    /// <summary>
    /// Получение группы документных классификаторов по логическому идентификатору.
    /// </summary>
    /// <param name="uid">Логический идентификатор.</param>
    /// <param name="cancellationToken">Токен отмены.</param>
    /// <returns>Группа документных классификаторов.</returns>
    public Task<IDocumentGroup> GetByUidAsync(string uid,
        CancellationToken cancellationToken = default);

    /// <summary>
    /// Получение всех нижестоящих элементов группы документных классификаторов (иерархия вниз).
    /// </summary>
    /// <param name="request">Идентификатор группы.</param>
    /// <param name="cancellationToken">Токен отмены.</param>
    /// <returns>Группы документных классификаторов.</returns>
    public Task<List<IDocumentGroup>> GetByGroupAsync(IIdentifierRequest request,
        CancellationToken cancellationToken = default);

    /// <summary>
    /// Получить все родительские элементы (путь до корня) группы.
    /// </summary>
    /// <param name="request">Идентификатор группы.</param>
    /// <param name="cancellationToken">Токен отмены.</param>
    /// <returns>Группы документных классификаторов.</returns>
    public Task<List<IDocumentGroup>> GetByCatalogAsync(IIdentifierRequest request,
        CancellationToken cancellationToken = default);
    
    /// <summary>
    /// Получение статистики для группы.
    /// </summary>
    /// <param name="request">Идентификатор группы.</param>
    /// <param name="cancellationToken">Токен отмены.</param>
    /// <returns>Статистика группы.</returns>
    public Task<IGroupStatistics> GetStatisticsAsync(IIdentifierRequest request,
        CancellationToken cancellationToken = default);

    /// <summary>
    /// Создание группы документов.
    /// </summary>
    /// <param name="request">Запрос создания.</param>
    /// <param name="cancellationToken">Токен отмены.</param>
    /// <returns>Группа документов.</returns>
    public Task<IDocumentGroup> CreateAsync(ICreateDocumentGroupRequest request,
        CancellationToken cancellationToken = default);

    /// <summary>
    /// Обновление группы документов.
    /// </summary>
    /// <param name="request">Запрос обновления.</param>
    /// <param name="cancellationToken">Токен отмены.</param>
    /// <returns>Группа документов.</returns>
    public Task<IDocumentGroup> UpdateAsync(IUpdateDocumentGroupRequest request,
        CancellationToken cancellationToken = default);

    /// <summary>
    /// Удаление группы документов.
    /// </summary>
    /// <param name="request">Запрос удаления.</param>
    /// <param name="cancellationToken">Токен отмены.</param>
    public Task DeleteAsync(IDeleteRequest request,
        CancellationToken cancellationToken = default);
}
