using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Welletec.Common.Web.DataModels;
using Welletec.Common.Web.Repositories.DataModels;

namespace Welletec.Common.Web.Repositories;

/// <summary>
/// Репозиторий (хранилище) пользователей.
/// </summary>
public interface IUsersRepository
{
    /// <summary>
    /// Существует ли пользователь с таким идентификатором.
    /// </summary>
    /// <param name="id">Идентификатор пользователя.</param>
    /// <param name="cancellationToken"><see cref="CancellationToken"/></param>
    Task<bool> ExistsAsync(Guid id, CancellationToken cancellationToken);

    /// <summary>
    /// Существует ли пользователь с таким логином.
    /// </summary>
    /// <param name="login">Логин пользователя.</param>
    /// <param name="cancellationToken"><see cref="CancellationToken"/></param>
    Task<bool> ExistsByLoginAsync(string login, CancellationToken cancellationToken);

    /// <summary>
    /// Создать пользователя.
    /// </summary>
    /// <param name="user">Создаваемый пользователь.</param>
    /// <param name="cancellationToken"><see cref="CancellationToken"/></param>
    Task CreateAsync(User user, CancellationToken cancellationToken);

    /// <summary>
    /// Получить пользователя по идентификатору.
    /// </summary>
    /// <param name="id">Идентификатор пользователя.</param>
    /// <param name="cancellationToken"><see cref="CancellationToken"/></param>
    Task<User> ReadAsync(Guid id, CancellationToken cancellationToken);

    /// <summary>
    /// Получить минимальный набор данных пользователя по идентификатору.
    /// </summary>
    /// <param name="id">Идентификатор пользователя.</param>
    /// <param name="cancellationToken"><see cref="CancellationToken"/></param>
    Task<User> ReadMinimumByIdAsync(Guid id, CancellationToken cancellationToken);

    /// <summary>
    /// Получить минимальный набор данных пользователя по логину.
    /// </summary>
    /// <param name="login">Логин пользователя.</param>
    /// <param name="cancellationToken"><see cref="CancellationToken"/></param>
    Task<User> ReadMinimumByLoginAsync(string login, CancellationToken cancellationToken);

    /// <summary>
    /// Получить список всех пользователей.
    /// </summary>
    /// <param name="cancellationToken"><see cref="CancellationToken"/></param>
    Task<List<User>> ReadAllAsync(CancellationToken cancellationToken);

    /// <summary>
    /// Получить список всех пользователей с заданными статусами.
    /// </summary>
    /// <param name="statuses">Статусы пользователей для фильтрации.</param>
    /// <param name="cancellationToken"><see cref="CancellationToken"/></param>
    Task<List<User>> ReadAllWithStatusAsync(List<UserStatus> statuses, CancellationToken cancellationToken);

    /// <summary>
    /// Получить статус пользователя.
    /// </summary>
    /// <param name="id">Идентификатор пользователя.</param>
    /// <param name="cancellationToken"><see cref="CancellationToken"/></param>
    Task<UserStatus?> ReadStatusAsync(Guid id, CancellationToken cancellationToken);

    /// <summary>
    /// Получить метод контроля последнего входа в систему пользователя.
    /// </summary>
    /// <param name="id">Идентификатор пользователя.</param>
    /// <param name="cancellationToken"><see cref="CancellationToken"/></param>
    Task<byte?> ReadFlacAsync(Guid id, CancellationToken cancellationToken);

    /// <summary>
    /// Получить метод доставки одноразового пароля пользователя для многофакторной аутентификации.
    /// </summary>
    /// <param name="id">Идентификатор пользователя.</param>
    /// <param name="cancellationToken"><see cref="CancellationToken"/></param>
    Task<byte?> ReadMfaAsync(Guid id, CancellationToken cancellationToken);

    /// <summary>
    /// Получить <see cref="User.Surname"/> + ' ' + <see cref="User.Name"/> + ' ' + <see cref="User.Patronymic"/>
    /// пользователя для многофакторной аутентификации.
    /// </summary>
    /// <param name="id">Идентификатор пользователя.</param>
    /// <param name="cancellationToken"><see cref="CancellationToken"/></param>
    Task<string> ReadMfaFullNameAsync(Guid id, CancellationToken cancellationToken);

    /// <summary>
    /// Получить информацию о контактах пользователя для доставки одноразового пароля для многофакторной аутентификации.
    /// Формат информации определяется методом доставки.
    /// </summary>
    /// <param name="id">Идентификатор пользователя.</param>
    /// <param name="cancellationToken"><see cref="CancellationToken"/></param>
    Task<byte[]> ReadMfaDataAsync(Guid id, CancellationToken cancellationToken);

    /// <summary>
    /// Выполнить поиск всех пользователей.
    /// </summary>
    /// <param name="options">Опции поиска.</param>
    /// <param name="cancellationToken"><see cref="CancellationToken"/></param>
    Task<List<User>> SearchAllAsync(SearchOptions options, CancellationToken cancellationToken);

    /// <summary>
    /// Выполнить поиск всех пользователей с заданными статусами.
    /// </summary>
    /// <param name="options">Опции поиска.</param>
    /// <param name="statuses">Статусы пользователей для фильтрации.</param>
    /// <param name="cancellationToken"><see cref="CancellationToken"/></param>
    Task<List<User>> SearchAllWithStatusesAsync(SearchOptions options, List<UserStatus> statuses, CancellationToken cancellationToken);

    /// <summary>
    /// Обновить пользователя.
    /// </summary>
    /// <param name="user">Обновляемый пользователь.</param>
    /// <param name="cancellationToken"><see cref="CancellationToken"/></param>
    Task UpdateAsync(User user, CancellationToken cancellationToken);

    /// <summary>
    /// Обновить пароль пользователя.
    /// </summary>
    /// <param name="id">Идентификатор пользователя.</param>
    /// <param name="password">Пароль.</param>
    /// <param name="passwordData">Данные для проверки пароля.</param>
    /// <param name="cancellationToken"><see cref="CancellationToken"/></param>
    Task UpdatePasswordAsync(Guid id, string password, string passwordData = null, CancellationToken cancellationToken = default);
    
    /// <summary>
    /// Обновить фотографию пользователя.
    /// </summary>
    /// <param name="id">Идентификатор пользователя.</param>
    /// <param name="photo">Фотография.</param>
    /// <param name="cancellationToken"><see cref="CancellationToken"/></param>
    Task UpdatePhotoAsync(Guid id, byte[] photo, CancellationToken cancellationToken);

    /// <summary>
    /// Обновить статус пользователя.
    /// </summary>
    /// <param name="id">Идентификатор пользователя.</param>
    /// <param name="status">Статус.</param>
    /// <param name="cancellationToken"><see cref="CancellationToken"/></param>
    Task UpdateStatusAsync(Guid id, UserStatus status, CancellationToken cancellationToken);

    /// <summary>
    /// Обновить метод контроля последнего входа в систему пользователя.
    /// </summary>
    /// <param name="id">Идентификатор пользователя.</param>
    /// <param name="flac">Метод контроля последнего входа в систему пользователя.</param>
    /// <param name="cancellationToken"><see cref="CancellationToken"/></param>
    Task UpdateFlacAsync(Guid id, byte flac, CancellationToken cancellationToken);

    /// <summary>
    /// Обновить метод доставки одноразового пароля пользователя для многофакторной аутентификации.
    /// </summary>
    /// <param name="id">Идентификатор пользователя.</param>
    /// <param name="mfa">Метод доставки одноразового пароля.</param>
    /// <param name="cancellationToken"><see cref="CancellationToken"/></param>
    Task UpdateMfaAsync(Guid id, byte mfa, CancellationToken cancellationToken);

    /// <summary>
    /// Обновить информацию о контактах пользователя для доставки одноразового пароля
    /// для многофакторной аутентификации.
    /// Формат информации определяется методом доставки.
    /// </summary>
    /// <param name="id">Идентификатор пользователя.</param>
    /// <param name="data">Информация о контактах.</param>
    /// <param name="cancellationToken"><see cref="CancellationToken"/></param>
    Task UpdateMfaDataAsync(Guid id, byte[] data, CancellationToken cancellationToken);

    /// <summary>
    /// Обновить дату/время последнего входа в систему пользователя.
    /// </summary>
    /// <param name="id">Идентификатор пользователя.</param>
    /// <param name="dateTime">Дата/время последнего входа.</param>
    /// <param name="cancellationToken"><see cref="CancellationToken"/></param>
    Task UpdateLldtAsync(Guid id, DateTime dateTime, CancellationToken cancellationToken);

    /// <summary>
    /// Заблокировать неактивных пользователей.
    /// </summary>
    /// <param name="dateTime">Дата/время, старше которой, последний вход в систему считается неактуальным и
    /// пользователь блокируется.</param>
    /// <param name="cancellationToken"><see cref="CancellationToken"/></param>
    /// <returns>Список идентификаторов заблокированных пользователей.</returns>
    Task<List<Guid>> UpdateAllInactive(DateTime dateTime, CancellationToken cancellationToken);

    /// <summary>
    /// Удалить пользователя.
    /// </summary>
    /// <param name="id">Идентификатор пользователя.</param>
    /// <param name="cancellationToken"><see cref="CancellationToken"/></param>
    Task DeleteAsync(Guid id, CancellationToken cancellationToken);
}
