using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Classification;
using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Base;
using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Viewpoint;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Repository.Assortment;

/// <summary>
/// Интерфейс для доступа к данным справочников видовых точек
/// </summary>
public interface IViewpointCatalogDataService : ILocateableDataService<IViewpointCatalog>
{
    /// <summary>
    /// Получение справочника видовых точек по UID
    /// </summary>
    /// <param name="uid">UID справочника видовых точек</param>
    /// <param name="cancellationToken">Токен для отмены операции</param>
    /// <returns>Справочник видовых точек</returns>
    Task<IViewpointCatalog> GetByUidAsync(string uid, CancellationToken cancellationToken = default);

    /// <summary>
    /// Получение справочника видовых точек по идентификатору справочника 
    /// </summary>
    /// <param name="request">Запрос для получения справочника видовых точек</param>
    /// <param name="cancellationToken">Токен для отмены операции</param>
    /// <returns>Справочник видовых точек</returns>
    Task<IViewpointCatalog> GetByReferenceAsync(IIdentifierRequest request, CancellationToken cancellationToken = default);

    /// <summary>
    /// Обновление справочника видовых точек
    /// </summary>
    /// <param name="request">Запрос на обновление справочника видовых точек</param> 
    /// <param name="cancellationToken">Токен для отмены операции</param>
    /// <returns>Справочник видовых точек</returns>
    Task<IViewpointCatalog> UpdateAsync(IUpdateViewpointCatalogRequest request, CancellationToken cancellationToken = default);
}
