using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Classification;
using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Base;
using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Element;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Repository;

/// <summary>
/// Сервис данных по конструкторскому каталогу.
/// </summary>
public interface IElementCatalogDataService : ILocateableDataService<IElementCatalog>
{
    /// <summary>
    /// Получить каталог элементов по идентификатору записи.
    /// </summary>
    /// <param name="uid">Uid каталога элементов.</param>
    /// <param name="cancellationToken">Токен отмены задачи.</param>
    /// <returns>Каталог элементов на поиск.</returns>
    Task<IElementCatalog> GetByUidAsync(string uid, CancellationToken cancellationToken = default);
    
    /// <summary>
    /// Получить каталог элементов по идентификатору записи.
    /// </summary>
    /// <param name="request">Запрос, содержащий идентификатор требуемого каталога.</param>
    /// <param name="cancellationToken">Токен отмены задачи.</param>
    /// <returns>Каталог элементов на поиск.</returns>
    Task<List<IElementCatalog>> GetByReferenceAsync(IIdentifierRequest request, CancellationToken cancellationToken = default);
    
    /// <summary>
    /// Создать каталог элементов.
    /// </summary>
    /// <param name="request">Запрос, содержащее параметры каталога, который будет создан.</param>
    /// <param name="cancellationToken">Токен отмены задачи.</param>
    /// <returns>Созданный каталог элементов.</returns>
    Task<IElementCatalog> CreateAsync(ICreateElementCatalogRequest request, CancellationToken cancellationToken = default);
    
    /// <summary>
    /// Обновить каталог.
    /// </summary>
    /// <param name="request">Запрос, содержащий информацию об обновлении конструкторского каталога.</param>
    /// <param name="cancellationToken">Токен отмены задачи.</param>
    /// <returns>Обновленный каталог элементов.</returns>
    Task<IElementCatalog> UpdateAsync(IUpdateElementCatalogRequest request, CancellationToken cancellationToken = default);
    
    /// <summary>
    /// Удалить каталог элементов.
    /// </summary>
    /// <param name="request">Запрос, содержащий информацию об удалении каталога элементов.</param>
    /// <param name="cancellationToken">Токен отмены задачи.</param>
    Task DeleteAsync(IDeleteRequest request, CancellationToken cancellationToken = default);
}
