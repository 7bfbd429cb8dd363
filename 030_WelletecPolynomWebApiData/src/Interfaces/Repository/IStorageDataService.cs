using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Common;
using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.StorageSettings;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Repository;

/// <summary>
/// Интерфейс для доступа к данным системных настроек
/// </summary>
public interface IStorageDataService : IDataService
{
    /// <summary>
    /// Получение системных настроек
    /// </summary>
    /// <param name="cancellationToken">Токен для отмены операции</param>
    /// <returns>Настройки для хранилища</returns>
    Task<IStorageSettingsResponse> GetStorageSettings(CancellationToken cancellationToken);

    /// <summary>
    /// Задать системные параметры
    /// </summary>
    /// <param name="request">Параметры системы</param>
    /// <param name="cancellationToken">Токен для отмены операции</param>
    /// <returns>Настройки для хранилища</returns>
    Task<IStorageSettingsResponse> SetStorageSettings(ISetStorageSettingsRequest request, CancellationToken cancellationToken);

}
