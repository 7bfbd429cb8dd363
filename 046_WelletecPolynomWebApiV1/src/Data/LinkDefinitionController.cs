/*
 * Exposes version 1 operations on link definitions, link-definition groups, comparing-condition
 * definitions and property qualifiers to authorized callers. Each operation is a POST route named
 * after its action. Every action follows the same path: it awaits the base class GetApi to obtain
 * an IPolynomApi, then gets that instance's link-definition data service and awaits one call on
 * it. Reads and creations wrap the service result in a JsonResult. Removals and deletions use no
 * returned value and answer with an empty 200 via Ok(). The controller keeps no state between
 * requests; it only forwards request data, sometimes whole and sometimes split into single fields.
 */
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Links;
using Welletec.Polynom.Web.Api.Core.Interfaces;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using System.Threading;
using System.Threading.Tasks;
using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Base;
using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.LinkDefinition;
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Classification;
using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Link;
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Search;
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Metadata;
using Asp.Versioning;
using System.Collections.Generic;
using Welletec.Polynom.Web.Api.Common;
using System;

namespace Welletec.Polynom.Web.Api.V1.Data
{
  /// <summary>
  ///  Типовое определение связи.
  /// </summary>
  [Authorize]
  [ApiVersion("1")]
  public class LinkDefinitionController : WebApiControllerBase
  {
    /// <summary>
    /// Both dependencies go straight to WebApiControllerBase, and the controller declares no fields
    /// of its own, so its actions reach data only through GetApi.
    /// </summary>
    public LinkDefinitionController(IPolynomAuthorizationService authorizationService, IServiceProvider services) : base(authorizationService, services) { }

    /// <summary>
    ///  Получить объект по Id.
    /// </summary>
    [HttpPost(nameof(GetById))]
    public async Task<ActionResult<ILinkDefinition>> GetById(IGetByIdRequest request, CancellationToken cancellationToken)
    {
      // The data service is reached only through the IPolynomApi returned here, so this await must
      // finish before any service call; the request's cancellation token is passed along so the
      // lookup can observe an aborted request.
      IPolynomApi api = await base.GetApi(cancellationToken);
      // The whole request object goes to the service, unlike GetByUid and GetByCode, which pass
      // one field. JsonResult serializes whatever runtime object comes back, so the
      // ILinkDefinition in the signature does not drive formatting. A null result is sent as JSON
      // null with status 200, not as a 404.
      return new JsonResult(await api.GetLinkDefinitionDataService().GetByIdAsync(request, cancellationToken));
    }

    /// <summary>
    ///  Получить объект по UID.
    /// </summary>
    [HttpPost(nameof(GetByUid))]
    public async Task<ActionResult<ILinkDefinition>> GetByUid(IGetByUidRequest request, CancellationToken cancellationToken)
    {
      var api = await base.GetApi(cancellationToken);
      // Only request.Id reaches the service; any other member of the UID request is not forwarded.
      return new JsonResult(await api.GetLinkDefinitionDataService().GetByUidAsync(request.Id, cancellationToken));
    }

    /// <summary>
    ///  Получить объект по коду.
    /// </summary>
    [HttpPost(nameof(GetByCode))]
    public async Task<ActionResult<ILinkDefinition>> GetByCode(IGetByCodeRequest request, CancellationToken cancellationToken)
    {
      var api = await base.GetApi(cancellationToken);
      // Only the Code field is passed here, whereas GetByAbsoluteCode below forwards its entire
      // request object.
      return new JsonResult(await api.GetLinkDefinitionDataService().GetByCodeAsync(request.Code, cancellationToken));
    }

    /// <summary>
    ///  Получить объект по полному коду.
    /// </summary>
    [HttpPost(nameof(GetByAbsoluteCode))]
    public async Task<ActionResult<ILinkDefinition>> GetByAbsoluteCode(IGetByAbsoluteCodeRequest request, CancellationToken cancellationToken)
    {
      var api = await base.GetApi(cancellationToken);
      return new JsonResult(await api.GetLinkDefinitionDataService().GetByAbsoluteCodeAsync(request, cancellationToken));
    }

    /// <summary>
    ///  Получить типовое определение связи по Id его концовки.
    /// </summary>
    [HttpPost(nameof(GetByLinkDefinitionEnd))]
    public async Task<ActionResult<ILinkDefinition>> GetByLinkDefinitionEnd(IIdentifierRequest request, CancellationToken cancellationToken)
    {
      var api = await base.GetApi(cancellationToken);
      // The identifier here refers to an end of a link definition rather than to the definition
      // itself, so the same IIdentifierRequest type carries different meanings across the actions
      // of this controller.
      return new JsonResult(await api.GetLinkDefinitionDataService().GetByLinkDefinitionEndAsync(request, cancellationToken));
    }

    /// <summary>
    ///  Получить путь к типовому определению связи по Id.
    /// </summary>
    [HttpPost(nameof(GetPath))]
    public async Task<ActionResult<List<INamedObject>>> GetPath(IIdentifierRequest request, CancellationToken cancellationToken)
    {
      var api = await base.GetApi(cancellationToken);
      // The route is GetPath rather than the service method's name, because HttpPost takes nameof
      // of the action; renaming the action changes the URL clients call.
      return new JsonResult(await api.GetLinkDefinitionDataService().GetLinkDefinitionPathAsync(request, cancellationToken));
    }

    /// <summary>
    ///  Получить описания условия сравнения по Id.
    /// </summary>
    [HttpPost(nameof(GetComparingConditionDefinitions))]
    public async Task<ActionResult<List<IComparingConditionDefinition>>> GetComparingConditionDefinitions(IIdentifierRequest request, CancellationToken cancellationToken)
    {
      var api = await base.GetApi(cancellationToken);
      // GetComparingConditionDefinitions and GetCompareOperationsMetadata below take the same
      // IIdentifierRequest but call different service methods, one returning condition definitions
      // and the other operation metadata.
      return new JsonResult(await api.GetLinkDefinitionDataService().GetComparingConditionDefinitionsAsync(request, cancellationToken));
    }

    /// <summary>
    ///  Получить метаданные условия сравнения по Id.
    /// </summary>
    [HttpPost(nameof(GetCompareOperationsMetadata))]
    public async Task<ActionResult<List<ICompareOperationMetadata>>> GetCompareOperationsMetadata(IIdentifierRequest request, CancellationToken cancellationToken)
    {
      var api = await base.GetApi(cancellationToken);
      return new JsonResult(await api.GetLinkDefinitionDataService().GetCompareOperationsMetadataAsync(request, cancellationToken));
    }

    /// <summary>
    ///  Получить условия совместимости по коду типового определения связи.
    /// </summary>
    [HttpPost(nameof(GetCompabilityConditionsByCode))]
    public async Task<ActionResult<List<INamedObject>>> GetCompabilityConditionsByCode(IGetByCodeRequest request, CancellationToken cancellationToken)
    {
      var api = await base.GetApi(cancellationToken);
      // The route keeps the action's spelling, GetCompabilityConditionsByCode, and only
      // request.Code is forwarded to the service.
      return new JsonResult(await api.GetLinkDefinitionDataService().GetCompabilityConditionsByCodeAsync(request.Code, cancellationToken));
    }

    /// <summary>
    ///  Проверить, существует ли заданный элемент в области видимости типового определения связи.
    /// </summary>
    [HttpPost(nameof(CheckElementExistInScope))]
    public async Task<ActionResult<bool>> CheckElementExistInScope(ICheckElementExistInScopeRequest request, CancellationToken cancellationToken)
    {
      var api = await base.GetApi(cancellationToken);
      // The service's boolean is wrapped in a JsonResult, so the client receives a bare JSON true
      // or false.
      return new JsonResult(await api.GetLinkDefinitionDataService().CheckElementExistInScopeAsync(request, cancellationToken));
    }

    /// <summary>
    ///  Добавить уточнение свойства.
    /// </summary>
    [HttpPost(nameof(AddPropertyQualifier))]
    public async Task<ActionResult<ISearchPropertyQualifier>> AddPropertyQualifier(IEditPropertyQualifiersRequest request, CancellationToken cancellationToken)
    {
      var api = await base.GetApi(cancellationToken);
      // AddPropertyQualifier and RemovePropertyQualifier share IEditPropertyQualifiersRequest and
      // forward the same two fields, the comparing-condition definition end id and the qualifier
      // identifier, so one request shape serves both directions.
      return new JsonResult(await api.GetLinkDefinitionDataService().AddPropertyQualifierAsync(request.ComparingConditionDefinitionEndId, request.PropertyQualifierIdentifier, cancellationToken));
    }

    /// <summary>
    ///  Удалить уточнение свойства.
    /// </summary>
    [HttpPost(nameof(RemovePropertyQualifier))]
    public async Task<ActionResult> RemovePropertyQualifier(IEditPropertyQualifiersRequest request, CancellationToken cancellationToken)
    {
      IPolynomApi instance = await base.GetApi(cancellationToken);
      await instance.GetLinkDefinitionDataService().RemovePropertyQualifierAsync(request.ComparingConditionDefinitionEndId, request.PropertyQualifierIdentifier, cancellationToken);
      // Ok() sends an empty 200 only after the service call completes; nothing here catches
      // exceptions, so a failure in GetApi or the service propagates out of the action.
      return Ok();
    }

    /// <summary>
    ///  Создать группу типовых определений связи.
    /// </summary>
    [HttpPost(nameof(CreateLinkDefGroup))]
    public async Task<ActionResult<IClassifiableObject>> CreateLinkDefGroup(ICreateLinkDefGroupRequest request, CancellationToken cancellationToken)
    {
      var api = await base.GetApi(cancellationToken);
      // Only the group name and the parent group are forwarded; the created group comes back typed
      // as IClassifiableObject.
      return new JsonResult(await api.GetLinkDefinitionDataService().CreateLinkDefGroupAsync(request.Name, request.ParentLinkDefGroup, cancellationToken));
    }

    /// <summary>
    ///  Cоздать типовое определение связи.
    /// </summary>
    [HttpPost(nameof(CreateLinkDefinition))]
    public async Task<ActionResult<ILinkDefinition>> CreateLinkDefinition(ICreateLinkDefinitionRequest request, CancellationToken cancellationToken = default)
    {
      var api = await base.GetApi(cancellationToken);
      // The default value for the token matters only to direct callers, because MVC binds a
      // CancellationToken parameter to the request's abort signal.
      return new JsonResult(await api.GetLinkDefinitionDataService().CreateLinkDefinitionAsync(request.SourceName, request.DestinationName, request.ParentLinkDefGroup, cancellationToken));
    }

    /// <summary>
    ///  Создать условия сравнения.
    /// </summary>
    [HttpPost(nameof(CreateComparingConditionDefinition))]
    public async Task<ActionResult<List<IComparingConditionDefinition>>> CreateComparingConditionDefinition(ICreateComparingConditionDefinitionRequest request, CancellationToken cancellationToken)
    {
      var api = await base.GetApi(cancellationToken);
      // A link definition and a single name go in, yet the action is typed as returning a list of
      // comparing-condition definitions, which JsonResult passes through unchanged.
      return new JsonResult(await api.GetLinkDefinitionDataService().CreateComparingConditionDefinitionAsync(request.LinkDefinition, request.Name, cancellationToken));
    }

    /// <summary>
    ///  Обновить условие сравнения.
    /// </summary>
    [HttpPost(nameof(UpdateComparingConditionDefinition))]
    public async Task<ActionResult<List<IComparingConditionDefinition>>> UpdateComparingConditionDefinition(IUpdateComparingConditionDefinitionRequest request, CancellationToken cancellationToken)
    {
      var api = await base.GetApi(cancellationToken);
      // The target definition and five editable values are passed positionally, so their order
      // here must match the parameter order of EditComparingConditionDefinitionAsync.
      return new JsonResult(await api.GetLinkDefinitionDataService().EditComparingConditionDefinitionAsync(
        request.ComparingConditionDefinition, request.Name, request.Code, request.IsMandatory, request.Operation, request.Options, cancellationToken));
    }

    /// <summary>
    ///  Удалить типовое определение связи.
    /// </summary>
    [HttpPost(nameof(DeleteLinkDefinition))]
    public async Task<ActionResult> DeleteLinkDefinition(IIdentifierRequest request, CancellationToken cancellationToken)
    {
      var api = await base.GetApi(cancellationToken);
      // Unlike most of the lookups, the delete hands the whole IIdentifierRequest to the service
      // rather than a single field.
      await api.GetLinkDefinitionDataService().DeleteLinkDefinitionAsync(request, cancellationToken);
      return Ok();
    }

    /// <summary>
    ///  Удалить описание условия сравнения.
    /// </summary>
    [HttpPost(nameof(DeleteComparingConditionDefinition))]
    public async Task<ActionResult> DeleteComparingConditionDefinition(IIdentifierRequest request, CancellationToken cancellationToken)
    {
      var api = await base.GetApi(cancellationToken);
      // The route is DeleteComparingConditionDefinition while the service method is
      // RemoveComparingConditionDefinitionAsync; only the action name shapes the URL.
      await api.GetLinkDefinitionDataService().RemoveComparingConditionDefinitionAsync(request, cancellationToken);
      return Ok();
    }
  }
}
