/*
 * Exposes element operations as authorized, version 1 HTTP POST actions, and each one forwards its
 * bound request to the element data service. Every action runs the same steps in order: await
 * GetApi with the request token, ask the result for its element data service, await one service
 * call, then build the reply. The controller holds no fields of its own, so actions share nothing
 * beyond what the base class supplies. Most reads reply through JsonResult, which always writes
 * JSON. The template, constructor location, catalog location, serial number and default location
 * actions use Ok instead, and content negotiation picks their body format.
 */
using Welletec.Polynom.Web.Api.Common;
using Welletec.Polynom.Web.Api.Core.Interfaces;
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Classification;
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Links;
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.PropertyOwners.Container;
using Welletec.Polynom.Web.Api.Data.Interfaces.Repository;
using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Base;
using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Element;
using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Identifiers;
using Welletec.Polynom.Web.Api.Data.Interfaces.Responses;
using Welletec.Polynom.Web.Api.Data.Interfaces.Responses.Identifiers;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;
using Welletec.Polynom.Web.Exceptions;

using Asp.Versioning;

using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;

namespace Welletec.Polynom.Web.Api.V1.Data
{
    /// <summary>
    /// Контроллер элементов
    /// </summary>
    [Authorize]
    [ApiVersion("1")]
    public class ElementController :
          WebApiControllerBase
    {
        /// <summary>
        /// Конструктор контроллера элементов
        /// </summary>
        /// <param name="authorizationService"></param>
        /// <param name="services"></param>
        public ElementController(
            IPolynomAuthorizationService authorizationService,
            IServiceProvider services)
            : base(authorizationService, services)
        { }

        /// <summary>
        /// Получить элемент по образцу
        /// </summary>
        /// <param name="request"></param>
        /// <param name="cancellationToken"></param>
        /// <returns></returns>
        [HttpPost("GetTemplate")]
        public async Task<ActionResult<IPropertyOwnerContainer>> GetTemplate(
            IGetTemplateRequest request,
            CancellationToken cancellationToken)
        {
            // The API object has to be awaited first because the data service is reached only
            // through it, and this token goes to each awaited step of the action.
            var api = await GetApi(cancellationToken);
            // No field of request is inspected here; it goes to GetTemplateAsync unchanged.
            var response = await api.GetElementDataService().GetTemplateAsync(request, cancellationToken);
            // Ok wraps the container in a 200 result whose format follows content negotiation,
            // unlike the JsonResult used by GetById below.
            return Ok(response);
        }

        /// <summary>
        /// Получить элемент по идентификатору в базе данных
        /// </summary>
        /// <param name="request"></param>
        /// <param name="cancellationToken"></param>
        [HttpPost("GetById")]
        public async Task<ActionResult<IElement>> GetById(
            IGetByIdRequest request,
            CancellationToken cancellationToken)
        {
            var api = await GetApi(cancellationToken);
            var response = await api.GetElementDataService().GetByIdAsync(request, cancellationToken);
            // JsonResult converts implicitly to ActionResult<IElement>, so the type argument only
            // describes the response for metadata. The body is serialized as JSON whatever the
            // Accept header asks for.
            return new JsonResult(response);
        }

        /// <summary>
        /// Получить элемент по UID
        /// </summary>
        /// <param name="request"></param>
        /// <param name="cancellationToken"></param>
        /// <returns></returns>
        [HttpPost("GetByUid")]
        public async Task<ActionResult<IElement>> GetByUid(
            IGetByUidRequest request,
            CancellationToken cancellationToken)
        {
            var api = await GetApi(cancellationToken);
            // Unlike GetById, only request.Id reaches the service, so no other member of
            // IGetByUidRequest affects this action.
            var response = await api.GetElementDataService().GetByUidAsync(request.Id, cancellationToken);
            return new JsonResult(response);
        }


        /// <summary>
        /// Получить элемент по попользовательской метке
        /// </summary>
        /// <param name="location"></param>
        /// <param name="cancellationToken"></param>
        /// <returns></returns>
        [HttpPost("GetByLocation")]
        [Consumes("application/xml", "text/plain")]
        public async Task<ActionResult<IElement>> GetByLocation(
            [FromBody] string? location,
            CancellationToken cancellationToken = default)
        {
            // The body is bound as a raw string through the XML or plain-text formats allowed by
            // Consumes. When binding leaves it null, the action stops here before any API object
            // is requested.
            if (location == null)
            {
                // The exception propagates out of the action instead of the action building a
                // result itself.
                throw new RequestNullException();
            }

            var api = await GetApi(cancellationToken);
            // Past the null check, location is known to be non-null and is passed on as a plain
            // string.
            var response = await api.GetElementDataService().GetByLocationAsync(location, cancellationToken);
            return new JsonResult(response);
        }


        /// <summary>
        /// Получить доп. метки объекта
        /// </summary>
        /// <param name="request"></param>
        /// <param name="cancellationToken"></param>
        /// <returns></returns>
        [HttpPost("GetExtraLocations")]
        public async Task<ActionResult<IGetExtraLocationsResponse>> GetExtraLocations(
            IIdentifierRequest request,
            CancellationToken cancellationToken)
        {
            var api = await GetApi(cancellationToken);
            var result = await api.GetElementDataService().GetExtraLocationsAsync(request, cancellationToken);
            // The extra locations response is serialized as JSON exactly as the service returned
            // it.
            return new JsonResult(result);
        }


        /// <summary>
        /// Обновить доп. метки объекта
        /// </summary>
        /// <param name="request"></param>
        /// <param name="cancellationToken"></param>
        /// <returns></returns>
        [HttpPost("UpdateExtraLocations")]
        public async Task<ActionResult> UpdateExtraLocations(
            IUpdateExtraLocationsRequest request,
            CancellationToken cancellationToken)
        {
            var api = await GetApi(cancellationToken);
            // The update is awaited to completion before the reply is built, so an exception from
            // the service surfaces instead of a 200.
            await api.GetElementDataService().UpdateExtraLocations(request, cancellationToken);
            // Ok without a value gives an empty 200 response, and nothing about the stored
            // locations is echoed back.
            return Ok();
        }


        /// <summary>
        /// Получить метку в конструкторе
        /// </summary>
        /// <param name="request"></param>
        /// <param name="cancellationToken"></param>
        /// <returns></returns>
        [HttpPost("GetBoLocation")]
        public async Task<ActionResult<string>> GetBoLocation(
            IIdentifierRequest request,
            CancellationToken cancellationToken)
        {
            var api = await GetApi(cancellationToken);
            var response = await api.GetElementDataService().GetBoLocationAsync(request, cancellationToken);
            // Because a string is passed to Ok, negotiation with the client decides its body
            // format rather than JSON being forced.
            return Ok(response);
        }

        /// <summary>
        /// Получить метку в каталоге
        /// </summary>
        /// <param name="request"></param>
        /// <param name="cancellationToken"></param>
        /// <returns></returns>
        [HttpPost("GetKkLocation")]
        public async Task<ActionResult<string?>> GetKkLocation(
            IIdentifierRequest request,
            CancellationToken cancellationToken)
        {
            var api = await GetApi(cancellationToken);
            var response = await api.GetElementDataService().GetKkLocationAsync(request, cancellationToken);
            // The declared type is string?, so the service result may be null. With the default
            // output formatters, Ok with a null value is written as 204 No Content.
            return Ok(response);
        }

        /// <summary>
        /// Получить серийный номер непривязанного элемента
        /// </summary>
        /// <param name="request"></param>
        /// <param name="cancellationToken"></param>
        /// <returns></returns>
        [HttpPost("GetSerialNumbers")]
        public async Task<ActionResult<ISerialNumbersResponse>> GetSerialNumbers(
            IIdentifierRequest request,
            CancellationToken cancellationToken)
        {
            var api = await GetApi(cancellationToken);
            var response = await api.GetElementDataService().GetSerialNumbers(request, cancellationToken);
            // The serial number method has no Async suffix but is still awaited like the other
            // service calls.
            return Ok(response);
        }

        /// <summary>
        /// Обновить серийные номера непривязанного элемента
        /// </summary>
        /// <param name="request"></param>
        /// <param name="cancellationToken"></param>
        /// <returns></returns>
        [HttpPost("UpdateSerialNumbers")]
        public async Task<ActionResult> UpdateSerialNumbers(
            IUpdateSerialNumbersRequest request,
            CancellationToken cancellationToken)
        {
            var api = await GetApi(cancellationToken);
            // Like UpdateExtraLocations, the write is awaited and then answered with an empty 200.
            await api.GetElementDataService().UpdateSerialNumbers(request, cancellationToken);
            return Ok();
        }

        /// <summary>
        /// Получить текущее местоположение элемента со степенями вложенности включительно до указанной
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
            // The Obsolete attribute does not disable the action; the route is still mapped and
            // keeps calling GetDefaultLocationAsync.
            var api = await GetApi(cancellationToken);
            var result = await api.GetElementDataService().GetDefaultLocationAsync(request, cancellationToken);
            // Produces limits the negotiated format of this Ok result to XML, so the location
            // string goes through XML output formatting instead of JSON.
            return Ok(result);
        }

        /// <summary>
        /// Получить элементы по группе
        /// </summary>
        /// <param name="request"></param>
        /// <param name="cancellationToken"></param>
        [HttpPost("GetByGroup")]
        public async Task<ActionResult<System.Collections.Generic.List<IElement>>> GetByGroup(
            IIdentifierRequest request,
            CancellationToken cancellationToken)
        {
            var api = await GetApi(cancellationToken);
            var response = await api.GetElementDataService().GetByGroupAsync(request, cancellationToken);
            // The list comes back as JSON exactly as the service built it, with no paging or
            // filtering in the controller.
            return new JsonResult(response);
        }

        /// <summary>
        /// Получить элементы по документу
        /// </summary>
        /// <param name="request"></param>
        /// <param name="cancellationToken"></param>
        /// <returns></returns>
        [HttpPost("GetByDocument")]
        public async Task<ActionResult<System.Collections.Generic.List<IElement>>> GetByDocument(
            IIdentifierRequest request,
            CancellationToken cancellationToken)
        {
            var api = await GetApi(cancellationToken);
            var response = await api.GetElementDataService().GetByDocumentAsync(request, cancellationToken);
            return new JsonResult(response);
        }

        /// <summary>
        /// Получить элементы по точке зрения
        /// </summary>
        /// <param name="request"></param>
        /// <param name="cancellationToken"></param>
        /// <returns></returns>
        [HttpPost("GetByViewpoint")]
        public async Task<ActionResult<System.Collections.Generic.List<IElement>>> GetByViewpoint(
            IIdentifierRequest request,
            CancellationToken cancellationToken)
        {
            var api = await GetApi(cancellationToken);
            var response = await api.GetElementDataService().GetByViewpointAsync(request, cancellationToken);
            return new JsonResult(response);
        }

        /// <summary>
        /// Получить определение конечного объекта связи объекта для сортировки материалов
        /// </summary>
        /// <param name="request"></param>
        /// <param name="cancellationToken"></param>
        [HttpPost("GetLinkDefEndForSortMat")]
        public async Task<ActionResult<ILinkDefinitionEnd?>> GetLinkDefEndForSortMat(
            IIdentifierRequest request,
            CancellationToken cancellationToken)
        {
            var api = await GetApi(cancellationToken);
            var response = await api.GetElementDataService().GetLinkDefEndForSortMat(request, cancellationToken);
            // The declared type allows null, and JsonResult writes a null value as a JSON body
            // rather than the 204 that the Ok-based actions give.
            return new JsonResult(response);
        }


        /// <summary>
        /// Получить метки сущностей по идентификаторам
        /// </summary>
        /// <param name="request"></param>
        /// <param name="cancellationToken"></param>
        /// <returns></returns>
        [HttpPost("GetLinkedElementsLocations")]
        public async Task<ActionResult<System.Collections.Generic.List<string>>> GetLinkedElementsLocations(
            IGetLinkedElementsLocationsRequest request,
            CancellationToken cancellationToken)
        {
            var api = await GetApi(cancellationToken);
            var response = await api.GetElementDataService().GetLinkedElementsLocationsAsync(request, cancellationToken);
            // Only location strings are returned, not the linked entities themselves.
            return new JsonResult(response);
        }

        /// <summary>
        /// Привязать объекты замера к точке зрения
        /// </summary>
        /// <param name="request"></param>
        /// <param name="cancellationToken"></param>
        /// <returns></returns>
        [HttpPost("LinkElementsToViewpoint")]
        public async Task<ActionResult<System.Collections.Generic.List<IElement>>> LinkElementsToViewpoint(
            ILinkElementsToViewpointRequest request,
            CancellationToken cancellationToken)
        {
            var api = await GetApi(cancellationToken);
            var response = await api.GetElementDataService().LinkElementsToViewpointAsync(request, cancellationToken);
            // The list returned by the link operation is sent back as JSON, so a client sees the
            // outcome without a second read.
            return new JsonResult(response);
        }

        /// <summary>
        /// Открепить объекты замера от точки зрения
        /// </summary>
        /// <param name="request"></param>
        /// <param name="cancellationToken"></param>
        /// <returns></returns>
        [HttpPost("UnlinkElementsFromViewpoint")]
        public async Task<ActionResult<System.Collections.Generic.List<IElement>>> UnlinkElementsFromViewpoint(
            IUnlinkElementsFromViewpointRequest request,
            CancellationToken cancellationToken)
        {
            var api = await GetApi(cancellationToken);
            // The service method name is singular while the route and request type are plural. It
            // still receives the whole request, and its list result is returned unchanged.
            var response = await api.GetElementDataService().UnlinkElementFromViewpointAsync(request, cancellationToken);
            return new JsonResult(response);
        }

        /// <summary>
        /// Создать элемент
        /// </summary>
        /// <param name="request"></param>
        /// <param name="cancellationToken"></param>
        [HttpPost("Create")]
        public async Task<ActionResult<IElement>> Create(
            ICreateElementRequest request,
            CancellationToken cancellationToken)
        {
            var api = await GetApi(cancellationToken);
            // This is separate from CreateWithValues, which sends its own request type to
            // CreateWithValuesAsync.
            var response = await api.GetElementDataService().CreateAsync(request, cancellationToken);
            return new JsonResult(response);
        }


        /// <summary>
        /// Создать элемент с наначением полей
        /// </summary>
        /// <param name="request"></param>
        /// <param name="cancellationToken"></param>
        [HttpPost("CreateWithValues")]
        public async Task<ActionResult<IElement>> CreateWithValues(
            ICreateElementWithValuesRequest request,
            CancellationToken cancellationToken)
        {
            var api = await GetApi(cancellationToken);
            var response = await api.GetElementDataService().CreateWithValuesAsync(request, cancellationToken);
            return new JsonResult(response);
        }


        /// <summary>
        /// Обновить элемент
        /// </summary>
        /// <param name="request"></param>
        /// <param name="cancellationToken"></param>
        [HttpPost("Update")]
        public async Task<ActionResult<IDocument>> Update(
            IUpdateElementRequest request,
            CancellationToken cancellationToken = default
            )
        {
            var api = await GetApi(cancellationToken);
            // The token parameter has a default, but MVC binds the request-aborted token to it, so
            // the default applies only when the method is called directly.
            var response = await api.GetElementDataService().UpdateAsync(request, cancellationToken);
            return new JsonResult(response);
        }

        /// <summary>
        /// Удалить элемент
        /// </summary>
        /// <param name="request"></param>
        /// <param name="cancellationToken"></param>
        /// <returns></returns>
        [HttpPost("Delete")]
        public async Task<ActionResult<System.Collections.Generic.List<IIdentifiableObject>>> Delete(
            IDeleteElementRequest request,
            CancellationToken cancellationToken)
        {
            var api = await GetApi(cancellationToken);
            // The service returns a list of identifiable objects for a single delete request, and
            // it is sent back as JSON.
            var response = await api.GetElementDataService().DeleteAsync(request, cancellationToken);
            return new JsonResult(response);
        }

        /// <summary>
        /// Удалить группу элементов
        /// </summary>
        /// <param name="request"></param>
        /// <param name="cancellationToken"></param>
        /// <returns></returns>
        [HttpPost("DeleteMany")]
        public async Task<ActionResult<IDeleteManyElementsResponse>> DeleteMany(
            IDeleteManyElementsRequest request,
            CancellationToken cancellationToken)
        {
            var api = await GetApi(cancellationToken);
            // The bulk delete is one service call, so any splitting or batching of the element set
            // is left to DeleteManyAsync.
            var response = await api.GetElementDataService().DeleteManyAsync(request, cancellationToken);
            return new JsonResult(response);
        }
    }
}
