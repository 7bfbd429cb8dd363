using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Properties;
using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Base;
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Security;
namespace Welletec.Polynom.Web.Api.Data.Interfaces.Repository;

/// <summary>
/// Интерфейс для доступа к данным по безопасности
/// </summary>
public interface ISecurityDataService : IDataService<IIdentifiableObject>
{
    #region Добавление и делегирование прав на элемент структуры

    /// <summary>
    /// Добавление полных прав на элемент классификации для указанного security-объекта
    /// </summary>
    /// <param name="structureItem">Объект, представляющий элемент структуры</param>
    /// <param name="accessSubject">Объект для которого необходимо назначить права (пользователь или группа)</param>
    /// <param name="cancellationToken">Токен для отмены операции</param>
    /// <returns>Task.</returns>
    Task AddRight(IIdentifiableObject structureItem, IIdentifiableObject accessSubject, CancellationToken cancellationToken);

    /// <summary>
    /// Удаление прав
    /// </summary>
    /// <param name="structureItem">Объект, представляющий элемент структуры</param>
    /// <param name="accessSubject">Объект для которого необходимо удалить права (пользователь или группа)</param>
    /// <param name="cancellationToken">Токен для отмены операции</param>
    /// <returns>Task.</returns>
    Task RemoveRight(IIdentifiableObject structureItem, IIdentifiableObject accessSubject, CancellationToken cancellationToken);

    #endregion

    #region Роли

    /// <summary>
    /// Получение списка ролей
    /// </summary>
    /// <param name="request">Запрос</param>
    /// <param name="cancellationToken">Токен для отмены операции</param>
    /// <returns>Список ролей</returns>
    Task<List<IRole>> GetRolesAsync(IIdentifierRequest request, CancellationToken cancellationToken = default);

    #endregion

    #region Security справочника

    /// <summary>
    /// Получение списка прав на справочник
    /// </summary>
    /// <param name="request">Запрос</param>
    /// <param name="cancellationToken">Токен для отмены операции</param>
    /// <returns>Список прав на справочник</returns>
    Task<List<IStructureRight>> GetCatalogSecurityRights(IIdentifierRequest request, CancellationToken cancellationToken = default);

    /// <summary>
    /// Добавление прав на справочник для группы или пользователя
    /// </summary>
    /// <param name="catalog">Справочник</param>
    /// <param name="accessSubject">Принципал для которого необходимо назначить права (пользователь или группа)</param>
    /// <param name="cancellationToken">Токен для отмены операции</param>
    Task AddCatalogRight(IIdentifiableObject catalog, IIdentifiableObject accessSubject, CancellationToken cancellationToken);

    /// <summary>
    /// Удаление прав на справочник для группы или пользователя
    /// </summary>
    /// <param name="catalog">Справочник</param>
    /// <param name="accessSubject">Принципал для которого необходимо удалить права (пользователь или группа)</param>
    /// <param name="cancellationToken">Токен для отмены операции</param>
    Task RemoveCatalogRight(IIdentifiableObject catalog, IIdentifiableObject accessSubject, CancellationToken cancellationToken);

    /// <summary>
    /// Редактирование настроек прав на справочник для группы или пользователя
    /// </summary>
    /// <param name="catalog">Идентификатор справочника</param>
    /// <param name="right">Настройки прав</param>
    /// <param name="cancellationToken">Токен для отмены операции</param>
    Task EditCatalogRightSettings(IIdentifiableObject catalog, IStructureRight right, CancellationToken cancellationToken);

    #endregion

    #region Security для группы

    /// <summary>
    /// Редактирование прав доступа для группы
    /// </summary>
    /// <param name="group">Группа</param> 
    /// <param name="structureRight">Настройки прав</param> 
    /// <param name="cancellationToken">Токен для отмены операции</param>
    Task EditGroupRightSettings(IIdentifiableObject group, IGroupStructureRight structureRight, CancellationToken cancellationToken);

    #endregion

    #region Security настройки прав для группы
    /// <summary>
    /// Получение объектов структуры с правами доступа для группы
    /// </summary>
    /// <param name="request">Запрос</param>
    /// <param name="cancellationToken">Токен для отмены операции</param>
    /// <returns>Объекты структуры с правами доступа для группы</returns>
    Task<IGroupSecurity?> GetGroupSecurityRights(IIdentifierRequest request, CancellationToken cancellationToken = default);

    /// <summary>
    /// Добавление прав на КК для группы
    /// </summary>
    /// <param name="group">Группа</param>
    /// <param name="conceptId">Идентификатор концепта</param>
    /// <param name="cancellationToken">Токен для отмены операции</param>
    Task<IConcept> AddSecurityForConcept(IIdentifiableObject group, int conceptId, CancellationToken cancellationToken);

    /// <summary>
    /// Удаление прав на КК для группы
    /// </summary>
    /// <param name="group">Группа</param>
    /// <param name="conceptId">Идентификатор концепта</param>
    /// <param name="cancellationToken">Токен для отмены операции</param>
    Task RemoveSecurityForConcept(IIdentifiableObject group, int conceptId, CancellationToken cancellationToken);

    /// <summary>
    /// Редактирование настроек прав на концепт для группы или пользователя
    /// </summary>
    /// <param name="group">Идентификатор группы или пользователя</param>
    /// <param name="conceptId">Идентификатор концепта</param>
    /// <param name="right">Настройки прав</param>
    /// <param name="cancellationToken">Токен для отмены операции</param>
    Task EditConceptRightSettings(IIdentifiableObject group, int conceptId, IConceptStructureRight right, CancellationToken cancellationToken);
    #endregion

    /// <summary>
    /// Получение информации, что файл для чтения доступен
    /// </summary>
    /// <param name="objectId">Идентификатор объекта, к которому присоединен файл (не модели и не файла даш)</param>
    /// <param name="typeId">Тип объекта, к которому присоединен файл (не модели и не файла даш)</param>
    /// <param name="conceptId">Идентификатор концепта файла для чтения</param>
    /// <param name="cancellationToken">Токен для отмены операции</param>
    /// <returns>True, если доступен и false, если нет</returns>
    Task<bool> CanReadFileAsync(int objectId, int typeId, int conceptId, CancellationToken cancellationToken = default);
}
