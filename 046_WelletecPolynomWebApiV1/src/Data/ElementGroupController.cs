/*
 * Serves element group operations as authorized, version 1 POST actions that mirror the element
 * controller. Each action awaits GetApi with the request token, takes the group data service from
 * the result and awaits one call on it. The controller holds no state, so each action depends only
 * on its bound request and what the base class provides. Replies go through JsonResult and are
 * always JSON, with two exceptions: GetDefaultLocation uses Ok under an XML-only Produces, and
 * Delete answers with an empty 200.
 */
using Welletec.Polynom.Web.Api.Common;
using Welletec.Polynom.Web.Api.Core.Interfaces;
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Classification;
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Statistics;
using Welletec.Polynom.Web.Api.Data.Interfaces.Repository;
using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Base;
using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Element;
using Welletec.Polynom.Web.Exceptions;

using Asp.Versioning;

using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;

namespace Welletec.Polynom.Web.Api.V1.Data
{
    /// <summary>
    /// Контроллер групп элементов
    /// </summary>
    [Authorize]
    [ApiVersion("1")]
    public class ElementGroupController :
        WebApiControllerBase
    {
        /// <summary>
        /// Конструктор контроллера групп элементов
        /// </summary>
        /// <param name="authorizationService"></param>
        /// <param name="services"></param>
        public ElementGroupController(
            IPolynomAuthorizationService authorizationService,
            IServiceProvider services)
            : base(authorizationService, services)
        { }


        /// <summary>
        /// Получить группу элементов по идентификатору в базе данных
        /// </summary>
        /// <param name="request"></param>
        /// <param name="cancellationToken"></param>
        [HttpPost("GetById")]
        public async Task<ActionResult<IElementGroup>> GetById(
            IGetByIdRequest request,
            CancellationToken cancellationToken)
        {
            // The group data service is obtained only after GetApi completes, in the same order as
            // every other action here.
            var api = await GetApi(cancellationToken);
            var response = await api.GetElementGroupDataService().GetByIdAsync(request, cancellationToken);
            return new JsonResult(response);
        }

        /// <summary>
        /// Получить группу элементов по UID
        /// </summary>
        /// <param name="request"></param>
        /// <param name="cancellationToken"></param>
        /// <returns></returns>
        [HttpPost("GetByUid")]
        public async Task<ActionResult<IElementGroup>> GetByUid(
            IGetByUidRequest request,
            CancellationToken cancellationToken)
        {
            var api = await GetApi(cancellationToken);
            // Only request.Id is forwarded to GetByUidAsync, and no other member of the request is
            // read.
            var response = await api.GetElementGroupDataService().GetByUidAsync(request.Id, cancellationToken);
            return new JsonResult(response);
        }


        /// <summary>
        /// Получить группу элементов по пользовательской метке
        /// </summary>
        /// <param name="location"></param>
        /// <param name="cancellationToken"></param>
        /// <returns></returns>
        [HttpPost("GetByLocation")]
        [Consumes("application/xml", "text/plain")]
        public async Task<ActionResult<IElementGroup>> GetByLocation(
            [FromBody] string? location,
            CancellationToken cancellationToken = default)
        {
            // The raw XML or plain-text body can bind to null. That case ends the request with
            // RequestNullException before any API object is requested.
            if (location == null)
            {
                throw new RequestNullException();
            }

            var api = await GetApi(cancellationToken);
            var response = await api.GetElementGroupDataService().GetByLocationAsync(location, cancellationToken);
            return new JsonResult(response);
        }

        /// <summary>
        /// Получить текущее местоположение группы элементов со степенями вложенности включительно до указанной
        /// </summary>
        /// <param name="request"></param>
        /// <param name="cancellationToken"></param>
        /// <returns></returns>
        [Produces("application/xml")]
        [HttpPost("GetDefaultLocation")]
        [Obsolete("Deprecated in version 24. Use /api/v1/classification-object/get-location")]
        public async Task<ActionResult<string>> GetDefaultLocation(
            IGetDefaultLocation request, CancellationToken cancellationToken)
        {
            // The route is still mapped under the Obsolete attribute and keeps calling
            // GetDefaultLocationAsync.
            var api = await GetApi(cancellationToken);
            var result = await api.GetElementGroupDataService().GetDefaultLocationAsync(request, cancellationToken);
            // Ok combined with an XML-only Produces sends the location string through XML output
            // formatting instead of JSON.
            return Ok(result);
        }

        /// <summary>
        /// Получить подгруппы группы
        /// </summary>
        /// <param name="request"></param>
        /// <param name="cancellationToken"></param>
        [HttpPost("GetByGroup")]
        public async Task<ActionResult<System.Collections.Generic.List<IElementGroup>>> GetByGroup(
            IIdentifierRequest request,
            CancellationToken cancellationToken)
        {
            var api = await GetApi(cancellationToken);
            // This returns IElementGroup items, whereas the same route in ElementController
            // returns IElement items for an identifier.
            var response = await api.GetElementGroupDataService().GetByGroupAsync(request, cancellationToken);
            return new JsonResult(response);
        }

        /// <summary>
        /// Получить группы в каталоге
        /// </summary>
        /// <param name="request"></param>
        /// <param name="cancellationToken"></param>
        [HttpPost("GetByCatalog")]
        public async Task<ActionResult<System.Collections.Generic.List<IElementGroup>>> GetByCatalog(
            IIdentifierRequest request,
            CancellationToken cancellationToken)
        {
            var api = await GetApi(cancellationToken);
            // It has the same shape as GetByGroup, but the identifier is handed to
            // GetByCatalogAsync instead.
            var response = await api.GetElementGroupDataService().GetByCatalogAsync(request, cancellationToken);
            return new JsonResult(response);
        }

        /// <summary>
        /// Получить статистику по группе
        /// </summary>
        /// <param name="request"></param>
        /// <param name="cancellationToken"></param>
        [HttpPost("GetStatistics")]
        public async Task<ActionResult<IGroupStatistics>> GetStatistics(
            IIdentifierRequest request,
            CancellationToken cancellationToken)
        {
            var api = await GetApi(cancellationToken);
            // The service builds the statistics object entirely, and the controller only
            // serializes it.
            var response = await api.GetElementGroupDataService().GetStatisticsAsync(request, cancellationToken);
            return new JsonResult(response);
        }

        /// <summary>
        /// Создать группу
        /// </summary>
        /// <param name="request"></param>
        /// <param name="cancellationToken"></param>
        [HttpPost("Create")]
        public async Task<ActionResult<IElementGroup>> Create(
            ICreateElementGroupRequest request,
            CancellationToken cancellationToken)
        {
            var api = await GetApi(cancellationToken);
            // The group returned by CreateAsync is sent back as JSON, so the client gets it in the
            // same response.
            var response = await api.GetElementGroupDataService().CreateAsync(request, cancellationToken);
            return new JsonResult(response);
        }

        /// <summary>
        /// Обновить группу
        /// </summary>
        /// <param name="request"></param>
        /// <param name="cancellationToken"></param>
        [HttpPost("Update")]
        public async Task<ActionResult<IElementGroup>> Update(
            IUpdateElementGroupRequest request,
            CancellationToken cancellationToken)
        {
            var api = await GetApi(cancellationToken);
            var response = await api.GetElementGroupDataService().UpdateAsync(request, cancellationToken);
            return new JsonResult(response);
        }

        /// <summary>
        /// Удалить группу
        /// </summary>
        /// <param name="request"></param>
        /// <param name="cancellationToken"></param>
        /// <returns></returns>
        [HttpPost("Delete")]
        public async Task<ActionResult> Delete(
            IDeleteRequest request,
            CancellationToken cancellationToken)
        {
            var api = await GetApi(cancellationToken);
            // Unlike ElementController.Delete, nothing from DeleteAsync is returned; the awaited
            // call only has to finish without an exception.
            await api.GetElementGroupDataService().DeleteAsync(request, cancellationToken);
            // An empty 200 is the only signal that the delete completed.
            return Ok();
        }
    }
}
