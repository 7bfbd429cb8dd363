using Asp.Versioning;
using Welletec.Polynom.Web.Api.Common;
using Welletec.Polynom.Web.Api.Core.Interfaces;
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Classification;
using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Assortment;
using Welletec.Polynom.Web.Api.Data.Interfaces.Responses.Assortment;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;

namespace Welletec.Polynom.Web.Api.V1.Data;

/// <summary>
/// Контроллер для работы с ассортиментами.
/// </summary>
[Authorize]
[ApiVersion("1")]
public class AssortmentsController : WebApiControllerBase
{
    /// <summary>
    /// Конструктор.
    /// </summary>
    /// <param name="authorizationService"> Сервис авторизации. </param>
    /// <param name="services"> Сервисы. </param>
    public AssortmentsController(IPolynomAuthorizationService authorizationService, IServiceProvider services) 
        : base(authorizationService, services)
    {
    }

    /// <summary>
    /// Метод получения всех ассортиментов для материального объекта.
    /// </summary>
    /// <param name="request">Запрос на получение всех ассортиментов для материального объекта</param>
    /// <param name="cancellationToken"> Токен отмены. </param>
    /// <returns>Все ассортименты.</returns>
    [HttpPost("GetByMaterial")]
    public async Task<ActionResult<List<IElement>>> GetByMaterial(IGetAssortmentRequest request, CancellationToken cancellationToken)
    {
        // This method's comment lists no access requirements, unlike the others in this
        // controller.
        var polynomApi = await GetApi(cancellationToken);

        return new JsonResult(await polynomApi.GetAssortmentDataService().GetByMaterialAsync(request, cancellationToken));
    }
    
    /// <summary>
    /// Метод, выполняющий получение пути от начального контейнера к ассортиментам.
    /// </summary>
    /// <param name="cancellationToken"> Токен отмены. </param>
    /// <returns>Путь от начального контейнера к ассортиментам.</returns>
    /// <remarks>
    /// Требования к доступу:
    /// <list type="bullet">
    /// <item>
    /// <description>Требуется право на элемент с кодом 24 для просмотра ассортиментов. </description>
    /// </item>
    /// </list>
    /// </remarks>
    [HttpPost("GetPath")]
    public async Task<ActionResult<List<INamedObject>>> GetPath(CancellationToken cancellationToken = default)
    {
        // No request body is needed here; the cancellation token defaults so that the action can
        // be called without one.
        var polynomApi = await GetApi(cancellationToken);
        return new JsonResult(await polynomApi.GetAssortmentDataService().GetPathAsync(cancellationToken));
    }
    
    /// <summary>
    /// Метод для связывания материалов и ассортиментов.
    /// </summary>
    /// <param name="request"> Запрос. </param>
    /// <param name="cancellationToken"> Токен отмены. </param>
    /// <returns>Ответ на запрос.</returns>
    /// <remarks>
    /// Требования к доступу:
    /// <list type="bullet">
    /// <item>
    /// <description>Запрашиваемый тип объекта должен быть унаследован от типа объекта SpecificationElement.</description>
    /// </item>
    /// <item>
    /// <description>Требуется право View на получение данных о запрашиваемом объекте.</description>
    /// </item>
    /// </list>
    /// </remarks>
    [HttpPost("LinkToMaterials")]
    public async Task<ActionResult> LinkToMaterials(ILinkMaterialsRequest request, CancellationToken cancellationToken)
    {
        // The request fields are unpacked into the call below, so a null request would fail at
        // that point with no explicit null check.
        var polynomApi = await GetApi(cancellationToken);
        
        // The linking is done by the link-instance service and not by the assortment service; the
        // standard specifications document is passed along with the assortment and the materials.
        await polynomApi.GetLinkInstanceDataService().LinkMaterialsAssortmentsAsync(
            request.Assortment, request.Materials, request.StandardSpecificationsDocument, 
            cancellationToken);

        // Only a status is returned, with no body, once the link call finishes without throwing.
        return Ok();
    }

    /// <summary>
    /// Метод создания ассортимента.
    /// </summary>
    /// <param name="request"> Запрос на создание ассортимента. </param>
    /// <param name="cancellationToken"> Токен отмены. </param>
    /// <returns> Созданный объект. </returns>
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
    /// <item>
    /// <description>Требуется право View на объекты Structure и Product.</description>
    /// </item>
    /// </list>
    /// </remarks>
    [HttpPost("Create")]
    public async Task<ActionResult<IElement>> Create(ICreateAssortmentRequest request, CancellationToken cancellationToken)
    {
        var polynomApi = await GetApi(cancellationToken);
        
        // Per the remarks, View on Structure and Product is also required besides the create and
        // modify rights.
        return new JsonResult(await polynomApi.GetAssortmentDataService().CreateAssortmentAsync(request, cancellationToken));
    }
}
