using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Classification;
using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Base;
using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Document;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Repository;

/// <summary>
/// Сервис данных по конструкторскому каталогу.
/// </summary>
public interface IDocumentCatalogDataService : ILocateableDataService<IDocumentCatalog>
{
    /// <summary>
    /// Получить каталог документов по идентификатору записи.
    /// </summary>
    /// <param name="uid">Uid каталога документов.</param>
    /// <param name="cancellationToken">Токен отмены задачи.</param>
    /// <returns>Каталог документов на поиск.</returns>
    Task<IDocumentCatalog> GetByUidAsync(string uid, CancellationToken cancellationToken = default);
    
    /// <summary>
    /// Получить каталог документов по идентификатору записи.
    /// </summary>
    /// <param name="request">Запрос, содержащий идентификатор требуемого каталога.</param>
    /// <param name="cancellationToken">Токен отмены задачи.</param>
    /// <returns>Каталог документов на поиск.</returns>
    Task<IDocumentCatalog> GetByReferenceAsync(IIdentifierRequest request, CancellationToken cancellationToken = default);
    
    /// <summary>
    /// Обновить каталог.
    /// </summary>
    /// <param name="request">Запрос, содержащий информацию об обновлении конструкторского каталога.</param>
    /// <param name="cancellationToken">Токен отмены задачи.</param>
    /// <returns>Обновленный каталог документа.</returns>
    Task<IDocumentCatalog> UpdateAsync(IUpdateDocumentCatalogRequest request, CancellationToken cancellationToken = default);
}
