using Welletec.Polynom.Web.Api.Data.Interfaces.Models.RestrictedLists;
using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Base;
using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.RestrictedLists;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Repository;

/// <summary>
/// Сервис данных по списку с ограничением доступа.
/// </summary>
public interface IRestrictedListDataService : IDataService<IRestrictedList>
{
    /// <summary>
    /// Получает список с ограничением доступа по его уникальному идентификатору.
    /// </summary>
    /// <param name="request">Параметры запроса.</param>
    /// <param name="cancellationToken">Токен отмены, используемый для отмены операции.</param>
    /// <returns>Найденный список с ограничением доступа.</returns>
    Task<IRestrictedList> GetByIdAsync(IGetByIdRequest request, CancellationToken cancellationToken = default);

    /// <summary>
    /// Получает список с ограничением доступа по его коду.
    /// </summary>
    /// <param name="request">Параметры запроса.</param>
    /// <param name="cancellationToken">Токен отмены, используемый для отмены операции.</param>
    /// <returns>Найденный список с ограничением доступа.</returns>
    Task<IRestrictedList> GetByCodeAsync(IGetByCodeRequest request, CancellationToken cancellationToken = default);

    /// <summary>
    /// Получает лист с ограничением доступа по входным параметрам.
    /// </summary>
    /// <param name="request">Параметры запроса.</param>
    /// <param name="cancellationToken">Токен отмены, используемый для отмены операции</param>
    /// <returns>Нумерованный список с ограничением доступа.</returns>
    Task<IPaginatedList<IRestrictedList>> GetAllAsync(IGetAllRestrictedListRequest request, CancellationToken cancellationToken = default);

    /// <summary>
    /// Получает список с ограничением доступа по конкретному пользователю.
    /// </summary>
    /// <param name="request">Параметры запроса.</param>
    /// <param name="cancellationToken">Токен отмены, используемый для отмены операции.</param>
    /// <returns>Найденный список с ограничением доступа.</returns>
    Task<IPaginatedList<IRestrictedList>> GetByUserAsync(IGetByUserRestrictedListRequest request, CancellationToken cancellationToken = default);

    /// <summary>
    /// Получает список ролей пользователей, указанных в списке с ограничением доступа.
    /// </summary>
    /// <param name="request">Параметры запроса.</param>
    /// <param name="cancellationToken">Токен отмены, используемый для отмены операции.</param>
    /// <returns>Список ролей пользователей, указанных в списке с ограничением доступа.</returns>
    Task<List<IIdentifiableObject>> GetRoleItemsAsync(IIdentifierRequest request, CancellationToken cancellationToken = default);

    /// <summary>
    /// Получает роль пользователя, указанную в списке с ограничением доступа.
    /// </summary>
    /// <param name="request">Параметры запроса.</param>
    /// <param name="cancellationToken">Токен отмены, используемый для отмены операции.</param>
    /// <returns>Лист ограничения доступа.</returns>
    Task<IRestrictedListRole> GetRoleItemAsync(IGetRoleItemRestrictedListRequest request, CancellationToken cancellationToken = default);

    /// <summary>
    /// Получает список задач, в рамках которых этот список используется.
    /// </summary>
    /// <param name="request">Параметры запроса.</param>
    /// <param name="cancellationToken">Токен отмены, используемый для отмены операции.</param>
    /// <returns>Список задач, в рамках которых этот список используется.</returns>
    Task<List<IIdentifiableObject>> GetOwnersAsync(IIdentifierRequest request, CancellationToken cancellationToken = default);

    /// <summary>
    /// Получает список учёта использования списка с ограничением доступа.
    /// </summary>
    /// <param name="request">Параметры запроса.</param>
    /// <param name="cancellationToken">Токен отмены, используемый для отмены операции.</param>
    /// <returns>Список учёта использования списка с ограничением доступа.</returns>
    Task<List<IIdentifiableObject>> GetStatisticsAsync(IIdentifierRequest request, CancellationToken cancellationToken = default);

    /// <summary>
    /// Получает список элементов проекта, у которых есть указанный список с ограничением доступа.
    /// </summary>
    /// <param name="request">Параметры запроса.</param>
    /// <param name="cancellationToken">Токен отмены, используемый для отмены операции.</param>
    /// <returns>Список элементов проекта, у которых есть указанный список с ограничением доступа.</returns>
    Task<List<IRestrictedListGroupPropertyOwnerItem>> GetByPropertyOwnerAsync(IIdentifierRequest request, CancellationToken cancellationToken = default);

    /// <summary>
    /// Создает список для ограничения доступа.
    /// </summary>
    /// <param name="cancellationToken">Токен отмены, используемый для отмены операции.</param>
    /// <returns>Созданный список для ограничения доступа.</returns>
    Task<IRestrictedList> CreateAsync(CancellationToken cancellationToken = default);

    /// <summary>
    /// Обновляет существующий список для ограничения доступа.
    /// </summary>
    /// <param name="request">Параметры запроса.</param>
    /// <param name="cancellationToken">Токен отмены, используемый для отмены операции.</param>
    /// <returns>Обновленный список для ограничения доступа.</returns>
    Task<IRestrictedList> UpdateAsync(IUpdateRestrictedListRequest request, CancellationToken cancellationToken = default);

    /// <summary>
    /// Добавляет к списку ограничения доступа задачу, в рамках которой он используется.
    /// </summary>
    /// <param name="request">Параметры запроса.</param>
    /// <param name="cancellationToken">Токен отмены, используемый для отмены операции.</param>
    Task AddOwnerAsync(IAddOwnerRestrictedListRequest request, CancellationToken cancellationToken = default);

    /// <summary>
    /// Удаляет задачу из списка ограничения доступа.
    /// </summary>
    /// <param name="request">Параметры запроса.</param>
    /// <param name="cancellationToken">Токен отмены, используемый для отмены операции.</param>
    Task RemoveOwnerAsync(IRemoveOwnerRestrictedListRequest request, CancellationToken cancellationToken = default);

    /// <summary>
    /// Обновляет роль пользователя в списке с ограничением доступа.
    /// </summary>
    /// <param name="request">Параметры запроса.</param>
    /// <param name="cancellationToken">Токен отмены, используемый для отмены операции.</param>
    /// <returns>Лист ограничения доступа.</returns>
    Task<IRestrictedListRole> UpdateRoleItemAsync(IUpdateRoleRestrictedListRequest request, CancellationToken cancellationToken = default);

    /// <summary>
    /// Удаляет список с ограничением доступа.
    /// </summary>
    /// <param name="request">Параметры запроса.</param>
    /// <param name="cancellationToken">Токен отмены, используемый для отмены операции.</param>
    Task DeleteAsync(IDeleteRequest request, CancellationToken cancellationToken = default);

    /// <summary>
    /// Устанавливает списка для ограничения доступа для указанного владельца.
    /// </summary>
    /// <param name="request">Параметры запроса.</param>
    /// <param name="cancellationToken">Токен отмены, используемый для отмены операции.</param>
    /// <returns>Обновленный элемент проекта с обновленным установленным списком для ограничения доступа.</returns>
    Task<IRestrictedListGroupPropertyOwnerItem> SetItemAsync(ISetItemRestrictedListRequest request, CancellationToken cancellationToken = default);
}
