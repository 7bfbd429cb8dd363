using Welletec.Polynom.Web.Api.Data.Interfaces.Responses;
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.PropertyOwners;
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Classification;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;
using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Base;
using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Viewpoint;
using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Identifiers;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Repository.Assortment;

/// <summary>
/// Интерфейс для доступа к данным видовых точек
/// </summary>
public interface IViewpointDataService : ILocateableDataService<IViewpoint>
{
    /// <summary>
    /// Получить шаблон видовой точки для создания
    /// </summary>
    /// <param name="request">Запрос на получения шаблона для создания видовой точки</param>
    /// <param name="cancellationToken">Токен для отмены операции</param>
    /// <returns>Шаблон видовой точки</returns>
    Task<IPropertyOwnerResponse> GetTemplateAsync(IIdentifierRequest request, CancellationToken cancellationToken = default);
    
    /// <summary>
    /// Получение видовой точки по UID
    /// </summary>
    /// <param name="uid">UID видовой точки</param>
    /// <param name="cancellationToken">Токен для отмены операции</param>
    /// <returns>Видовая точка</returns>
    Task<IViewpoint> GetByUidAsync(string uid, CancellationToken cancellationToken = default);

    /// <summary>
    /// Получить местоположение видовой точки
    /// </summary>
    /// <param name="identifier">Идентификатор видовой точки</param>
    /// <param name="cancellationToken">Токен для отмены</param>
    /// <returns>Путь к видовой точке</returns>
    Task<string?> GetKkLocationAsync(IIdentifiableObject identifier, CancellationToken cancellationToken = default);

    /// <summary>
    /// Получить серийные номера видовой точки
    /// </summary>
    /// <param name="identifier">Идентификатор видовой точки</param>
    /// <param name="cancellationToken">Токен для отмены</param>
    /// <returns>Список серийных номеров</returns>
    Task<ISerialNumbersResponse> GetSerialNumbers(IIdentifiableObject identifier, CancellationToken cancellationToken = default);
    
    /// <summary>
    /// Обновить серийные номера видовой точки
    /// </summary>
    /// <param name="request">Запрос на обновление списка серийных номеров видовой точки</param>
    /// <param name="cancellationToken">Токен отмены операции</param>
    Task UpdateSerialNumbers(IUpdateSerialNumbersRequest request, CancellationToken cancellationToken = default);

    /// <summary>
    /// Получение видовых точек по группировке 
    /// </summary>
    /// <param name="request">Запрос на получение видовых точек по группировке</param>
    /// <param name="cancellationToken">Токен для отмены операции</param>
    /// <returns>Список видовых точек</returns>
    Task<List<IViewpoint>> GetByGroupAsync(IIdentifierRequest request, CancellationToken cancellationToken = default);

    /// <summary>
    /// Получение видовых точек по изделию 
    /// </summary>
    /// <param name="request">Запрос на получение видовых точек по изделию</param>
    /// <param name="cancellationToken">Токен для отмены операции</param>
    /// <returns>Список видовых точек</returns>
    Task<List<IViewpoint>> GetByElementAsync(IIdentifierRequest request, CancellationToken cancellationToken = default);
    
    /// <summary>
    /// Получить список элементов классификатора, которые входят в состав видовой точки
    /// </summary>
    /// <param name="request">Запрос</param>
    /// <param name="cancellationToken">Токен для отмены операции</param>
    Task<List<IClassificationObject>> GetUsages(IIdentifierRequest request, CancellationToken cancellationToken = default);

    /// <summary>
    /// Присоединить видовые точки к изделию
    /// </summary>
    /// <param name="request">Запрос на присоединение видовых точек к изделию</param>   
    /// <param name="cancellationToken">Токен для отмены операции</param>
    /// <returns>Присоединённые видовые точки</returns>
    Task<List<IViewpoint>> LinkViewpointsToElementAsync(ILinkViewpointsToElementRequest request, CancellationToken cancellationToken);

    /// <summary>
    /// Отсоединить видовые точки от изделия
    /// </summary>
    /// <param name="request">Запрос на отсоединение видовых точек от изделия</param>  
    /// <param name="cancellationToken">Токен для отмены операции</param>
    /// <returns>Список видовых точек</returns>
    Task<List<IViewpoint>> UnlinkViewpointsFromElementAsync(IUnlinkViewpointsFromElementRequest request, CancellationToken cancellationToken);

    /// <summary>
    /// Создание видовой точки
    /// </summary>
    /// <param name="request">Запрос на создание видовой точки</param>
    /// <param name="cancellationToken">Токен для отмены операции</param>
    Task<IViewpoint> CreateAsync(ICreateViewpointRequest request, CancellationToken cancellationToken = default);
    #region Region Method CreateWithValues
    /// <summary>
    /// Создание видовой точки
    /// </summary>
    /// <param name="request">Запрос на создание видовой точки</param>
    /// <param name="cancellationToken">Токен для отмены операции</param>
    Task<IViewpoint> CreateWithValuesAsync(ICreateViewpointWithValuesRequest request, CancellationToken cancellationToken = default);
    #endregion
    /// <summary>
    /// Обновление видовой точки
    /// </summary>
    /// <param name="request">Запрос на обновление видовой точки</param>
    /// <param name="cancellationToken">Токен для отмены операции</param>
    Task<IViewpoint> UpdateAsync(IUpdateViewpointRequest request, CancellationToken cancellationToken);

    /// <summary>
    /// Удаление видовой точки
    /// </summary>
    /// <param name="request">Запрос на удаление видовой точки</param>  
    /// <param name="cancellationToken">Токен для отмены операции</param>
    /// <exception cref="InvalidOperationException">Возникает, если видовая точка используется, и удалить её не получится</exception>
    Task DeleteAsync(IDeleteRequest request, CancellationToken cancellationToken);

    /// <summary>
    /// Удаление нескольких видовых точек
    /// </summary>
    /// <param name="request">Запрос на удаление видовой точки</param>  
    /// <param name="cancellationToken">Токен для отмены операции</param>
    /// <exception cref="InvalidOperationException">Возникает, если видовая точка используется, и удалить её не получится</exception>
    Task<IDeleteManyResponse> DeleteManyAsync(IDeleteManyRequest request, CancellationToken cancellationToken);
}
