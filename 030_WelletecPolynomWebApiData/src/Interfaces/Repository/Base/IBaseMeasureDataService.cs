using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Repository.Base;

/// <summary>
/// Returns all base quantities and base units as a single string rather than typed objects, so
/// callers must parse it themselves.
/// </summary>
public interface IBaseMeasureDataService : IDataService<INamedObject>
{
    /// <summary>
    /// Получить все базовые величины и базовые единицы измерения.
    /// </summary>
    /// <param name="cancellationToken">Токен отмены.</param>
    Task<string> GetAllAsync(CancellationToken cancellationToken = default);
}
