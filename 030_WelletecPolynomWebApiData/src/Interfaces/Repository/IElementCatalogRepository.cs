using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Classification;
using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Base;
using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Element;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Repository;

/// <summary>
/// Интерфейс работы со справочниками элементов.
/// </summary>
public interface IElementCatalogRepository : ILocateableRepository<IElementCatalog>
{
    /// <summary>
    /// Получение справочника элементов по логическому идентификатору.
    /// </summary>
    /// <param name="uid">Логический идентификатор.</param>
    /// <param name="cancellationToken">Токен отмены.</param>
    /// <returns>Справочник элементов.</returns>
    public Task<IElementCatalog> GetByUidAsync(string uid,
        CancellationToken cancellationToken = default);

    /// <summary>
    /// Получение иерархии справочников элементов по ссылке.
    /// </summary>
    /// <param name="request">Идентификатор.</param>
    /// <param name="cancellationToken">Токен отмены.</param>
    /// <returns>Список справочников.</returns>
    public Task<List<IElementCatalog>> GetByReferenceAsync(IIdentifierRequest request,
        CancellationToken cancellationToken = default);

    /// <summary>
    /// Создание корневого справочника элементов.
    /// </summary>
    /// <param name="request">Запрос создания.</param>
    /// <param name="cancellationToken">Токен отмены.</param>
    /// <returns>Справочник элементов.</returns>
    public Task<IElementCatalog> CreateAsync(
        ICreateElementCatalogRequest request,
        CancellationToken cancellationToken = default);
    
    /// <summary>
    /// Обновление справочника элементов.
    /// </summary>
    /// <param name="request">Запрос обновления.</param>
    /// <param name="cancellationToken">Токен отмены.</param>
    /// <returns>Справочник элементов.</returns>
    public Task<IElementCatalog> UpdateAsync(
        IUpdateElementCatalogRequest request,
        CancellationToken cancellationToken = default);

    /// <summary>
    /// Удаление корневого справочника элементов.
    /// </summary>
    /// <param name="request">Запрос удаления.</param>
    /// <param name="cancellationToken">Токен отмены.</param>
    public Task DeleteAsync(IDeleteRequest request,
        CancellationToken cancellationToken = default);
}
