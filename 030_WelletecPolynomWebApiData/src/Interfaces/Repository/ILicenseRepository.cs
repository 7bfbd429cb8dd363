using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Settings;
using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Base;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Repository;

/// <summary>
/// Репозиторий работы с информацией о лицензиях
/// </summary>
public interface ILicenseRepository : IRepository<ILicense>
{
    /// <summary>
    /// Запрос информации о всех лицензиях
    /// </summary>
    /// <param name="cancellationToken"><see cref="CancellationToken">CancellationToken</see></param>
    /// <returns>Объекты лицензий <see cref="ILicense">ILicense</see></returns>
    Task<List<ILicense>> GetAsync(CancellationToken cancellationToken = default);

    /// <summary>
    /// Освободить лицензию 
    /// </summary>
    /// <param name="request">Запрос освобождения лицензии</param>
    /// <param name="cancellationToken"><see cref="CancellationToken">CancellationToken</see></param>
    /// <returns>Task</returns>
    Task ReleaseAsync(IDeleteRequest request, CancellationToken cancellationToken = default);
}
