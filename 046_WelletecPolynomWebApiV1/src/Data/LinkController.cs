using Welletec.Polynom.Web.Api.Common;
using Welletec.Polynom.Web.Api.Core.Interfaces;
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Links;
using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Base;
using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Link;
using Asp.Versioning;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;

namespace Welletec.Polynom.Web.Api.V1.Data
{
    /// <summary>
    /// API для работы с данными связей сущности
    /// </summary>
    /// <remarks>
    /// Конструктор по умолчанию
    /// </remarks>   
    [ApiVersion("1")]
    [Authorize]
    public class LinkController(IPolynomAuthorizationService authorizationService, IServiceProvider services) : WebApiControllerBase(authorizationService, services)
    {       
        /// <summary>
        /// Получить сущность по ID
        /// </summary>
        /// <param name="request">Запрос на получение сущности по ID</param>
        /// <param name="cancellationToken">Токен отмены</param>
        /// <returns>Связь</returns>
        [HttpPost("GetById")]
        public async Task<ActionResult<ILink>> GetById(IGetByIdRequest request, CancellationToken cancellationToken)
            => new JsonResult(await ((await GetApi(cancellationToken)).GetLinkDataService().GetByIdAsync(request, cancellationToken)));

        /// <summary>
        /// Получить список связей сущности по ID элемента
        /// </summary>
        /// <param name="request">Запрос получения связей элемента</param>
        /// <param name="cancellationToken">Токен отмены</param>
        /// <returns>Список связей</returns>
        [HttpPost("GetByElement")]
        public async Task<ActionResult<List<ILink>>> GetByElement(IIdentifierRequest request, CancellationToken cancellationToken)
            => new JsonResult(await ((await GetApi(cancellationToken)).GetLinkDataService().GetByElementAsync(request, cancellationToken)));

        /// <summary>
        /// Получить элементы привязанные к связи
        /// </summary>
        /// <param name="request">Запрос на получение связанных элементов</param>
        /// <param name="cancellationToken">Токен отмены</param>
        [HttpPost("GetLinkedElements")]
        public async Task<ActionResult<List<ILinkedElement>>> GetLinkedElements(ILinkedElementsRequest request, CancellationToken cancellationToken)
            => new JsonResult(await ((await GetApi(cancellationToken)).GetLinkDataService().GetLinkedElementsAsync(request, cancellationToken)));
    }
}
