using Welletec.Polynom.Web.Api.Common;
using Welletec.Polynom.Web.Api.Core.Interfaces;
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Classification;
using Welletec.Polynom.Web.Api.Data.Interfaces.Repository;
using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Base;
using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Identifiers;
using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Viewpoint;
using Welletec.Polynom.Web.Api.Data.Interfaces.Responses;
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.PropertyOwners;
using Asp.Versioning;
using JetBrains.Annotations;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Welletec.Polynom.Web.Api.Data.Models.Classification;
using Welletec.Polynom.Web.Exceptions;

namespace Welletec.Polynom.Web.Api.V1.Data
{
    /// <summary>
    ///     Контроллер для управления видами объектов
    /// </summary>
    [Authorize]
    [ApiVersion("1")]
    public class ViewpointController : WebApiControllerBase
    {
        #region .ctor
        /// <summary>
        /// Both controllers expose every action as POST, so reads as well as writes take their
        /// arguments in the request body rather than the query string.
        /// </summary>
        public ViewpointController([NotNull]IPolynomAuthorizationService authorizationService, IServiceProvider services) 
            : base(authorizationService, services)
        {
        }
        #endregion

        /// <summary>
        ///     Получить шаблон карточки свойств вида объекта
        /// </summary>
        /// <returns>Шаблон владельца свойств вида объекта</returns>
		[HttpPost("GetTemplate")]
        public async Task<ActionResult<IPropertyOwnerResponse>> GetTemplate([NotNull] IIdentifierRequest request,
            CancellationToken cancellationToken)
        {
            // Every action first resolves the API object with the caller's token and fetches its
            // data service from it. The service is never stored on the controller, so each request
            // gets whatever GetApi returns at that moment.
            var api = await GetApi(cancellationToken);
            var response = await api.GetViewpointDataService().GetTemplateAsync(request, cancellationToken);
            // This returns Ok(response) and not JsonResult. The result therefore goes through MVC
            // content negotiation, unlike the JsonResult actions, which always write JSON.
            return Ok(response);
        }

        #region Просмотр

        /// <summary>
        ///     Получить вид объекта по id
        /// </summary>
        /// <returns>Модель вида объекта по id</returns>
        [HttpPost("GetById")]
        public async Task<ActionResult<IViewpoint>> GetById([NotNull] IGetByIdRequest request, CancellationToken cancellationToken)
        {
            var api = await GetApi(cancellationToken);
            // The cast picks the GetByIdAsync of IBaseDataService<IViewpoint>. Removing it could
            // bind to a different overload or fail to compile if the service has several
            // GetByIdAsync members.
            var viewpoint = await ((IBaseDataService<IViewpoint>)api.GetViewpointDataService()).GetByIdAsync(request, cancellationToken);
            return new JsonResult(viewpoint);
        }

        /// <summary>
        ///     Получить вид объекта по uid
        /// </summary>
        /// <returns>Модель вида объекта по uid</returns>
        [HttpPost("GetByUid")]
        public async Task<ActionResult<IViewpoint>> GetByUid([NotNull] IGetByUidRequest request, CancellationToken cancellationToken)
        {
            var api = await GetApi(cancellationToken);
            // Only request.Id is passed on, so any other fields of the uid request are ignored by
            // this endpoint.
            var viewpoint = await api.GetViewpointDataService().GetByUidAsync(request.Id, cancellationToken);
            return new JsonResult(viewpoint);
        }

		/// <summary>
		///     Получить вид объекта по полной строке расположения объекта
		/// </summary>
		/// <param name="location">Полная строка расположения объекта</param>
		[HttpPost("GetByLocation")]
        [Consumes("application/xml", "text/plain")]
        public async Task<ActionResult<Viewpoint>> GetByLocation([FromBody] string location, CancellationToken cancellationToken = default)
        {
            // A missing body binds to null here. Rejecting it before GetApi means a bad request
            // never opens a data service. An empty string is not null, so it passes this check and
            // goes to the lookup.
            if (location == null)
            {
                throw new RequestNullException();
            }

            var api = await GetApi(cancellationToken);
            // The lookup goes through the ILocateableDataService<IViewpoint> view of the service.
            // A change to that interface or its generic argument therefore changes this endpoint.
            // The action is declared to return Viewpoint but wraps the IViewpoint result in
            // JsonResult, so the declared type is not what gets serialised.
            var specification =
                await ((ILocateableDataService<IViewpoint>)api.GetViewpointDataService()).GetByLocationAsync(location,
                    cancellationToken);
            return new JsonResult(specification);
        }

        /// <summary>
        ///  Получить путь объекта журнала компонентов
        /// </summary>
        /// <param name="request">Запрос на получение пути объекта журнала компонентов</param>
        /// <param name="cancellationToken">Объект <see cref="CancellationToken"/> для передачи уведомления об отмене операции</param>
        /// <returns>Путь объекта журнала компонентов</returns>
        /// <response code="200">Путь объекта журнала компонентов</response>
        [HttpPost("GetKkLocation")]
        public async Task<ActionResult<string>> GetKkLocation([NotNull] IIdentifierRequest request,
            CancellationToken cancellationToken)
        {
            var api = await GetApi(cancellationToken);
            var specification =
                await api.GetViewpointDataService().GetKkLocationAsync(request, cancellationToken);
            return Ok(specification);
        }

        /// <summary>
        /// Получить путь местонахождения по умолчанию
        /// </summary>
        /// <param name="request">Запрос на получение сведений о местонахождении по умолчанию</param>
        /// <returns>Путь местонахождения по умолчанию</returns>
        [HttpPost("GetDefaultLocation")]
        [Produces("application/xml")]
        [Obsolete("Deprecated in version 24. Use /api/v1/classification-object/get-location")]
        public async Task<ActionResult<string>> GetDefaultLocation(IGetDefaultLocation request, CancellationToken cancellationToken)
        {
            // This action is marked Obsolete and produces XML. Callers are meant to move to the
            // classification-object location endpoint, and the string result is formatted by the
            // XML output formatter.
            var api = await GetApi(cancellationToken);
            var specification =
                await ((ILocateableDataService<IViewpoint>)api.GetViewpointDataService()).GetDefaultLocationAsync(
                    request,
                    cancellationToken);
            return Ok(specification);
        }

		/// <summary>
		///     Получить серийные номера 
		/// </summary>
		/// <returns>Модель серийных номеров</returns>
		[HttpPost("GetSerialNumbers")]
		public async Task<ActionResult<ISerialNumbersResponse>> GetSerialNumbers([NotNull] IIdentifierRequest request,
			CancellationToken cancellationToken)
		{
			var api = await GetApi(cancellationToken);
			// Reading and updating serial numbers use methods without the Async suffix but are
			// still awaited, so both stay asynchronous.
			var specification = await api.GetViewpointDataService().GetSerialNumbers(request, cancellationToken);
			return Ok(specification);
		}

		/// <summary>
		///     Обновление серийных номеров
		/// </summary>
		/// <returns>200</returns>
		[HttpPost("UpdateSerialNumbers")]
		public async Task<ActionResult> UpdateSerialNumbers(IUpdateSerialNumbersRequest request,
			CancellationToken cancellationToken)
		{
			var api = await GetApi(cancellationToken);
			// Nothing is returned beyond 200. A caller that needs the updated values must call
			// GetSerialNumbers again.
			await api.GetViewpointDataService().UpdateSerialNumbers(request, cancellationToken);
			return Ok();
		}

        /// <summary>
        /// Получение видов объекта входящих в группу по идентификатору группы
        /// </summary>
        /// <param name="request">Запрос</param>
        /// <param name="cancellationToken">Токен отмены</param>
        /// <returns>Виды объекта, принадлежащих группе</returns>
        [HttpPost("GetByGroup")]
        public async Task<ActionResult<List<IViewpoint>>> GetByGroup([NotNull] IIdentifierRequest request, CancellationToken cancellationToken)
        {
            var api = await GetApi(cancellationToken);
            var viewpoints = await api.GetViewpointDataService().GetByGroupAsync(request, cancellationToken);
            return new JsonResult(viewpoints);
        }

        /// <summary>
        /// Получение видов объекта по id элемента
        /// </summary>
        /// <param name="request">Запрос</param>
        /// <param name="cancellationToken">Токен отмены</param>
        /// <returns>Виды объекта, принадлежащие элементу</returns>
        [HttpPost("GetByElement")]
        public async Task<ActionResult<List<IViewpoint>>> GetByElement([NotNull] IGetByIdRequest request, CancellationToken cancellationToken)
        {
            var api = await GetApi(cancellationToken);
            var viewpoints = await api.GetViewpointDataService().GetByElementAsync(request, cancellationToken);
            return new JsonResult(viewpoints);
        }

        /// <summary>
        /// Получение использований по id вида объекта
        /// </summary>
        /// <param name="request">Запрос</param>
        /// <param name="cancellationToken">Токен отмены</param>
        /// <returns>Использования вида объекта</returns>
        [HttpPost("GetUsages")]
        public async Task<ActionResult<List<IClassificationObject>>> GetUsages([NotNull]IIdentifierRequest request, CancellationToken cancellationToken)
        {
            var api = await GetApi(cancellationToken);
            var usages = await api.GetViewpointDataService().GetUsages(request, cancellationToken);
            return new JsonResult(usages);
        }
        #endregion

        #region Объединение

        /// <summary>
        /// Связать виды объекта с элементом
        /// </summary>
        /// <param name="request">Запрос для связывания вида объекта с элементом</param>
        /// <param name="cancellationToken">Токен отмены</param>
        /// <returns>Связанные виды объекта, принадлежащие элементу</returns>
        [HttpPost("LinkViewpointsToElement")]
        public async Task<ActionResult<List<IViewpoint>>> LinkViewpointsToElement(
            [NotNull] ILinkViewpointsToElementRequest request, CancellationToken cancellationToken)
        {
            var api = await GetApi(cancellationToken);
            // The result of link and unlink is the list of views returned by the service, not
            // usages, despite the variable name. The endpoint passes it through unchanged.
            var usages =
                await api.GetViewpointDataService().LinkViewpointsToElementAsync(request, cancellationToken);
            return new JsonResult(usages);
        }

        /// <summary>
        /// Отвязать виды объекта от элемента
        /// </summary>
        /// <param name="request">Запрос для отвязывания вида объекта к элементу</param>
        /// <param name="cancellationToken">Токен отмены</param>
        /// <returns>Не связанные виды объекта, принадлежащие элементу</returns>
        [HttpPost("UnlinkViewpointsFromElement")]
        public async Task<ActionResult<List<IViewpoint>>> UnlinkViewpointsFromElement(
            [NotNull] IUnlinkViewpointsFromElementRequest request, CancellationToken cancellationToken)
        {
            var api = await GetApi(cancellationToken);
            var usages =
                await api.GetViewpointDataService().UnlinkViewpointsFromElementAsync(request, cancellationToken);
            return new JsonResult(usages);
        }

        #endregion

        #region Изменение/удаление

        /// <summary>
        /// Создать вид объекта
        /// </summary>
        /// <param name="request">Запрос на создание вида объекта</param>
        /// <param name="cancellationToken">Токен отмены операции</param>
        /// <returns>Созданный вид объекта</returns>
        [HttpPost("Create")]
        public async Task<ActionResult<IViewpoint>> Create([NotNull] ICreateViewpointRequest request, CancellationToken cancellationToken)
        {
            var api = await GetApi(cancellationToken);
            var viewpoint = await api.GetViewpointDataService().CreateAsync(request, cancellationToken);
            return new JsonResult(viewpoint);
        }
        
        /// <summary>
        /// Создать вид объекта с проперти
        /// </summary>
        /// <param name="request">Запрос на создание вида объекта с проперти</param>
        /// <param name="cancellationToken">Токен отмены операции</param>
        /// <returns>Созданный вид объекта</returns>
        [HttpPost("CreateWithValues")]
        public async Task<ActionResult<IViewpoint>> CreateWithValues([NotNull] ICreateViewpointWithValuesRequest request, CancellationToken cancellationToken)
        {
            var api = await GetApi(cancellationToken);
            // This differs from Create only in the request type, which also carries property
            // values. Both go straight to the service with no checks in the controller.
            var viewpoint = await api.GetViewpointDataService().CreateWithValuesAsync(request, cancellationToken);
            return new JsonResult(viewpoint);
        }

        /// <summary>
        ///     Обновить вид объекта
        /// </summary>
        /// <param name="request">Запрос на обновление вида объекта</param>
        /// <returns>Обновленный вид объекта</returns>
        [HttpPost("Update")]
        public async Task<ActionResult<IViewpoint>> Update([NotNull] IUpdateViewpointRequest request, CancellationToken cancellationToken = default)
        {
            var api = await GetApi(cancellationToken);
            var specification = await api.GetViewpointDataService().UpdateAsync(request, cancellationToken);
            return new JsonResult(specification);
        }

        /// <summary>
        /// Удаление вида объекта
        /// </summary>
        /// <param name="request">Запрос на удаление вида объекта</param>
        /// <param name="cancellationToken">Токен отмены операции</param>
        /// <returns>Http-ответ 200</returns>
        [HttpPost("Delete")]
        public async Task<ActionResult> Delete([NotNull] IDeleteRequest request, CancellationToken cancellationToken)
        {
            var api = await GetApi(cancellationToken);
            // Single delete returns a bare 200. Any failure shows up only as an exception from the
            // service.
            await api.GetViewpointDataService().DeleteAsync(request, cancellationToken);
            return Ok();
        }

        /// <summary>
        /// Удаление множества видов объекта
        /// </summary>
        /// <param name="request">Запрос удаления множества видов объекта</param>
        /// <param name="cancellationToken">Токен отмены операции</param>
        /// <returns>Объект с идентификаторами удаленных и неудаленных видов объекта</returns>
        [HttpPost("DeleteMany")]
        public async Task<ActionResult<IDeleteManyResponse>> DeleteMany([NotNull] IDeleteManyRequest request, CancellationToken cancellationToken)
        {
            var api = await GetApi(cancellationToken);
            // A bulk delete can partly succeed. The response lists removed and kept ids, and 200
            // is returned either way, so callers must inspect the response.
            var response = await api.GetViewpointDataService().DeleteManyAsync(request, cancellationToken);
            return new JsonResult(response);
        }

        #endregion
    }
}
