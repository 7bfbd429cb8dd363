using Welletec.Polynom.Web.Api.Common;
using Welletec.Polynom.Web.Api.Core.Interfaces;
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Classification;
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Links;
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Security;
using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Base;
using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.ClassificationObject;
using Welletec.Polynom.Web.Api.Data.Interfaces.Responses.ClassificationObject;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;
using Welletec.Polynom.Web.Exceptions;
using Asp.Versioning;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;

namespace Welletec.Polynom.Web.Api.V1.Data
{
    /// <summary>
    /// Version 1 of the API. The class-level Authorize means every action here needs a signed-in
    /// user unless the action opts out.
    /// </summary>
    [ApiVersion("1")]
    [Authorize]
    public class ClassificationObjectController : WebApiControllerBase
    {
        /// <summary>
        /// No state of its own. The classification data service is not injected here; every action
        /// fetches it through GetApi for the current call.
        /// </summary>
        public ClassificationObjectController(IPolynomAuthorizationService authorizationService, IServiceProvider services)
            : base(authorizationService, services)
        {
        }

        /// <summary>
        /// Сменить класс объекта классификации
        /// </summary>
        /// <param name="request">Переопределённый экземпляр интерфейса <see cref="IUpdateClassIdRequest"/></param>
        /// <param name="cancellationToken">Токен отмены задачи</param>
        /// <returns>Результат обновления</returns>
        [HttpPost("UpdateClassId")]
        [Authorize]
        public async Task<ActionResult> UpdateClassId(
            IUpdateClassIdRequest request,
            CancellationToken cancellationToken
        )
        {
            // GetApi has to finish before its data service can be reached, which is why there are
            // two awaits. The update returns nothing, so the action answers 200 with an empty
            // body.
            await (await GetApi(cancellationToken)).GetClassificationObjectDataService().UpdateClassId(request, cancellationToken);
            return Ok();
        }
        
        /// <summary>
        /// Получить информацию об объекте классификатора
        /// </summary>
        /// <param name="request"><see cref="IGetByIdRequest"/></param>
        /// <param name="cancellationToken">Токен отмены задачи</param>
        /// <returns>
        /// Информация об объекте классификатора. См. <see cref="IClassificationObject"/>
        /// </returns>
        [HttpPost("GetById")]
        public async Task<ActionResult<IClassificationObject>> GetById(IGetByIdRequest request, CancellationToken cancellationToken)
        {
            // JsonResult writes the object's runtime type straight to JSON. It skips content
            // negotiation, so the client's Accept header does not change the format.
            return new JsonResult(await (await GetApi(cancellationToken)).GetClassificationObjectDataService().GetByIdAsync(request, cancellationToken));
        }

        /// <summary>
        /// Получить информацию об объекте классификатора
        /// </summary>
        /// <param name="request">Переопределённый экземпляр интерфейса <see cref="IGetByUidRequest"/></param>
        /// <param name="cancellationToken">Токен отмены задачи</param>
        /// <returns>
        /// Информация об объекте классификатора. См. <see cref="IClassificationObject"/>
        /// </returns>
        [HttpPost("GetByUid")]
        public async Task<ActionResult<IClassificationObject>> GetByUid(IGetByUidRequest request,
            CancellationToken cancellationToken)
        {
            // Only the Id from the request is passed on. GetById passes the whole request object
            // instead.
            return new JsonResult(await (await GetApi(cancellationToken)).GetClassificationObjectDataService().GetByUidAsync(request.Id, cancellationToken));
        }
        
        /// <summary>
        /// Получить информацию об объекте классификатора
        /// </summary>
        /// <param name="location">Полный путь объекта классификатора в формате /_class.1.1/_class.1.2/_groupСsys/_inst.1:_instСsys/ </param>
        /// <param name="cancellationToken">Токен отмены задачи</param>
        /// <returns>
        /// Информация об объекте классификатора. См. <see cref="IClassificationObject"/>
        /// </returns>
        [HttpPost("GetByLocation")]
        [Consumes("application/xml", "text/plain")]
        public async Task<ActionResult<IClassificationObject>> GetByLocation([FromBody] string location, CancellationToken cancellationToken)
        {
            // The location arrives as a raw body in XML or plain text, as Consumes allows. A
            // missing body is rejected here before the API is reached. An empty string is not
            // null, so it passes this check and goes on to the service.
            if (location == null)
            {
                throw new RequestNullException();
            }
            
            // The path format is described in the location parameter above. It is passed on
            // unchanged, with no trimming or other checks here.
            return new JsonResult(await (await GetApi(cancellationToken)).GetClassificationObjectDataService().GetByLocationAsync(location, cancellationToken));
        }


        /// <summary>
        /// Уникальное наименование
        /// </summary>
        /// <param name="request"><see cref="IIdentifierRequest"/></param>
        /// <param name="cancellationToken">Токен отмены задачи</param>
        /// <returns> Уникальное наименование</returns>
        [HttpPost("GetLocation")]
        [Produces("application/xml")]
        public async Task<ActionResult<string>> GetLocation(IIdentifierRequest request, CancellationToken cancellationToken)
        {
            // The result is a plain string. Ok sends it through content negotiation, which
            // Produces limits to application/xml, so this reply is not JSON like GetById's.
            var result = await (await GetApi(cancellationToken)).GetClassificationObjectDataService().GetLocationAsync(request, cancellationToken);
            return Ok(result);
        }


        /// <summary>
        /// Получить информацию об объектах классификатора
        /// </summary>
        /// <param name="request"><see cref="IGetLocationsRequest"/></param>
        /// <param name="cancellationToken">Токен отмены задачи</param>
        /// <returns>
        /// Информация об объектах классификатора. См. <see cref="IGetLocationsResponse"/>
        /// </returns>
        [HttpPost("GetLocations")]
        public async Task<ActionResult<IGetLocationsResponse>> GetLocations(IGetLocationsRequest request, CancellationToken cancellationToken)
        {
            // Same JsonResult pattern as GetById: the response is always JSON, whatever Accept
            // says.
            return new JsonResult(await (await GetApi(cancellationToken)).GetClassificationObjectDataService().GetLocationsAsync(request, cancellationToken));
        }


        /// <summary>
        /// Получить информацию о родительских группах объекта классификатора
        /// </summary>
        /// <param name="request">
        /// <see cref="IIdentifierRequest"/>
        /// </param>
        /// <param name="cancellationToken">Токен отмены задачи</param>
        /// <returns>
        /// Список групп, содержащих объект классификатора
        /// </returns>
        [HttpPost("GetParentGroups")]
        public async Task<ActionResult<List<IClassificationObject>>> GetParentGroups(
            IIdentifierRequest request, CancellationToken cancellationToken)
        {
            // The list of groups containing the object is written as JSON exactly as the service
            // returns it.
            return new JsonResult(await (await GetApi(cancellationToken)).GetClassificationObjectDataService().GetParentGroupsAsync(request, cancellationToken));
        }

        /// <summary>
        /// Получить информацию о наборе путей по мульти-классификации
        /// </summary>
        /// <param name="request">
        /// <see cref="IIdentifierRequest"/>
        /// </param>
        /// <param name="cancellationToken">Токен отмены задачи</param>
        /// <returns>
        /// Список путей мульти-классификации объекта классификатора
        /// </returns>
        [HttpPost("GetMultiClassificationPaths")]
        public async Task<ActionResult<List<List<INamedObject>>>> GetMultiClassificationPaths(
            IIdentifierRequest request, CancellationToken cancellationToken)
        {
            // The result is one list per classification path, each an ordered list of named
            // objects. Ok leaves the format to content negotiation, unlike the JsonResult actions.
            var response = await (await GetApi(cancellationToken)).GetClassificationObjectDataService()
                .GetMultiClassificationPathsAsync(request, cancellationToken);
            return Ok(response);
        }

        /// <summary>
        /// Получить информацию мульти-классификации элемента
        /// </summary>
        /// <param name="request">
        /// <see cref="IIdentifierRequest"/>
        /// </param>
        /// <param name="cancellationToken">Токен отмены задачи</param>
        /// <returns>
        /// Информация мульти-классификации элемента. См. <see cref="ILinkedElement"/>
        /// </returns>
        [HttpPost("GetMultiClassificationElements")]
        public async Task<ActionResult<ILinkedElement>> GetMultiClassificationElements(
            IIdentifierRequest request, CancellationToken cancellationToken)
        {
            // Goes through Ok and content negotiation, so the response format depends on the
            // configured output formatters.
            var response = await (await GetApi(cancellationToken)).GetClassificationObjectDataService()
                .GetMultiClassificationElementsAsync(request, cancellationToken);
            return Ok(response);
        }

        /// <summary>
        /// Получить список прав на объект классификатора для переданного уникального наименования
        /// </summary>
        /// <param name="request"><see cref="IAccessRightsRequest"/></param>
        /// <param name="cancellationToken">Токен отмены задачи</param>
        /// <returns>Список возможных прав на объект классификатора. См. <see cref="IClassificationAccessRight"/> </returns>
        [HttpPost("GetAccessRights")]
        public async Task<ActionResult<List<IClassificationAccessRight>>> GetAccessRights(
            IAccessRightsRequest request, CancellationToken cancellationToken)
        {
            // Returns the rights on the object named in the request. Any filtering by the caller's
            // identity is left to the service.
            var result = await (await GetApi(cancellationToken)).GetClassificationObjectDataService()
                .GetAccessRightsAsync(request, cancellationToken);
            return Ok(result);
        }

    }
}
