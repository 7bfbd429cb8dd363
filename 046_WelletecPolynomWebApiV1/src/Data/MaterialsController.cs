/*
 * Serves version 1 POST operations on materials to authorized callers: listing by assortment,
 * returning the path to materials data, linking a material to assortments, and creating a
 * material. Three actions go through the material data service of the IPolynomApi that the base
 * class GetApi returns. Linking goes through the link-instance data service instead.
 */
using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Material;
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Classification;
using Welletec.Polynom.Web.Api.Core.Interfaces;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using System;
using System.Threading;
using System.Threading.Tasks;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;
using System.Collections.Generic;
using Asp.Versioning;
using Welletec.Polynom.Web.Api.Common;

namespace Welletec.Polynom.Web.Api.V1.Data
{
  /// <summary>
  ///  Управление данными типа 'Материалы'.
  /// </summary>
  [Authorize, ApiVersion("1")]
  public class MaterialsController : WebApiControllerBase
  {
    /// <summary>
    /// Dependencies pass straight to WebApiControllerBase; the controller declares no fields of its
    /// own.
    /// </summary>
    public MaterialsController(IPolynomAuthorizationService authorizationService, IServiceProvider services) : base(authorizationService, services) { }

    /// <summary>
    ///  Получить материалы по ассортиментам.
    /// </summary>
    [HttpPost(nameof(GetByAssortment))]
    public async Task<ActionResult<List<IElement>>> GetByAssortment(IGetMaterialRequest request, CancellationToken cancellationToken)
    {
      var api = await base.GetApi(cancellationToken);
      // The whole request is forwarded, and the resulting element list is serialized by
      // JsonResult.
      return new JsonResult(await api.GetMaterialDataService().GetMaterialsAsync(request, cancellationToken));
    }

    /// <summary>
    ///  Получить путь к данным типа 'Материалы'.
    /// </summary>
    [HttpPost(nameof(GetPath))]
    public async Task<ActionResult<List<INamedObject>>> GetPath(CancellationToken cancellationToken = default)
    {
      var api = await base.GetApi(cancellationToken);
      // No request body parameter is bound, so the returned path depends only on what GetApi
      // yields for the current call.
      return new JsonResult(await api.GetMaterialDataService().GetMaterialsPathAsync(cancellationToken));
    }

    /// <summary>
    ///  Cвязать материал к ассортиментам.
    /// </summary>
    [HttpPost(nameof(LinkToAssortments))]
    public async Task<ActionResult> LinkToAssortments(ILinkAssortmentsRequest request, CancellationToken cancellationToken)
    {
      var api = await base.GetApi(cancellationToken);
      // Linking is delegated to the link-instance service, with the material, its assortments and
      // a standard-specifications document; LinkInstanceController.CreateLinkMaterialsAssortments
      // uses a four-argument form of the same method.
      await api.GetLinkInstanceDataService().LinkMaterialsAssortmentsAsync(
        request.Material, request.Assortments, request.StandardSpecificationsDocument, cancellationToken);
      return Ok();
    }

    /// <summary>
    ///  Создать материал по типовому определению.
    /// </summary>
    [HttpPost(nameof(Create))]
    public async Task<ActionResult<IElement>> Create(ICreateMaterial request, CancellationToken cancellationToken)
    {
      var api = await base.GetApi(cancellationToken);
      IElement result = await api.GetMaterialDataService().CreateAsync(request, cancellationToken);
      // Ok(result) goes through MVC output formatters and content negotiation, unlike the
      // JsonResult used by the other actions, which always writes JSON.
      return Ok(result);
    }
  }
}
