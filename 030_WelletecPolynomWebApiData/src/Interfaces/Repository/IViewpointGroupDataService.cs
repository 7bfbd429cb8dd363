using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Classification;
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Statistics;
using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Base;
using Welletec.Polynom.Web.Api.Data.Interfaces.Repository.Base;
using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Viewpoint;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Repository;

/// <summary>
/// Groups of a classification view, resolved through the locating base service. Lookups go either
/// by uid string or by an identifier request. Children can be fetched from a parent group or from a
/// parent catalogue. Create, update and delete each take their own request contract, so a new field
/// on a group means changing the matching request type rather than this interface.
/// </summary>
public interface IViewpointGroupDataService : ILocateableDataService<IViewpointGroup>
{
    /// <summary>
    /// Получить группу вида систематизации по uid.
    /// </summary>
    /// <param name="uid">Uid группы вида систематизации.</param>
    /// <param name="cancellationToken">Токен отмены.</param>
    Task<IViewpointGroup> GetByUidAsync(string uid,
        CancellationToken cancellationToken = default);

    /// <summary>
    /// Получить группы вида систематизации по родительской группе.
    /// </summary>
    /// <param name="request">Запрос.</param>
    /// <param name="cancellationToken">Токен отмены.</param>
    Task<List<IViewpointGroup>> GetByGroupAsync(IIdentifierRequest request,
        CancellationToken cancellationToken = default);


    /// <summary>
    /// Получить группы вида систематизации по родительскому справочнику.
    /// </summary>
    /// <param name="request">Запрос.</param>
    /// <param name="cancellationToken">Токен отмены.</param>
    Task<List<IViewpointGroup>> GetByCatalogAsync(IIdentifierRequest request,
        CancellationToken cancellationToken = default);


    /// <summary>
    /// Получить статистику по группам.
    /// </summary>
    /// <param name="request">Запрос.</param>
    /// <param name="cancellationToken">Токен отмены.</param>
    Task<IGroupStatistics> GetStatisticsAsync(IIdentifierRequest request,
        CancellationToken cancellationToken = default);

    /// <summary>
    /// Создать группу вида систематизации.
    /// </summary>
    /// <param name="request">Запрос.</param>
    /// <param name="cancellationToken">Токен отмены.</param>
    Task<IViewpointGroup> CreateAsync(ICreateViewpointGroupRequest request,
        CancellationToken cancellationToken = default);

    /// <summary>
    /// Обновить группу вида систематизации.
    /// </summary>
    /// <param name="request">Запрос.</param>
    /// <param name="cancellationToken">Токен отмены.</param>
    Task<IViewpointGroup> UpdateAsync(IUpdateViewpointGroupRequest request,
        CancellationToken cancellationToken = default);

    /// <summary>
    /// Удалить группу вида систематизации.
    /// </summary>
    /// <param name="request">Запрос.</param>
    /// <param name="cancellationToken">Токен отмены.</param>
    Task DeleteAsync(IDeleteRequest request,
        CancellationToken cancellationToken = default);
}
