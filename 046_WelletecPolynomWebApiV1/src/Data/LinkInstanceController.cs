/*
 * Exposes version 1 POST operations on logical link instances to authorized callers. These cover
 * lookups, detailed info, attaching and detaching properties or classifications, and creating or
 * deleting structural links between elements. Each action first awaits the base class GetApi, then
 * calls one method on the link-instance data service obtained from that IPolynomApi. Lookups and
 * link creation return the service result inside a JsonResult. Modifications answer with an empty
 * 200 via Ok() once the awaited call finishes. Routes come from nameof of each action, so renaming
 * a method changes its URL.
 */
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Links;
using Welletec.Polynom.Web.Api.Core.Interfaces;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using System.Threading;
using System.Threading.Tasks;
using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.LinkInstance;
using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Base;
using Welletec.Polynom.Web.Api.Data.Interfaces.Responses.LinkInstance;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;
using System.Collections.Generic;
using Asp.Versioning;
using Welletec.Polynom.Web.Api.Common;
using System;

namespace Welletec.Polynom.Web.Api.V1.Data
{
  /// <summary>
  ///  Логическая связь.
  /// </summary>
  [Authorize, ApiVersion("1")]
  public class LinkInstanceController : WebApiControllerBase
  {
    /// <summary>
    /// Dependencies pass straight to WebApiControllerBase; the controller declares no fields, so
    /// each action depends on GetApi for data access.
    /// </summary>
    public LinkInstanceController(IPolynomAuthorizationService authorizationService, IServiceProvider services) : base(authorizationService, services) { }


    /// <summary>
    /// Получить объект по UID.
    /// </summary>
    [HttpPost(nameof(GetByUid))]
    public async Task<ActionResult<ILinkInstance>> GetByUid(IGetByUidRequest request, CancellationToken cancellationToken)
    {
      // GetApi must complete first, because the link-instance service is obtained from the
      // IPolynomApi it returns.
      IPolynomApi instance = await base.GetApi(cancellationToken);
      // Only request.Id is forwarded; any other member of the UID request is ignored here.
      return new JsonResult(await instance.GetLinkInstanceDataService().GetByUidAsync(request.Id, cancellationToken));
    }

    /// <summary>
    ///  Получить объект по Id.
    /// </summary>
    [HttpPost(nameof(GetById))]
    public async Task<ActionResult<ILinkInstance>> GetById(IGetByIdRequest request, CancellationToken cancellationToken)
    {
      IPolynomApi instance = await base.GetApi(cancellationToken);
      // Unlike LinkDefinitionController.GetById, which forwards its whole request, this action
      // splits the request into ObjectId and TypeId and passes both separately.
      return new JsonResult(await instance.GetLinkInstanceDataService().GetByIdAsync(request.ObjectId, request.TypeId, cancellationToken));
    }

    /// <summary>
    ///  Получить детализованную информацию для объекта.
    /// </summary>
    [HttpPost(nameof(GetDetailedInfo))]
    public async Task<ActionResult<IGetDetailedInfoResponse>> GetDetailedInfo(IGetDetailedInfoRequest request, CancellationToken cancellationToken)
    {
      var api = await base.GetApi(cancellationToken);
      // The entire detailed-info request goes to the service, and its response object is
      // serialized by JsonResult whatever its runtime type.
      return new JsonResult(await api.GetLinkInstanceDataService().GetDetailedInfoAsync(request, cancellationToken));
    }

    /// <summary>
    ///  Добавить свойства/классификации к логической связи.
    /// </summary>
    [HttpPost(nameof(AddConcepts))]
    public async Task<ActionResult> AddConcepts(IAddConceptsRequest request, CancellationToken cancellationToken)
    {
      var api = await base.GetApi(cancellationToken);
      // The instance and the concepts to attach are forwarded as they arrive; success is an empty
      // 200 reached only after the awaited call returns without throwing.
      await api.GetLinkInstanceDataService().AddConceptsAsync(request.LinkInstance, request.Concepts, cancellationToken);
      return Ok();
    }

    /// <summary>
    ///  Добавить свойства к логической связи.
    /// </summary>
    [HttpPost(nameof(AddProperties))]
    public async Task<ActionResult> AddProperties(IAddPropertiesRequest request, CancellationToken cancellationToken)
    {
      var api = await base.GetApi(cancellationToken);
      // Mirrors AddConcepts but passes property definitions to AddPropertiesAsync, so properties
      // and concepts are attached through separate service methods.
      await api.GetLinkInstanceDataService().AddPropertiesAsync(request.LinkInstance, request.PropertyDefinitions, cancellationToken);
      return Ok();
    }

    /// <summary>
    ///  Удалить свойства/классификации у логической связи.
    /// </summary>
    [HttpPost(nameof(RemoveConcept))]
    public async Task<ActionResult> RemoveConcept(IDeleteConceptRequest request, CancellationToken cancellationToken)
    {
      var api = await base.GetApi(cancellationToken);
      // The action is named RemoveConcept but calls DeleteConceptAsync, forwarding the link
      // instance and request.Concept.
      await api.GetLinkInstanceDataService().DeleteConceptAsync(request.LinkInstance, request.Concept, cancellationToken);
      return Ok();
    }

    /// <summary>
    ///  Удалить свойства у логической связи.
    /// </summary>
    [HttpPost(nameof(RemoveProperties))]
    public async Task<ActionResult> RemoveProperties(IDeletePropertiesRequest request, CancellationToken cancellationToken)
    {
      var api = await base.GetApi(cancellationToken);
      // Forwards the same pair of fields as AddProperties, the link instance and its property
      // definitions, to the delete counterpart.
      await api.GetLinkInstanceDataService().DeletePropertiesAsync(request.LinkInstance, request.PropertyDefinitions, cancellationToken);
      return Ok();
    }

    /// <summary>
    ///  Создать структурную связь.
    /// </summary>
    [HttpPost(nameof(CreateLinkElements))]
    public async Task<ActionResult<List<IIdentifiableObject>>> CreateLinkElements(ILinkElementsRequest request, CancellationToken cancellationToken)
    {
      var api = await base.GetApi(cancellationToken);
      // Links request.Element to ElementToLinks through the given LinkDefinitionEnd, and returns
      // the identifiable objects from the service as JSON.
      return new JsonResult(await api.GetLinkInstanceDataService().LinkElementsAsync(request.LinkDefinitionEnd, request.Element, request.ElementToLinks, cancellationToken));
    }

    /// <summary>
    ///  Создать структурную связь к ассортименту материалов.
    /// </summary>
    [HttpPost(nameof(CreateLinkMaterialsAssortments))]
    public async Task<ActionResult> CreateLinkMaterialsAssortments(ILinkMaterialsAssortmentsRequest request, CancellationToken cancellationToken)
    {
      var api = await base.GetApi(cancellationToken);
      // Calls the four-argument form of LinkMaterialsAssortmentsAsync, which also takes a
      // Document; MaterialsController.LinkToAssortments calls a three-argument form of the same
      // service method.
      await api.GetLinkInstanceDataService().LinkMaterialsAssortmentsAsync(
        request.LinkDefinitionEnd, request.Element, request.ElementToLinks, request.Document, cancellationToken);
      return Ok();
    }

    /// <summary>
    ///  Удалить структурную связь.
    /// </summary>
    [HttpPost(nameof(DeleteLinks))]
    public async Task<ActionResult> DeleteLinks(IDeleteLinksRequest request, CancellationToken cancellationToken)
    {
      var api = await base.GetApi(cancellationToken);
      // Takes the same triple as CreateLinkElements (definition end, element and elements to
      // link), so a deletion names links the same way their creation did.
      await api.GetLinkInstanceDataService().DeleteLinksAsync(request.LinkDefinitionEnd, request.Element, request.ElementToLinks, cancellationToken);
      return Ok();
    }
  }
}
