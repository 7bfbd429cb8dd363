using Asp.Versioning;
using Welletec.Polynom.Web.Api.Common;
using Welletec.Polynom.Web.Api.Core.Interfaces;
using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.AllPartSizes;
using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Base;
using Welletec.Polynom.Web.Api.Data.Interfaces.Responses.AllPartSize;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;

namespace Welletec.Polynom.Web.Api.V1.Data;

/// <summary>
/// Класс контроллера "Типоразмры".
/// </summary>
[Authorize]
[ApiVersion("1")]
public class AllPartSizesController : WebApiControllerBase
{
    /// <summary>
    /// Конструктор.
    /// </summary>
    /// <param name="authorizationService"> Сервис авторизации. </param>
    /// <param name="services"> Сервисы. </param>
    public AllPartSizesController(IPolynomAuthorizationService authorizationService, IServiceProvider services) 
        : base(authorizationService, services)
    {
    }
        
    /// <summary>
    /// Проверяет доступность типоразмера.
    /// </summary>
    /// <param name="request"> Запрос. </param>
    /// <param name="cancellationToken"> Токен отмены задачи. </param>
    /// <returns> Результат проверки. </returns>
    /// <remarks>
    /// Требования к доступу:
    /// <list type="bullet">
    /// <item>
    /// <description>Запрашиваемый тип объекта должен быть унаследован от типа объекта AllPartSize.</description>
    /// </item>
    /// <item>
    /// <description>Требуется разрешение выполнения задачи из разрешения задач группы Floors.</description>
    /// </item>
    /// <item>
    /// <description>Требуется право View на получение данных о запрашиваемом объекте.</description>
    /// </item>
    /// </list>
    /// </remarks>
    [HttpPost("IsAvailable")]
    public async Task<bool> IsAvailable(IGetByIdRequest request, CancellationToken cancellationToken)
    {
        // Every endpoint here first resolves the API for the current caller through GetApi, and
        // only then reaches the service, so the access rules listed in the remarks are applied by
        // that service and not by this controller.
        var api = await GetApi(cancellationToken);
        // The check result is returned as a bare bool, which means a false value comes back as a
        // successful response and not as an error status.
        return await api.GetAllPartSizesDataService().IsAvailableAsync(request, cancellationToken);
    }
        
    /// <summary>
    /// Предоставляет информацию о типе объекта типоразмера.
    /// </summary>
    /// <param name="request"> Запрос. </param>
    /// <param name="cancellationToken"> Токен отмены задачи. </param>
    /// <returns> Структура с информацией о типе объекта типоразмера.</returns>
    /// <remarks>
    /// Требования к доступу:
    /// <list type="bullet">
    /// <item>
    /// <description>Запрашиваемый тип объекта должен быть унаследован от типа объекта AllPartSize.</description>
    /// </item>
    /// <item>
    /// <description>Требуется разрешение выполнения задачи из разрешения задач группы Floors.</description>
    /// </item>
    /// <item>
    /// <description>Требуется право View на получение данных о запрашиваемом объекте.</description>
    /// </item>
    /// </list>
    /// </remarks>
    [HttpPost("GetClassInfo")]
    public async Task<IGetClassInfoResponse> GetClassInfo(IGetByIdRequest request, CancellationToken cancellationToken)
    {
        // The same request type used by IsAvailable is accepted here, so a single identifier is
        // enough both to check availability and to describe the object type.
        var api = await GetApi(cancellationToken);
        return await api.GetAllPartSizesDataService().GetClassInfoAsync(request, cancellationToken);
    }
        
    /// <summary>
    /// Предоставляет типоразмеры в соответствии с переданными фильтрами.
    /// </summary>
    /// <param name="request"> Запрос. </param>
    /// <param name="cancellationToken"> Токен отмены задачи. </param>
    /// <returns> Список типоразмеров в соответствии с переданными фильтрами.</returns>
    /// <remarks>
    /// Требования к доступу:
    /// <list type="bullet">
    /// <item>
    /// <description>Запрашиваемый тип объекта должен быть унаследован от типа объекта AllPartSize.</description>
    /// </item>
    /// <item>
    /// <description>Требуется разрешение выполнения задачи из разрешения задач группы Floors.</description>
    /// </item>
    /// <item>
    /// <description>Требуется право View на получение данных о запрашиваемом объекте.</description>
    /// </item>
    /// </list>
    /// </remarks>
    [HttpPost("GetDataByConstructorLocation")]
    public async Task<ActionResult<IGetDataByConstructorLocationResponse>> GetDataByConstructorLocation(
        IGetDataByConstructorLocationRequest request, CancellationToken cancellationToken)
    {
        // The api is resolved once per request and is not kept in a field, because this controller
        // is recreated for each request and the api belongs to the current caller.
        var api = await GetApi(cancellationToken);
        // This call has no Async suffix but is still awaited; the response is passed through
        // unchanged, so any filtering rules live entirely in the service.
        var response = await api.GetAllPartSizesDataService().GetDataByConstructorLocation(request, cancellationToken);

        // Ok wraps the response, so a null result from the service is still sent to the client as
        // a success.
        return Ok(response);
    }
    
    /// <summary>
    /// Предоставляет для выбора значения колонки конструктора размещения.
    /// </summary>
    /// <param name="request"> Запрос. </param>
    /// <param name="cancellationToken"> Токен отмены задачи. </param>
    /// <returns> Для выбора значений колонки конструктора размещения. </returns>
    /// <remarks>
    /// Требования к доступу:
    /// <list type="bullet">
    /// <item>
    /// <description>Запрашиваемый тип объекта должен быть унаследован от типа объекта AllPartSize.</description>
    /// </item>
    /// <item>
    /// <description>Требуется разрешение выполнения задачи из разрешения задач группы Floors.</description>
    /// </item>
    /// <item>
    /// <description>Требуется право View на получение данных о запрашиваемом объекте.</description>
    /// </item>
    /// </list>
    /// </remarks>
    [Obsolete("Deprecated in version 24.1. Use /api/v1/all-part-sizes/get-filtered-column-values")]
    [HttpPost("GetFilterValues")]
    public async Task<ActionResult<IGetFilterValuesResponse>> GetFilterValues(IGetByIdRequest request, CancellationToken cancellationToken)
    {
        // This endpoint is marked Obsolete, but the route still works; the attribute only produces
        // compiler warnings for callers and does not disable the route.
        var api = await GetApi(cancellationToken);
        // This takes only an identifier, whereas the newer GetFilteredColumnValues takes a
        // dedicated column-values request, so the two endpoints are not interchangeable for
        // clients.
        var response = await api.GetAllPartSizesDataService().GetFilterValuesAsync(request, cancellationToken);

        return Ok(response);
    }

    /// <summary>
    /// Предоставляет состав файла фильтра конструктора размещения.
    /// </summary>
    /// <param name="request"> Запрос. </param>
    /// <param name="cancellationToken"> Токен отмены задачи. </param>
    /// <returns> Модель продеумента с таблицами данных фильтра конструктора размещения. </returns>
    /// <remarks>
    /// Требования к доступу:
    /// <list type="bullet">
    /// <item>
    /// <description>Запрашиваемый тип объекта должен быть унаследован от типа объекта AllPartSize.</description>
    /// </item>
    /// <item>
    /// <description>Требуется разрешение выполнения задачи из разрешения задач группы Floors.</description>
    /// </item>
    /// <item>
    /// <description>Требуется право View на получение данных о запрашиваемом объекте.</description>
    /// </item>
    /// </list>
    /// </remarks>
    [Obsolete("Deprecated in version 24.1. Use /api/v1/all-part-sizes/get-filtered-column")]
    [HttpPost("GetFilterTables")]
    public async Task<ActionResult<IGetFilterTableResponse>> GetFilterTables(IGetByIdRequest request, CancellationToken cancellationToken)
    {
        // This endpoint is also Obsolete; its replacement, GetFilteredColumn, accepts the same
        // IGetByIdRequest, so clients can move over without changing the request body.
        var api = await GetApi(cancellationToken);
        // The filter tables are read through the same part-size data service as every other
        // endpoint in this controller.
        var response = await api.GetAllPartSizesDataService().GetFilterTablesAsync(request, cancellationToken);

        return Ok(response);
    }

    /// <summary>
    /// Создает типоразмер на основании переданных значений фильтров (если они переданы) или информации, указанной в запросе.
    /// </summary>
    /// <param name="request"> Запрос. </param>
    /// <param name="cancellationToken"> Токен отмены задачи. </param>
    /// <returns> Информация о созданных типоразмерах и дополнительных объектах в зависимости от настроек типоразмера в таблице кросс-функциональной зависимости. </returns>
    /// <remarks>
    /// Требования к доступу:
    /// <list type="bullet">
    /// <item>
    /// <description>Запрашиваемый тип объекта должен быть унаследован от таблицы параметров этажей.</description>
    /// </item>
    /// <item>
    /// <description>Требуется разрешение выполнения задачи из разрешения задач группы Floors.</description>
    /// </item>
    /// <item>
    /// <description>Требуется право Element.Create для создаваемого типоразмера и всех дополнительных объектов на родительский объект.</description>
    /// </item>
    /// <item>
    /// <description>Требуется право Element.Assign для типоразмера в ассортименте.</description>
    /// </item>
    /// </list>
    /// </remarks>
    [Obsolete("Deprecated in version 24.1. Use /api/v1/all-part-sizes/create-by-filters")]
    [HttpPost("Create")]
    public async Task<ActionResult<ICreateElementAllPartSizesAsync>> Create(ICreateFactoryElementRequest request, CancellationToken cancellationToken)
    {
        // Create and CreateByFilters both call CreateAsync with different request types, so the
        // service must keep an overload for each; removing either overload breaks one of the two
        // routes.
        var api = await GetApi(cancellationToken);
        // Per the remarks, this may create more objects than the requested part size, depending on
        // the cross-functional dependency table, so the response can hold several elements.
        var response = await api.GetAllPartSizesDataService().CreateAsync(request, cancellationToken);

        return Ok(response);
    }
    
    /// <summary>
    /// Создает типоразмер на основании переданных значений фильтров (если они переданы) или информации, указанной в запросе.
    /// </summary>
    /// <param name="request"> Запрос. </param>
    /// <param name="cancellationToken"> Токен отмены задачи. </param>
    /// <returns> Информация о созданных типоразмерах и дополнительных объектах в зависимости от настроек типоразмера в таблице кросс-функциональной зависимости. </returns>
    /// <remarks>
    /// Требования к доступу:
    /// <list type="bullet">
    /// <item>
    /// <description>Запрашиваемый тип объекта должен быть унаследован от таблицы параметров этажей.</description>
    /// </item>
    /// <item>
    /// <description>Требуется разрешение выполнения задачи из разрешения задач группы Floors.</description>
    /// </item>
    /// <item>
    /// <description>Требуется право Element.Create для создаваемого типоразмера и всех дополнительных объектов на родительский объект.</description>
    /// </item>
    /// <item>
    /// <description>Требуется право Element.Assign для типоразмера в ассортименте.</description>
    /// </item>
    /// </list>
    /// </remarks>
    [HttpPost("CreateByFilters")]
    public async Task<ActionResult<ICreateElementAllPartSizesAsync>> CreateByFilters(ICreateByFiltersRequest request, CancellationToken cancellationToken)
    {
        // This is the non-obsolete path for creation; it uses the same return type as Create, so
        // clients switching over can keep their response handling.
        var api = await GetApi(cancellationToken);
        // Overload resolution on ICreateByFiltersRequest decides which service method handles this
        // call.
        var response = await api.GetAllPartSizesDataService().CreateAsync(request, cancellationToken);

        return Ok(response);
    }

    /// <summary>
    /// Метод, предоставляющий информацию словарного и материального типоразмеров по данным из конструктора размещения.
    /// </summary>
    /// <param name="request"> Запрос. </param>
    /// <param name="cancellationToken"> Токен отмены задачи. </param>
    /// <returns> Информация о словарном и материальном типоразмеров а также о типоразмерах из ассортимента. </returns>
    /// <remarks>
    /// Требования к доступу:
    /// <list type="bullet">
    /// <item>
    /// <description>Запрашиваемый тип объекта должен быть унаследован от типа объекта AllPartSize.</description>
    /// </item>
    /// <item>
    /// <description>Требуется разрешение выполнения задачи из разрешения задач группы Floors.</description>
    /// </item>
    /// <item>
    /// <description>Требуется право View на получение данных о запрашиваемом объекте.</description>
    /// </item>
    /// </list>
    /// </remarks>
    [Obsolete("Deprecated in version 24.1. Use /api/v1/all-part-sizes/get-object-info-by-filters")]
    [HttpPost("GetObjectInfo")]
    public async Task<ActionResult<IGetAllPartSizesObjectInfo>> GetObjectInfo(ICreateFactoryElementRequest request, CancellationToken cancellationToken)
    {
        // This endpoint is Obsolete; GetObjectInfoByFilters returns the same response type from
        // its own request type.
        var api = await GetApi(cancellationToken);
        // GetObjectInfoAsync is overloaded in the same way as CreateAsync, selected by the request
        // type.
        var response = await api.GetAllPartSizesDataService().GetObjectInfoAsync(request, cancellationToken);

        return Ok(response);
    }
    
    /// <summary>
    /// Метод, предоставляющий информацию словарного и материального типоразмеров по данным из конструктора размещения.
    /// </summary>
    /// <param name="request"> Запрос. </param>
    /// <param name="cancellationToken"> Токен отмены задачи. </param>
    /// <returns> Информация о словарном и материальном типоразмеров а также о типоразмерах из ассортимента. </returns>
    /// <remarks>
    /// Требования к доступу:
    /// <list type="bullet">
    /// <item>
    /// <description>Запрашиваемый тип объекта должен быть унаследован от типа объекта AllPartSize.</description>
    /// </item>
    /// <item>
    /// <description>Требуется разрешение выполнения задачи из разрешения задач группы Floors.</description>
    /// </item>
    /// <item>
    /// <description>Требуется право View на получение данных о запрашиваемом объекте.</description>
    /// </item>
    /// </list>
    /// </remarks>
    [HttpPost("GetObjectInfoByFilters")]
    public async Task<ActionResult<IGetAllPartSizesObjectInfo>> GetObjectInfoByFilters(IGetObjectInfoByFiltersRequest request, CancellationToken cancellationToken)
    {
        // The result covers the dictionary part size, the material part size and part sizes from
        // the assortment, all returned together in one response.
        var api = await GetApi(cancellationToken);
        var response = await api.GetAllPartSizesDataService().GetObjectInfoAsync(request, cancellationToken);

        return Ok(response);
    }
    
    /// <summary>
    /// Метод, предоставляющий для выбора значения колонки конструктора размещения.
    /// </summary>
    /// <param name="request"> Запрос. </param>
    /// <param name="cancellationToken"> Токен отмены задачи. </param>
    /// <returns> Модель с перечнем объектов </returns>
    /// <remarks>
    /// Требования к доступу:
    /// <list type="bullet">
    /// <item>
    /// <description>Запрашиваемый тип объекта должен быть унаследован от типа объекта AllPartSize.</description>
    /// </item>
    /// <item>
    /// <description>Требуется разрешение выполнения задачи из разрешения задач группы Floors.</description>
    /// </item>
    /// <item>
    /// <description>Требуется право View на получение данных о запрашиваемом объекте.</description>
    /// </item>
    /// </list>
    /// </remarks>
    [HttpPost("GetFilteredColumnValues")]
    public async Task<ActionResult<IGetFilteredColumnValuesResponse>> GetFilteredColumnValues(IGetFilterColumnValuesRequest request, CancellationToken cancellationToken)
    {
        // This is the replacement for GetFilterValues.
        var api = await GetApi(cancellationToken);
        var response = await api.GetAllPartSizesDataService().GetFilteredColumnValuesAsync(request, cancellationToken);

        return Ok(response);
    }

    /// <summary>
    /// Метод, предоставляющий состав файла фильтра конструктора размещения.
    /// </summary>
    /// <param name="request"> Запрос. </param>
    /// <param name="cancellationToken"> Токен отмены задачи. </param>
    /// <returns> Модель состава файла фильтра конструктора размещения c таблицами данных фильтра конструктора размещения. </returns>
    /// <remarks>
    /// Требования к доступу:
    /// <list type="bullet">
    /// <item>
    /// <description>Запрашиваемый тип объекта должен быть унаследован от типа объекта AllPartSize.</description>
    /// </item>
    /// <item>
    /// <description>Требуется разрешение выполнения задачи из разрешения задач группы Floors.</description>
    /// </item>
    /// <item>
    /// <description>Требуется право View на получение данных о запрашиваемом объекте.</description>
    /// </item>
    /// </list>
    /// </remarks>
    [HttpPost("GetFilteredColumn")]
    public async Task<ActionResult<IGetFilterColumnResponse>> GetFilteredColumn(IGetByIdRequest request, CancellationToken cancellationToken)
    {
        var api = await GetApi(cancellationToken);
        // This is the replacement for GetFilterTables.
        var response = await api.GetAllPartSizesDataService().GetFilteredColumnAsync(request, cancellationToken);

        return Ok(response);
    }
}
