using Welletec.Polynom.Web.Api.Common;
using Welletec.Polynom.Web.Api.Core.Interfaces;
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Classification;
using Welletec.Polynom.Web.Api.Data.Interfaces.Repository;
using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Base;
using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Viewpoint;
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Statistics;
using Asp.Versioning;
using JetBrains.Annotations;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Welletec.Polynom.Web.Exceptions;

namespace Welletec.Polynom.Web.Api.V1.Data
{
    /// <summary>
    /// Контроллер для управления группами видов объектов
    /// </summary>
    [Authorize]
    [ApiVersion("1")]
    public class ViewpointGroupController : WebApiControllerBase
    {
        #region .ctor
        /// <summary>
        /// Like the view controller, this one only forwards to the group data service obtained
        /// through GetApi. All validation and authorisation beyond [Authorize] sit behind that
        /// call.
        /// </summary>
        public ViewpointGroupController([NotNull]IPolynomAuthorizationService authorizationService, IServiceProvider services) : base(authorizationService, services)
        {
        }
        #endregion

        #region Просмотр
        /// <summary>
        /// Получить группу видов объекта по id
        /// </summary>
        /// <returns>Модель группы видов объекта по id</returns>
        [HttpPost("GetById")]
        public async Task<ActionResult<IViewpointGroup>> GetById([NotNull] IGetByIdRequest request, CancellationToken cancellationToken)
        {
            var api = await GetApi(cancellationToken);
            // The cast selects GetByIdAsync of IBaseDataService<IViewpointGroup> on the group
            // service.
            var viewpointGroup = await ((IBaseDataService<IViewpointGroup>)api.GetViewpointGroupDataService()).GetByIdAsync(request, cancellationToken);
            return new JsonResult(viewpointGroup);
        }

        /// <summary>
        /// Получить группу видов объекта по uid
        /// </summary>
        /// <returns>Модель группы видов объекта по uid</returns>
        [HttpPost("GetByUid")]
        public async Task<ActionResult<IViewpointGroup>> GetByUid([NotNull] IGetByUidRequest request, CancellationToken cancellationToken)
        {
            var api = await GetApi(cancellationToken);
            // Only request.Id reaches the service.
            var viewpointGroup = await api.GetViewpointGroupDataService().GetByUidAsync(request.Id, cancellationToken);
            return new JsonResult(viewpointGroup);
        }

		/// <summary>
		///     Получить группу видов объекта по полной строке расположения объекта
		/// </summary>
		/// <param name="location">Полная строка расположения объекта</param>
		[HttpPost("GetByLocation")]
        [Consumes("application/xml", "text/plain")]
        public async Task<ActionResult<IViewpointGroup>> GetByLocation(
            [FromBody] string location,
            CancellationToken cancellationToken = default)
        {
            // A null body is rejected before any service is resolved. An empty string still goes
            // to the lookup.
            if (location == null)
            {
                throw new RequestNullException();
            }

            var api = await GetApi(cancellationToken);
            // Location lookup is reached through the ILocateableDataService<IViewpointGroup> view
            // of the group service. Both this and the default-location action depend on that
            // interface.
            var specification =
                await ((ILocateableDataService<IViewpointGroup>)api.GetViewpointGroupDataService()).GetByLocationAsync(
                    location, cancellationToken);
            return new JsonResult(specification);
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
            // This action is Obsolete and XML-only, mirroring the view controller. It still
            // returns the string through Ok, so the XML formatter writes it.
            var api = await GetApi(cancellationToken);
            var specification =
                await ((ILocateableDataService<IViewpointGroup>)api.GetViewpointGroupDataService())
                .GetDefaultLocationAsync(request, cancellationToken);
            return Ok(specification);
        }


		/// <summary>
		/// Получить группы видов объекта, входящие в другую группу видов объекта по id родительской группы видов объекта
		/// </summary>
		/// <param name="request">Запрос на получение группы видов объекта, входящих в родительскую группу видов объекта</param>
		/// <param name="cancellationToken">Токен отмены операции</param>
		/// <returns>Коллекция групп видов объекта, входящих в родительскую группу видов объекта</returns>
		[HttpPost("GetByGroup")]
        public async Task<ActionResult<List<IViewpointGroup>>> GetByGroup([NotNull] IGetByIdRequest request, CancellationToken cancellationToken)
        {
            var api = await GetApi(cancellationToken);
            // The id in the request is the parent group. The result holds child groups only, not
            // the views in them.
            var viewpointGroups = await api.GetViewpointGroupDataService().GetByGroupAsync(request, cancellationToken);
            return new JsonResult(viewpointGroups);
        }

        /// <summary>
        /// Получить группы видов объекта каталога по id каталога
        /// </summary>
        /// <param name="request">Запрос на получение групп видов объекта каталога</param>
        /// <param name="cancellationToken">Токен отмены операции</param>
        /// <returns>Коллекция групп видов объекта каталога</returns>
        [HttpPost("GetByCatalog")]
        public async Task<ActionResult<List<IViewpointGroup>>> GetByCatalog([NotNull] IGetByIdRequest request, CancellationToken cancellationToken)
        {
            var api = await GetApi(cancellationToken);
            var viewpointGroups = await api.GetViewpointGroupDataService().GetByCatalogAsync(request, cancellationToken);
            return new JsonResult(viewpointGroups);
        }

		/// <summary>
		///     Получить статистику группы видов объекта
		/// </summary>
		/// <returns>Статистика группы видов объекта</returns>
		[HttpPost("GetStatistics")]
		public async Task<ActionResult<IGroupStatistics>> GetStatistics([NotNull] IIdentifierRequest request, CancellationToken cancellationToken)
		{
			var api = await GetApi(cancellationToken);
			var group = await api.GetViewpointGroupDataService().GetStatisticsAsync(request, cancellationToken);
			// Statistics are returned as JSON via JsonResult, regardless of the Accept header.
			return new JsonResult(group);
		}

        #endregion

        #region Создание/удаление

        /// <summary>
        /// Создать группу видов объекта
        /// </summary>
        /// <param name="request">Запрос на создание группы видов объекта</param>
        /// <param name="cancellationToken">Токен отмены операции</param>
        /// <returns>Созданная группа видов объекта</returns>
        [HttpPost("Create")]
        public async Task<ActionResult<IViewpointGroup>> Create([NotNull] ICreateViewpointGroupRequest request, CancellationToken cancellationToken)
        {
            var api = await GetApi(cancellationToken);
            var viewpointGroup = await api.GetViewpointGroupDataService().CreateAsync(request, cancellationToken);
            return new JsonResult(viewpointGroup);
        }
        
        /// <summary>
        /// Обновить группу видов объекта
        /// </summary>
        /// <param name="request">Запрос на обновление группы видов объекта</param>
        /// <param name="cancellationToken">Токен отмены операции</param>
        /// <returns>Обновленная группа видов объекта</returns>
        [HttpPost("Update")]
        public async Task<ActionResult<IViewpointGroup>> Update([NotNull] IUpdateViewpointGroupRequest request, CancellationToken cancellationToken)
        {
            var api = await GetApi(cancellationToken);
            var viewpointGroup = await api.GetViewpointGroupDataService().UpdateAsync(request, cancellationToken);
            return new JsonResult(viewpointGroup);
        }
        
        /// <summary>
        /// Удаление группы видов объекта
        /// </summary>
        /// <param name="request">Запрос на удаление группы видов объекта</param>
        /// <param name="cancellationToken">Токен отмены операции</param>
        [HttpPost("Delete")]
        public async Task<ActionResult> Delete([NotNull] IDeleteRequest request, CancellationToken cancellationToken)
        {
            var api = await GetApi(cancellationToken);
            // The action returns 200 with no body. Whether child groups or views block deletion is
            // decided by the service.
            await api.GetViewpointGroupDataService().DeleteAsync(request, cancellationToken);
            return Ok();
        }
        #endregion
    }
}
