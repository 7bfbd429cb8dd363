using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Measurements;
using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Base;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Repository.Base;

/// <summary>
/// Base quantities, reachable by id, uid or code. Each lookup wraps its key in a request contract;
/// the unit service instead takes bare values. GetAllAsync needs no request and returns the whole
/// set as a list of typed entities.
/// </summary>
public interface IBaseMeasureEntityDataService : IDataService<INamedObject>
{
    /// <summary>
    /// Получить базовую величину по идентификатору.
    /// </summary>
    /// <param name="request">Запрос.</param>
    /// <param name="cancellationToken">Токен отмены.</param>
    Task<IMeasureEntity> GetByIdAsync(IGetByIdRequest request, CancellationToken cancellationToken = default);

    /// <summary>
    /// Получить базовую величину по uid.
    /// </summary>
    /// <param name="request">Запрос.</param>
    /// <param name="cancellationToken">Токен отмены.</param>
    Task<IMeasureEntity> GetByUidAsync(IGetByUidRequest request, CancellationToken cancellationToken = default);

    /// <summary>
    /// Получить базовую величину по коду.
    /// </summary>
    /// <param name="request">Запрос.</param>
    /// <param name="cancellationToken">Токен отмены.</param>
    Task<IMeasureEntity> GetByCodeAsync(IGetByCodeRequest request, CancellationToken cancellationToken = default);

    /// <summary>
    /// Получить все базовые величины.
    /// </summary>
    /// <param name="cancellationToken">Токен отмены.</param>
    Task<List<IMeasureEntity>> GetAllAsync(CancellationToken cancellationToken = default);
}
