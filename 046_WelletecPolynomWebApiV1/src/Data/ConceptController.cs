using Welletec.Polynom.Web.Api.Common;
using Welletec.Polynom.Web.Api.Core.Interfaces;
using Welletec.Polynom.Web.Api.Data.Interfaces.Responses;
using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Base;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Models.Base;
using Asp.Versioning;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Properties;
using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Concept;


namespace Welletec.Polynom.Web.Api.V1.Data
{
    /// <summary>
    /// Контроллер понятий
    /// </summary>
    [Authorize]
    [ApiVersion("1")]
    public class ConceptController : WebApiControllerBase
    {
        /// <summary>
        /// Конструктор контроллера понятий
        /// </summary>
        /// <param name="authorizationService">Сервис авторизации</param>
        /// <param name="services">Провайдер сервисов</param>
        public ConceptController(IPolynomAuthorizationService authorizationService, IServiceProvider services)
            : base(authorizationService, services)
        {
        }

        /// <summary>
        /// Запрос получения понятия по идентификатору
        /// </summary>
        /// <param name="request">Запрос</param>
        /// <param name="cancellationToken"><see cref="CancellationToken"/></param>
        [HttpPost(nameof(GetById))]
        public async Task<ActionResult<IConcept>> GetById(IGetByIdRequest request, CancellationToken cancellationToken)
        {
            // The body is awaited twice: GetApi yields the API instance asynchronously, and only
            // then is the concept data service call made on it. The service result is serialized
            // as it stands, and the second JsonResult argument is null, so the default serializer
            // settings apply.
            return new JsonResult(await (await GetApi(cancellationToken))
                .GetConceptDataService()
                .GetConceptByIdAsync(request, cancellationToken)
                .ConfigureAwait(false), null);
        }

        /// <summary>
        /// Запрос получения понятия по глобальному идентификатору
        /// </summary>
        /// <param name="request">Запрос</param>
        /// <param name="cancellationToken"><see cref="CancellationToken"/></param>
        [HttpPost(nameof(GetByUid))]
        public async Task<ActionResult<IConcept>> GetByUid(IGetByUidRequest request, CancellationToken cancellationToken)
        {
            // Same shape as GetById; the lookup is by global identifier, and the result is passed
            // through unchanged into the JSON body.
            return new JsonResult(await (await GetApi(cancellationToken))
                .GetConceptDataService()
                .GetByUidAsync(request, cancellationToken)
                .ConfigureAwait(false), null);
        }

        /// <summary>
        /// Запрос получения понятия по коду
        /// </summary>
        /// <param name="request">Запрос</param>
        /// <param name="cancellationToken"><see cref="CancellationToken"/></param>
        [HttpPost(nameof(GetByCode))]
        public async Task<ActionResult<IConcept>> GetByCode(IGetByCodeRequest request, CancellationToken cancellationToken)
        {
            // The lookup is by code; the result, including a null one, goes straight into the JSON
            // body.
            return new JsonResult(await (await GetApi(cancellationToken))
                .GetConceptDataService()
                .GetByCodeAsync(request, cancellationToken)
                .ConfigureAwait(false), null);
        }

        /// <summary>
        /// Запрос получения понятия по абсолютному коду
        /// </summary>
        /// <param name="request">Запрос</param>
        /// <param name="cancellationToken"><see cref="CancellationToken"/></param>
        [HttpPost(nameof(GetByAbsoluteCode))]
        public async Task<ActionResult<IConcept>> GetByAbsoluteCode(
            IGetByAbsoluteCodeRequest request,
            CancellationToken cancellationToken)
        {
            // This JsonResult is built without a serializer settings argument, which is the same
            // as passing null in the other actions.
            return new JsonResult(await (await GetApi(cancellationToken))
                .GetConceptDataService()
                .GetByAbsoluteCodeAsync(request, cancellationToken)
                .ConfigureAwait(false));
        }

        /// <summary>
        /// Запрос получения понятия с указанием свойства, как своего, для указанных кодов
        /// </summary>
        /// <param name="request">Запрос</param>
        /// <param name="cancellationToken"><see cref="CancellationToken"/></param>
        [HttpPost(nameof(GetConceptAsOwn))]
        public async Task<ActionResult<IConcept>> GetConceptAsOwn(
            IGetConceptAsOwnRequest request,
            CancellationToken cancellationToken)
        {
            // The request names the codes for which the property counts as the concept's own. The
            // service applies it and the controller only serializes the returned concept.
            return new JsonResult(await (await GetApi(cancellationToken))
                .GetConceptDataService()
                .GetConceptAsOwnAsync(request, cancellationToken)
                .ConfigureAwait(false));
        }

        /// <summary>
        /// Запрос получения всех понятий
        /// </summary>
        /// <param name="request">Запрос</param>
        /// <param name="cancellationToken"><see cref="CancellationToken"/></param>
        [HttpPost(nameof(GetAll))]
        public async Task<ActionResult<PaginatedList<IConcept>>> GetAll(IGetAllConceptsRequest request, CancellationToken cancellationToken)
        {
            // The service returns a paginated list; page bounds and the behaviour on an empty page
            // come from the request and the service, not from this action.
            return new JsonResult(await (await GetApi(cancellationToken))
                .GetConceptDataService()
                .GetAllAsync(request, cancellationToken)
                .ConfigureAwait(false), null);
        }

        /// <summary>
        /// Запрос списка типов категории понятия, с которыми может быть связано понятие
        /// </summary>
        /// <param name="request">Запрос</param>
        /// <param name="cancellationToken"><see cref="CancellationToken"/></param>
        [HttpPost(nameof(GetPropertySources))]
        public async Task<ActionResult<List<IIdentifiableObject>>> GetPropertySources(IIdentifierRequest request, CancellationToken cancellationToken)
        {
            // The id in the request identifies the concept. The response lists the category types
            // the concept may be linked to, not the categories it already uses;
            // GetConceptPropertySources returns those.
            return new JsonResult(await (await GetApi(cancellationToken))
                .GetConceptDataService()
                .GetPropertySourcesAsync(request, cancellationToken)
                .ConfigureAwait(false), null);
        }

        /// <summary>
        /// Запрос получения понятий-назначений для понятия
        /// </summary>
        /// <param name="request">Запрос</param>
        /// <param name="cancellationToken"><see cref="CancellationToken"/></param>
        [HttpPost(nameof(GetAppointers))]
        public async Task<ActionResult<List<IIdentifiableObject>>> GetAppointers(IIdentifierRequest request, CancellationToken cancellationToken)
        {
            // Returns the concepts that appoint this concept; GetByConceptAppointer answers the
            // reverse direction.
            return new JsonResult(await (await GetApi(cancellationToken))
                .GetConceptDataService()
                .GetAppointersAsync(request, cancellationToken)
                .ConfigureAwait(false), null);
        }

        /// <summary>
        /// Запрос получения конкретных подчиненных понятий для понятия
        /// </summary>
        /// <param name="request">Запрос</param>
        /// <param name="cancellationToken"><see cref="CancellationToken"/></param>
        [HttpPost(nameof(GetSubConcepts))]
        public async Task<ActionResult<List<IIdentifiableObject>>> GetSubConcepts(
            IIdentifierRequest request,
            CancellationToken cancellationToken)
        {
            // Only the direct subordinate concepts are returned; GetAllSubConcepts walks the whole
            // hierarchy.
            return new JsonResult(await (await GetApi(cancellationToken))
                .GetConceptDataService()
                .GetSubConceptsAsync(request, cancellationToken)
                .ConfigureAwait(false), null);
        }

        /// <summary>
        /// Запрос списка категорий, используемых понятием
        /// </summary>
        /// <param name="request">Запрос</param>
        /// <param name="cancellationToken"><see cref="CancellationToken"/></param>
        [HttpPost(nameof(GetConceptPropertySources))]
        public async Task<ActionResult<List<IIdentifiableObject>>> GetConceptPropertySources(
            IIdentifierRequest request,
            CancellationToken cancellationToken)
        {
            // Returns the categories the concept actually uses, unlike the permitted types from
            // GetPropertySources.
            return new JsonResult(await (await GetApi(cancellationToken))
                .GetConceptDataService()
                .GetConceptPropertySourcesAsync(request, cancellationToken)
                .ConfigureAwait(false), null);
        }

        /// <summary>
        /// Запрос списка всех вышестоящих понятий выбранного понятия
        /// </summary>
        /// <param name="request">Запрос</param>
        /// <param name="cancellationToken"><see cref="CancellationToken"/></param>
        [HttpPost(nameof(GetAllSuperConcepts))]
        public async Task<ActionResult<List<IIdentifiableObject>>> GetAllSuperConcepts(IIdentifierRequest request, CancellationToken cancellationToken)
        {
            // Returns every superior concept, not only the immediate parent.
            return new JsonResult(await (await GetApi(cancellationToken))
                .GetConceptDataService()
                .GetAllSuperConceptsAsync(request, cancellationToken)
                .ConfigureAwait(false), null);
        }

        /// <summary>
        /// Запрос списка всех подчиненных понятий выбранного понятия
        /// </summary>
        /// <param name="request">Запрос</param>
        /// <param name="cancellationToken"><see cref="CancellationToken"/></param>
        [HttpPost(nameof(GetAllSubConcepts))]
        public async Task<ActionResult<List<IIdentifiableObject>>> GetAllSubConcepts(IIdentifierRequest request, CancellationToken cancellationToken)
        {
            // Returns every subordinate concept at every depth.
            return new JsonResult(await (await GetApi(cancellationToken))
                .GetConceptDataService()
                .GetAllSubConceptsAsync(request, cancellationToken)
                .ConfigureAwait(false), null);
        }

        /// <summary>
        /// Запрос статистики по понятию
        /// </summary>
        /// <param name="request">Запрос</param>
        /// <param name="cancellationToken"><see cref="CancellationToken"/></param>
        [HttpPost(nameof(GetStatistic))]
        public async Task<ActionResult<IIdentifiableObject>> GetStatistic(IIdentifierRequest request, CancellationToken cancellationToken)
        {
            // The statistic comes back as a single object from the service.
            return new JsonResult(await (await GetApi(cancellationToken))
                .GetConceptDataService()
                .GetStatisticAsync(request, cancellationToken)
                .ConfigureAwait(false), null);
        }

        /// <summary>
        /// Запрос получения назначенных понятий для понятия
        /// </summary>
        /// <param name="request">Запрос</param>
        /// <param name="cancellationToken"><see cref="CancellationToken"/></param>
        [HttpPost(nameof(GetByConceptAppointer))]
        public async Task<ActionResult<IAppointedConceptsResponse>> GetByConceptAppointer(
            IIdentifierRequest request,
            CancellationToken cancellationToken)
        {
            // Returns the concepts appointed by this concept as a structured response, which
            // AddAppointedConcept and SetOrderDirection also return.
            return new JsonResult(await (await GetApi(cancellationToken))
                .GetConceptDataService()
                .GetByConceptAppointerAsync(request, cancellationToken)
                .ConfigureAwait(false));
        }

        /// <summary>
        /// Запрос создания назначения для понятия
        /// </summary>
        /// <param name="request">Запрос</param>
        /// <param name="cancellationToken"><see cref="CancellationToken"/></param>
        [HttpPost(nameof(AddAppointedConcept))]
        public async Task<ActionResult<IAppointedConceptsResponse>> AddAppointedConcept(
            IAddAppointedConceptRequest request,
            CancellationToken cancellationToken)
        {
            // The response carries the appointed set as it stands after the addition, so the
            // client does not need a separate read.
            return new JsonResult(await (await GetApi(cancellationToken))
                .GetConceptDataService()
                .AddAppointedConceptAsync(request, cancellationToken)
                .ConfigureAwait(false));
        }

        /// <summary>
        /// Запрос удаления назначения
        /// </summary>
        /// <param name="request">Запрос</param>
        /// <param name="cancellationToken"><see cref="CancellationToken"/></param>
        [HttpPost(nameof(RemoveAppointedConcept))]
        public async Task<ActionResult> RemoveAppointedConcept(
            IRemoveAppointedConceptRequest request,
            CancellationToken cancellationToken)
        {
            // The removal must be awaited before Ok is returned, so a failure in the service
            // reaches the client instead of an empty success.
            await (await GetApi(cancellationToken))
                .GetConceptDataService()
                .RemoveAppointedConceptAsync(request, cancellationToken)
                .ConfigureAwait(false);

            // No body is sent; the client has to read the appointments again to see the new state.
            return Ok();
        }

        /// <summary>
        /// Запрос установки направления порядка для назначения
        /// </summary>
        /// <param name="request">Запрос</param>
        /// <param name="cancellationToken"><see cref="CancellationToken"/></param>
        [HttpPost(nameof(SetOrderDirection))]
        public async Task<ActionResult<IAppointedConceptsResponse>> SetOrderDirection(
            ISetOrderDirectionConceptRequest request,
            CancellationToken cancellationToken)
        {
            // Unlike the other setters, this one returns the updated appointed-concepts response
            // instead of an empty Ok.
            return new JsonResult(await (await GetApi(cancellationToken))
                .GetConceptDataService()
                .SetOrderDirectionAsync(request, cancellationToken)
                .ConfigureAwait(false));
        }

        /// <summary>
        /// Запрос установки возможности наследоваться в назначенном понятии
        /// </summary>
        /// <param name="request">Запрос</param>
        /// <param name="cancellationToken"><see cref="CancellationToken"/></param>
        [HttpPost(nameof(SetInheritable))]
        public async Task<ActionResult> SetInheritable(ISetInheritableConceptRequest request, CancellationToken cancellationToken)
        {
            // Awaited before replying so that any exception from the service ends the request
            // before Ok is sent.
            await (await GetApi(cancellationToken))
                .GetConceptDataService()
                .SetInheritableAsync(request, cancellationToken)
                .ConfigureAwait(false);

            // An empty success reply; the new inheritance flag is not echoed back.
            return Ok();
        }

        /// <summary>
        /// Запрос установки обязательности понятия
        /// </summary>
        /// <param name="request">Запрос</param>
        /// <param name="cancellationToken"><see cref="CancellationToken"/></param>
        [HttpPost(nameof(SetMandatory))]
        public async Task<ActionResult> SetMandatory(ISetMandatoryConceptRequest request, CancellationToken cancellationToken)
        {
            // Same pattern as SetInheritable: the service call must finish before the empty
            // success reply.
            await (await GetApi(cancellationToken))
                .GetConceptDataService()
                .SetMandatoryAsync(request, cancellationToken)
                .ConfigureAwait(false);

            // The new mandatory flag is not returned in the reply.
            return Ok();
        }

        /// <summary>
        /// Запрос установки пометки "Неактивно" назначения
        /// </summary>
        /// <param name="request">Запрос</param>
        /// <param name="cancellationToken"><see cref="CancellationToken"/></param>
        [HttpPost(nameof(SetDisabled))]
        public async Task<ActionResult> SetDisabled(ISetDisabledConceptRequest request, CancellationToken cancellationToken)
        {
            // Awaited first, so the disabled mark is applied or has failed before Ok is sent.
            await (await GetApi(cancellationToken))
                .GetConceptDataService()
                .SetDisabledAsync(request, cancellationToken)
                .ConfigureAwait(false);

            // An empty reply; the caller reloads if it needs the state.
            return Ok();
        }

        /// <summary>
        /// Запрос обновления позиций назначений понятий.
        /// Применимо только для подчиненных понятий
        /// </summary>
        /// <param name="request">Запрос</param>
        /// <param name="cancellationToken"><see cref="CancellationToken"/></param>
        [HttpPost(nameof(UpdatePositions))]
        public async Task<ActionResult> UpdatePositions(
            IAppointedConceptsOrderRequest request,
            CancellationToken cancellationToken)
        {
            // The positions are applied to subordinate concepts only, as the summary states; the
            // request carries the whole new order.
            await (await GetApi(cancellationToken))
                .GetConceptDataService()
                .UpdatePositionsAsync(request, cancellationToken)
                .ConfigureAwait(false);

            // An empty success reply once the service has stored the order.
            return Ok();
        }

        /// <summary>
        /// Запрос создания понятия
        /// </summary>
        /// <param name="request">Запрос создания</param>
        /// <param name="cancellationToken"><see cref="CancellationToken"/></param>
        [HttpPost(nameof(Create))]
        public async Task<ActionResult<IConcept>> Create(ICreateConceptRequest request, CancellationToken cancellationToken)
        {
            // GetApi is reached through base here and directly elsewhere; both resolve to the
            // inherited method, because this class declares none of its own. The created concept
            // is returned so the client receives the identifiers assigned to it.
            return new JsonResult(await (await base.GetApi(cancellationToken))
                .GetConceptDataService()
                .CreateAsync(request, cancellationToken)
                .ConfigureAwait(false), null);
        }
    }
}
