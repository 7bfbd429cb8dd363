using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Classification;
using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Base;
using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Reference;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Repository;

/// <summary>
/// Единицы измерения и справочники из классификационного дерева.
/// </summary>
public interface IReferenceDataService : ILocateableDataService<IReference>
{
    /// <summary>
    /// Получает владельца свойств с данными единицы измерений или справочника по его Uid (глобальному идентификатору).
    /// </summary>
    /// <param name="request">Параметры запроса.</param>
    /// <param name="cancellationToken">Токен отмены, используемый для отмены операции.</param>
    /// <returns>Найденная единицы измерений или справочник.</returns>
    Task<IReference> GetByUidAsync(IGetByUidRequest request, CancellationToken cancellationToken = default);
    
    /// <summary>
    /// Получает элементы, которые содержатся в переданном справочнике.
    /// </summary>
    /// <param name="request">Параметры запроса.</param>
    /// <param name="cancellationToken">Токен отмены, используемый для отмены операции.</param>
    /// <returns>Список элементом, которые содержатся в указанном справочнике.</returns>
    Task<List<IClassifiableObject>> GetEntriesAsync(IIdentifierRequest request, CancellationToken cancellationToken = default);

    /// <summary>
    /// Получение справочника, в котором указанный объект является записью в одном или нескольких членах справочника.
    /// </summary>
    /// <param name="request">Параметры запроса.</param>
    /// <param name="cancellationToken">Токен отмены, используемый для отмены операции.</param>
    /// <returns>Найденный справочник.</returns>
    Task<IReference> GetOwnerReferenceAsync(IIdentifierRequest request, CancellationToken cancellationToken = default);
    
    /// <summary>
    /// Получает все единицы измерений и справочники.
    /// </summary>
    /// <param name="cancellationToken">Токен отмены, используемый для отмены операции.</param>
    /// <returns>Список единиц измерений и справочников.</returns>
    Task<List<IReference>> GetAllAsync(CancellationToken cancellationToken = default);

    /// <summary>
    /// Создание справочника.
    /// </summary>
    /// <param name="request">Параметры запроса.</param>
    /// <param name="cancellationToken">Токен отмены, используемый для отмены операции.</param>
    /// <returns>Созданный справочник.</returns>
    Task<IReference> CreateAsync(ICreateReferenceRequest request, CancellationToken cancellationToken = default);

    /// <summary>
    /// Обновление справочника.
    /// </summary>
    /// <param name="request">Параметры запроса.</param>
    /// <param name="cancellationToken">Токен отмены, используемый для отмены операции.</param>
    /// <returns>Обновленный справочник.</returns>
    Task<IReference> UpdateAsync(IUpdateReferenceRequest request, CancellationToken cancellationToken = default);
    
    /// <summary>
    /// Удаляет единицу измерений или справочник.
    /// </summary>
    /// <param name="request">Параметры запроса.</param>
    /// <param name="cancellationToken">Токен отмены, используемый для отмены операции.</param>
    /// <returns>Задача, представляющая текущую операцию.</returns>
    Task DeleteAsync(IDeleteRequest request, CancellationToken cancellationToken = default);
}
