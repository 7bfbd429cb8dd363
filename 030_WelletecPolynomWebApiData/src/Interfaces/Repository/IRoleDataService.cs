using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Security;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Repository;

/// <summary>
/// Представляет сервис данных для работы с ролями.
/// </summary>
public interface IRoleDataService : IBaseDataService<IRole>
{
    /// <summary>
    /// Получает роль по её Uid (глобальному идентификатору).
    /// </summary>
    /// <param name="uid">Uid (глобальный идентификатор) роли.</param>
    /// <param name="cancellationToken">Токен отмены.</param>
    /// <returns>Предоставленная роль.</returns>
    Task<IRole> GetByUidAsync(string uid, CancellationToken cancellationToken = default);

    /// <summary>
    /// Получает список всех ролей.
    /// </summary>
    /// <param name="cancellationToken">Токен отмены.</param>
    /// <returns>Список всех ролей.</returns>
    Task<List<IRole>> GetAllAsync(CancellationToken cancellationToken = default);
}
