using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Classification;
using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Base;
using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Document;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Repository;

/// <summary>
/// Контракт работы с данными документной классификации.
/// </summary>
public interface IDocumentCatalogRepository : ILocateableRepository<IDocumentCatalog>
{
    /// <summary>
    /// Получение справочника документов по идентификатору.
    /// </summary>
    /// <param name="uid">Логический идентификатор.</param>
    /// <param name="cancellationToken">Токен отмены.</param>
    /// <returns>Справочник документов.</returns>
    public Task<IDocumentCatalog> GetByUidAsync(string uid,
        CancellationToken cancellationToken = default);

    /// <summary>
    /// Получение справочника документов по ссылке.
    /// </summary>
    /// <param name="request">Идентификатор.</param>
    /// <param name="cancellationToken">Токен отмены.</param>
    /// <returns>Справочник документов.</returns>
    public Task<IDocumentCatalog> GetByReferenceAsync(IIdentifierRequest request,
        CancellationToken cancellationToken = default);
    
    /// <summary>
    /// Обновление справочника документов.
    /// </summary>
    /// <param name="request">Запрос обновления.</param>
    /// <param name="cancellationToken">Токен отмены.</param>
    /// <returns>Справочник документов.</returns>
    public Task<IDocumentCatalog> UpdateAsync(IUpdateDocumentCatalogRequest request,
        CancellationToken cancellationToken = default);
}
