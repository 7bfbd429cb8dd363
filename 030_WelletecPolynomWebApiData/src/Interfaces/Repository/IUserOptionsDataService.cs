using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Security;
using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Base;
using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.UserOptions;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Repository;

/// <summary>
/// Интерфейс для доступа к данным пользовательских настроек
/// </summary>
public interface IUserOptionsDataService: IDataService<IUserOptions>
{
    /// <summary>
    /// Получение пользовательских настроек
    /// </summary>
    /// <param name="cancellationToken">Токен для отмены операции</param>
    /// <returns>Пользовательская настройка</returns>
    Task<IUserOptions> GetAsync(CancellationToken cancellationToken = default);

    /// <summary>
    /// Получить пользовательские настройки ограниченного списка
    /// </summary>
    /// <param name="cancellationToken">Токен для отмены операции</param>
    /// <returns>Пользовательская настройка</returns>
    Task<IUserOptionsForRestrictedList> GetUserOptionsForRestrictedListAsync(IIdentifierRequest request,
        CancellationToken cancellationToken = default);

    /// <summary>
    /// Обновление пользовательских настроек
    /// </summary>
    /// <param name="request">Доступные настройки для обновления</param>
    /// <param name="cancellationToken">Токен для отмены операции</param>
    /// <returns>Пользовательская настройка</returns>
    Task<IUserOptions> UpdateAsync(IUpdateUserOptionsRequest request, CancellationToken cancellationToken = default);

    /// <summary>
    /// Получить настройки оповещения
    /// </summary>
    /// <param name="cancellationToken">Токен для отмены операции</param>
    Task<IUserNotificationsOptions> GetUserNotificationsOptions(CancellationToken cancellationToken = default);

    /// <summary>
    /// Сохранить настройки оповещения
    /// </summary>
    /// <param name="request">Запрос на установку настроек отображения оповещения</param>
    /// <param name="cancellationToken">Токен для отмены операции</param>
    Task SetUserNotificationsOptions(IUpdateUserNotificationsOptionsRequest request, CancellationToken cancellationToken = default);
}
