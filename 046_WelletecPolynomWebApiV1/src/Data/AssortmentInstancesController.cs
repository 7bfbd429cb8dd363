using System.Collections.Generic;
using Asp.Versioning;
using Welletec.Polynom.Web.Api.Common;
using Welletec.Polynom.Web.Api.Core.Interfaces;
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Classification;
using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.AssortmentInstance;
using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Base;
using Welletec.Polynom.Web.Api.Data.Interfaces.Responses.Assortment;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;
using Welletec.Polynom.Web.Exceptions;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;

namespace Welletec.Polynom.Web.Api.V1.Data;

/// <summary>
/// Контроллер для работы с <see cref="IAssortmentInstance"/>.
/// </summary>
[Authorize]
[ApiVersion("1")]
public class AssortmentInstancesController : WebApiControllerBase
{
    /// <summary>
    /// Конструктор.
    /// </summary>
    /// <param name="authorizationService"> Сервис авторизации. </param>
    /// <param name="services"> Сервисы. </param>
    public AssortmentInstancesController(IPolynomAuthorizationService authorizationService, IServiceProvider services) 
        : base(authorizationService, services)
    {
    }

    /// <summary>
    /// Метод получения списка экземпляров ассортимента по идентификаторам.
    /// </summary>
    /// <param name="request"> Запрос на получение навигационных свойств. </param>
    /// <param name="cancellationToken"> Токен отмены. </param>
    /// <returns> Коллекция экземпляров ассортимента. </returns>
    /// <remarks>
    /// Требования к доступу:
    /// <list type="bullet">
    /// <item>
    /// <description>Запрашиваемый тип объекта должен быть унаследован от типа объекта AssortmentInstance.</description>
    /// </item>
    /// </list>
    /// </remarks>
    [HttpPost("Get")]
    public async Task<ActionResult<List<IAssortmentInstance>>> Get(IGetAssortmentInstanceRequest request, CancellationToken cancellationToken)
    {
        // The class carries Authorize, so every action here needs an authenticated user before
        // GetApi runs.
        var polynomApi = await GetApi(cancellationToken);

        // Wrapping the result in JsonResult bypasses content negotiation, so the answer is always
        // JSON whatever the client's Accept header says.
        return new JsonResult(await polynomApi.GetAssortmentInstancesDataService().GetAsync(request, cancellationToken));
    }
    
    /// <summary>
    /// Метод получения пути от начального контейнера к экземплярам ассортимента.
    /// </summary>
    /// <param name="request"> Запрос на получение пути. </param>
    /// <param name="cancellationToken"> Токен отмены. </param>
    /// <returns>Путь от начального контейнера к экземплярам ассортимента.</returns>
    /// <remarks>
    /// Требования к доступу:
    /// <list type="bullet">
    /// <item>
    /// <description>Требуется право View на получение данных о запрашиваемом объекте.</description>
    /// </item>
    /// </list>
    /// </remarks>
    [HttpPost("GetPath")]
    public async Task<ActionResult<List<INamedObject>>> GetPath(IGetPathAssortmentInstanceRequest request, CancellationToken cancellationToken)
    {
        // The path starts from the initial container; per the remarks, only the View right is
        // required here.
        var polynomApi = await GetApi(cancellationToken);
        return new JsonResult(await polynomApi.GetAssortmentInstancesDataService().GetPathAsync(request, cancellationToken));
    }

    /// <summary>
    /// Метод получения доступных для привязки объектов.
    /// </summary>
    /// <param name="location"> Размещение для контекста. </param>
    /// <param name="cancellationToken"> Токен отмены. </param>
    /// <returns> Коллекция с линкуемыми сущьностями. </returns>
    /// <exception cref="RequestNullException">В случае если переданная модель имеет значение <c>null</c>. </exception>
    /// <remarks>
    /// Требования к доступу:
    /// <list type="bullet">
    /// <item>
    /// <description>Запрашиваемый тип объекта должен быть унаследован от типа объекта AssortmentInstance.</description>
    /// </item>
    /// </list>
    /// </remarks>
    [HttpPost("GetLinkedObjects")]
    [Consumes("application/xml", "text/plain")]
    public async Task<ActionResult<IAssortmentInstanceLinkablesResponse>> GetLinkedObjects([FromBody] string location, CancellationToken cancellationToken)
    {
        // The body is read as plain or XML text, so an empty or missing body may bind as null;
        // that case is rejected here before any API call is made.
        if (location == null)
        {
            // The type of this exception is documented in the method comment, so clients depend on
            // it and it should not be changed.
            throw new RequestNullException();
        }
        // An empty string is not null, so it gets past the check above and is handed on to the
        // service unchanged.
        var polynomApi = await GetApi(cancellationToken);

        return new JsonResult(await polynomApi.GetAssortmentInstancesDataService().GetLinkedObjectsAsync(location, cancellationToken));
    }
    
    /// <summary>
    /// Метод для получения количества дочерних сущностей.
    /// </summary>
    /// <param name="request"> Запрос на получение количества дочерних сущностей.</param>
    /// <param name="cancellationToken"> Токен отмены. </param>
    /// <returns> Количество дочерних сущностей. </returns>
    /// <remarks>
    /// Требования к доступу:
    /// <list type="bullet">
    /// <item>
    /// <description>Запрашиваемый тип объекта должен быть унаследован от типа объекта AssortmentInstance.</description>
    /// </item>
    /// <item>
    /// <description>Требуется право View на получение данных о запрашиваемом объекте.</description>
    /// </item>
    /// </list>
    /// </remarks>
    [HttpPost("Count")]
    public async Task<ActionResult<int>> Count(IIdentifierRequest request, CancellationToken cancellationToken)
    {
        // The count is wrapped in JsonResult, so the bare integer is serialized as JSON.
        var polynomApi = await GetApi(cancellationToken);
        return new JsonResult(await polynomApi.GetAssortmentInstancesDataService().CountAsync(request, cancellationToken));
    }

    /// <summary>
    /// Метод получения создания экземпляра ассортимента.
    /// </summary>
    /// <param name="request"> Запрос на создание экземпляра ассортимента. </param>
    /// <param name="cancellationToken"> Токен отмены. </param>
    /// <returns> Коллекция созданных на сервере объектов. </returns>
    /// <remarks>
    /// Требования к доступу:
    /// <list type="bullet">
    /// <item>
    /// <description>Типы создаваемых/изменяемых объектов должны быть унаследованы от типа объекта заданного в модели запроса.</description>
    /// </item>
    /// <item>
    /// <description>Требуется право Element.Create для создаваемого объекта на родительский объект.</description>
    /// </item>
    /// <item>
    /// <description>Требуется право Element.Modify для редактируемого объекта.</description>
    /// </item>
    /// </list>
    /// </remarks>
    [HttpPost("Create")]
    public async Task<ActionResult<List<IElement>>> Create(ICreateAssortmentInstanceRequest request, CancellationToken cancellationToken)
    {
        // The request can both create and modify objects, so both Element.Create and
        // Element.Modify may be checked.
        var api = await GetApi(cancellationToken);
        var response = await api.GetAssortmentInstancesDataService().CreateAsync(request, cancellationToken);

        // The response is a list of every object created on the server, not just one instance.
        return Ok(response);
    }
}
