using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Security;
using IdentifiableObjectType = Welletec.Polynom.Web.Api.Data.Interfaces.Enums.IdentifiableObjectType;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Repository;

/// <summary>
/// Интерфейс для доступа к данным пользователей
/// </summary>
public interface IUserDataService : IDataService<IUser>
{
    /// <summary>
    /// Получение пользователя по UID
    /// </summary>
    /// <param name="uid">UID пользователя</param>
    /// <param name="cancellationToken">Токен для отмены операции</param>
    /// <returns>Пользователь</returns>
    Task<IUser?> GetByUidAsync(string uid, CancellationToken cancellationToken = default);

    /// <summary>
    /// Получение пользователя по идентификатору
    /// </summary>
    /// <param name="userId">Идентификатор пользователя</param>
    /// <param name="typeId">Идентификатор типа</param>
    /// <param name="cancellationToken">Токен для отмены операции</param>
    /// <returns>Пользователь</returns>
    Task<IUser?> GetByIdAsync(
        int userId, IdentifiableObjectType typeId,
        CancellationToken cancellationToken = default);

    /// <summary>
    /// Создание пользователя
    /// </summary>
    /// <param name="login">Логин пользователя</param>
    /// <param name="password">Пароль пользователя</param>
    /// <param name="cancellationToken">Токен для отмены операции</param>
    /// <returns>Пользователь</returns>
    Task<IUser> CreateAsync(string login, string password, CancellationToken cancellationToken = default);

    /// <summary>
    /// Обновление пользователя
    /// </summary>
    /// <param name="identifier">Идентификатор пользователя</param>
    /// <param name="firstName">Имя</param>
    /// <param name="patronymic">Отчество</param>
    /// <param name="lastName">Фамилия</param>
    /// <param name="email">E-mail</param>
    /// <param name="im">IM</param>
    /// <param name="phone">Телефон</param>
    /// <param name="additionalInfo">Дополнительная информация</param>
    /// <param name="web">Web</param>
    /// <param name="isAdministrator">Пользователь является администратором? False - обычный пользователь, True - администратор.</param>
    /// <param name="cancellationToken">Токен для отмены операции</param>
    /// <returns>Пользователь</returns>
    Task<IUser> UpdateAsync(
        IIdentifiableObject identifier,
        string? firstName,
        string? patronymic,
        string? lastName,
        string? email, string? im, string? phone, string? additionalInfo, string? web, bool? isAdministrator,
        CancellationToken cancellationToken = default);

    /// <summary>
    /// Удаление пользователя
    /// </summary>
    /// <param name="userId">Идентификатор удаляемого пользователя</param>
    /// <param name="cancellationToken">Токен для отмены операции</param>
    Task DeleteAsync(int userId, CancellationToken cancellationToken = default);

    /// <summary>
    /// Изменение пароля для пользователя
    /// </summary>
    /// <param name="identifier">Идентификатор пользователя</param>
    /// <param name="password">Пароль</param>
    /// <param name="cancellationToken">Токен для отмены операции</param>
    Task ChangePasswordAsync(IIdentifiableObject identifier, string password, CancellationToken cancellationToken = default);

    /// <summary>
    /// Получение списка пользователей
    /// </summary>
    /// <param name="filterString">Фильтр для наименования и ФИО</param>
    /// <param name="pageNumber">Номер страницы</param>
    /// <param name="pageSize">Размер страницы</param>
    /// <param name="cancellationToken">Токен для отмены операции</param>
    /// <returns>Список пользователей</returns>
    Task<IPaginatedList<IUserBaseInfo>> GetAllAsync(string filterString, int pageNumber, int pageSize, CancellationToken cancellationToken = default);

    /// <summary>
    /// Задать фотографию пользователя
    /// </summary>
    /// <param name="userId">Идентификатор пользователя</param>
    /// <param name="fileBody">Содержимое фотографии</param>
    /// <param name="cancellationToken">Токен для отмены операции</param>
    Task SetPhotoAsync(int userId, byte[] fileBody, CancellationToken cancellationToken = default);

    /// <summary>
    /// Получить фотографию пользователя
    /// </summary>
    /// <param name="userId">Идентификатор пользователя</param>
    /// <param name="cancellationToken">Токен для отмены операции</param>
    /// <returns>Содержимое файла</returns>
    Task<byte[]?> GetPhotoAsync(int userId, CancellationToken cancellationToken = default);

    /// <summary>
    /// Удалить фотографию пользователя
    /// </summary>
    /// <param name="userId">Идентификатор пользователя</param>
    /// <param name="cancellationToken">Токен для отмены операции</param>
    Task RemovePhotoAsync(int userId, CancellationToken cancellationToken = default);

    /// <summary>
    /// Привязать к пользователю роль
    /// </summary>
    /// <param name="identifier">Идентификатор пользователя</param>
    /// <param name="roleIdentifier">Идентификатор роли</param>
    /// <param name="cancellationToken">Токен для отмены операции</param>
    Task AddRoleAsync(IIdentifiableObject identifier, IIdentifiableObject roleIdentifier, CancellationToken cancellationToken = default);

    /// <summary>
    /// Отвязать от пользователя роль
    /// </summary>
    /// <param name="userId">Идентификатор пользователя</param>
    /// <param name="roleId">Идентификатор роли</param>
    /// <param name="cancellationToken">Токен для отмены операции</param>
    Task RemoveRoleAsync(int userId, int roleId, CancellationToken cancellationToken = default);

    /// <summary>
    /// Привязать к пользователю должность/профессию
    /// </summary>
    /// <param name="identifier">Идентификатор пользователя</param>
    /// <param name="roleIdentifier">Идентификатор должности/профессии</param>
    /// <param name="cancellationToken">Токен для отмены операции</param>
    Task AddPositionAsync(IIdentifiableObject identifier, IIdentifiableObject roleIdentifier, CancellationToken cancellationToken = default);

    /// <summary>
    /// Отвязать от пользователя должность/профессию
    /// </summary>
    /// <param name="userId">Идентификатор пользователя</param>
    /// <param name="positionId">Идентификатор должности/профессии</param>
    /// <param name="cancellationToken">Токен для отмены операции</param>
    Task RemovePositionAsync(int userId, int positionId, CancellationToken cancellationToken = default);
}
