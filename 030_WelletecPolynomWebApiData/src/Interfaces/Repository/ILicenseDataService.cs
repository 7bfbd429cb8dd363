/*
 * Declares reading the license list and releasing licenses.
 */
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Settings;
using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Base;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Repository;

public interface ILicenseDataService : IDataService<ILicense>
{
  /// <summary>
  /// Получить лицензии
  /// </summary>

  Task<List<ILicense>> GetAsync(CancellationToken cancellationToken = default);

  /// <summary>
  /// Открепить лицензии
  /// </summary>
  Task ReleaseAsync(IDeleteRequest request, CancellationToken cancellationToken = default);
}
