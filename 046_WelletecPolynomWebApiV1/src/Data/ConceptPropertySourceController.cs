using Welletec.Polynom.Web.Api.Common;
using Welletec.Polynom.Web.Api.Core.Interfaces;
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Properties;
using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Base;
using Asp.Versioning;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.ConceptPropertySource;

namespace Welletec.Polynom.Web.Api.V1.Data
{
    /// <summary>
    /// Контроллер категорий понятий
    /// </summary>
    [Authorize]
    [ApiVersion("1")]
    public class ConceptPropertySourceController : WebApiControllerBase
    {
        /// <summary>
        /// Конструктор контроллера категорий понятий
        /// </summary>
        /// <param name="polynomAuthorizationService">Сервис авторизации</param>
        /// <param name="services">Провайдер сервисов</param>
        public ConceptPropertySourceController(IPolynomAuthorizationService polynomAuthorizationService, IServiceProvider services)
            : base(polynomAuthorizationService, services)
        {
        }

        /// <summary>
        /// Запрос получения списка категорий понятия
        /// </summary>
        /// <param name="request">Запрос</param>
        /// <param name="cancellationToken"><see cref="CancellationToken"/></param>
        [HttpPost(nameof(GetByConcept))]
        public async Task<ActionResult<List<IConceptPropertySource>>> GetByConcept(
            IIdentifierRequest request,
            CancellationToken cancellationToken)
        {
            // The id in the request is the concept's, not a category's. The result is the list of
            // categories attached to that concept.
            return new JsonResult(await (await base.GetApi(cancellationToken))
                .GetConceptPropertySourceDataService()
                .GetConceptPropertySourcesByConceptIdAsync(request, cancellationToken)
                .ConfigureAwait(false));
        }

        /// <summary>
        /// Запрос получения категории понятия по идентификатору
        /// </summary>
        /// <param name="request">Запрос</param>
        /// <param name="cancellationToken"><see cref="CancellationToken"/></param>
        [HttpPost(nameof(GetById))]
        public async Task<ActionResult<IConceptPropertySource>> GetById(IGetByIdRequest request, CancellationToken cancellationToken)
        {
            // The lookup is by the category's own id, and the result is serialized with the
            // default settings, since the second argument is null.
            return new JsonResult(await (await base.GetApi(cancellationToken))
                .GetConceptPropertySourceDataService()
                .GetConceptPropertySourceByIdAsync(request, cancellationToken)
                .ConfigureAwait(false), null);
        }

        /// <summary>
        /// Запрос получения категории понятия по абсолютному коду
        /// </summary>
        /// <param name="request">Запрос</param>
        /// <param name="cancellationToken"><see cref="CancellationToken"/></param>
        [HttpPost(nameof(GetByAbsoluteCode))]
        public async Task<ActionResult<IConceptPropertySource>> GetByAbsoluteCode(
            IGetByAbsoluteCodeRequest request,
            CancellationToken cancellationToken)
        {
            // An absolute code identifies a category on its own, whereas GetByCode needs its
            // dedicated request type.
            return new JsonResult(await (await base.GetApi(cancellationToken))
                .GetConceptPropertySourceDataService()
                .GetConceptPropertySourceByAbsoluteCodeAsync(request, cancellationToken)
                .ConfigureAwait(false), null);
        }

        /// <summary>
        /// Запрос получения категории понятия по относительному коду
        /// </summary>
        /// <param name="request">Запрос</param>
        /// <param name="cancellationToken"><see cref="CancellationToken"/></param>
        [HttpPost(nameof(GetByCode))]
        public async Task<ActionResult<IConceptPropertySource>> GetByCode(
            IGetByCodeConceptPropertySourceRequest request,
            CancellationToken cancellationToken)
        {
            // A relative code is resolved through a dedicated request type, not through the shared
            // by-code request used by concepts.
            return new JsonResult(await (await base.GetApi(cancellationToken))
                .GetConceptPropertySourceDataService()
                .GetConceptPropertySourceByCodeAsync(request, cancellationToken)
                .ConfigureAwait(false));
        }

        /// <summary>
        /// Запрос получения категории понятия по глобальному идентификатору
        /// </summary>
        /// <param name="request">Запрос</param>
        /// <param name="cancellationToken"><see cref="CancellationToken"/></param>
        [HttpPost(nameof(GetByUid))]
        public async Task<ActionResult<IConceptPropertySource>> GetByUid(IGetByUidRequest request, CancellationToken cancellationToken)
        {
            // The lookup is by the category's global identifier.
            return new JsonResult(await (await base.GetApi(cancellationToken))
                .GetConceptPropertySourceDataService()
                .GetConceptPropertySourceByUidAsync(request, cancellationToken)
                .ConfigureAwait(false), null);
        }

        /// <summary>
        /// Запрос предпросмотра автоматически сформированного наименования
        /// </summary>
        /// <param name="request">Запрос</param>
        /// <param name="cancellationToken"><see cref="CancellationToken"/></param>
        [HttpPost(nameof(GetAutoGeneratedNamePreview))]
        public async Task<ActionResult<string>> GetAutoGeneratedNamePreview(
            IIdentifierRequest request,
            CancellationToken cancellationToken)
        {
            // Only a preview is computed; nothing is stored. The string is returned as a JSON
            // value.
            return new JsonResult(await (await base.GetApi(cancellationToken))
                .GetConceptPropertySourceDataService()
                .GetAutoGeneratedNamePreviewAsync(request, cancellationToken)
                .ConfigureAwait(false));
        }

        /// <summary>
        /// Запрос создания категории понятия
        /// </summary>
        /// <param name="request">Запрос создания</param>
        /// <param name="cancellationToken"><see cref="CancellationToken"/></param>
        [HttpPost(nameof(Create))]
        public async Task<ActionResult<IConceptPropertySource>> Create(ICreateConceptPropertySourceRequest request,
            CancellationToken cancellationToken)
        {
            // The created category is returned so the caller gets the identifiers assigned to it.
            return new JsonResult(await (await base.GetApi(cancellationToken))
                .GetConceptPropertySourceDataService()
                .CreateAsync(request, cancellationToken)
                .ConfigureAwait(false));
        }

        /// <summary>
        /// Запрос обновления категории понятия
        /// </summary>
        /// <param name="request">Запрос обновления</param>
        /// <param name="cancellationToken"><see cref="CancellationToken"/></param>
        [HttpPost(nameof(Update))]
        public async Task<ActionResult<IConceptPropertySource>> Update(IUpdateConceptPropertySourceRequest request, CancellationToken cancellationToken)
        {
            // The category is returned as it stands after the update.
            return new JsonResult(await (await base.GetApi(cancellationToken))
                .GetConceptPropertySourceDataService()
                .UpdateAsync(request, cancellationToken)
                .ConfigureAwait(false));
        }

        /// <summary>
        /// Запрос удаления категории понятия
        /// </summary>
        /// <param name="request">Запрос удаления</param>
        /// <param name="cancellationToken"><see cref="CancellationToken"/></param>
        [HttpPost(nameof(Delete))]
        public async Task<ActionResult> Delete(IDeleteRequest request, CancellationToken cancellationToken)
        {
            // Awaited before replying, so a failed deletion surfaces as an error, not as Ok.
            await (await base.GetApi(cancellationToken))
                .GetConceptPropertySourceDataService()
                .DeleteAsync(request, cancellationToken)
                .ConfigureAwait(false);

            // Deletion returns no body.
            return Ok();
        }

        /// <summary>
        /// Запрос на добавление отображаемого имени свойства
        /// </summary>
        /// <param name="request">Запрос</param>
        /// <param name="cancellationToken"><see cref="CancellationToken"/></param>
        [HttpPost(nameof(SetDisplayName))]
        public async Task<ActionResult<IConceptPropertySource>> SetDisplayName(
            ISetDisplayNameConceptPropertySourceRequest request,
            CancellationToken cancellationToken)
        {
            // Each of the following setters returns the whole updated category, not only the field
            // that changed.
            return new JsonResult(await (await base.GetApi(cancellationToken))
                .GetConceptPropertySourceDataService()
                .SetDisplayNameAsync(request, cancellationToken)
                .ConfigureAwait(false));
        }

        /// <summary>
        /// Запрос на добавление единицы измерения для всех значений
        /// </summary>
        /// <param name="request">Запрос</param>
        /// <param name="cancellationToken"><see cref="CancellationToken"/></param>
        [HttpPost(nameof(SetDefaultMeasureUnitForAllValues))]
        public async Task<ActionResult<IConceptPropertySource>> SetDefaultMeasureUnitForAllValues(
            ISetDefaultMeasureUnitForAllValuesConceptPropertySourceRequest request,
            CancellationToken cancellationToken)
        {
            // The unit is applied as the default for all values of the property.
            return new JsonResult(await (await base.GetApi(cancellationToken))
                .GetConceptPropertySourceDataService()
                .SetDefaultMeasureUnitForAllValuesAsync(request, cancellationToken)
                .ConfigureAwait(false));
        }

        /// <summary>
        /// Запрос на добавление формулы к свойству
        /// </summary>
        /// <param name="request">Запрос</param>
        /// <param name="cancellationToken"><see cref="CancellationToken"/></param>
        [HttpPost(nameof(SetFormula))]
        public async Task<ActionResult<IConceptPropertySource>> SetFormula(
            ISetFormulaConceptPropertySourceRequest request,
            CancellationToken cancellationToken)
        {
            // The formula is attached through the service and the updated category is returned.
            return new JsonResult(await (await base.GetApi(cancellationToken))
                .GetConceptPropertySourceDataService()
                .SetFormulaAsync(request, cancellationToken)
                .ConfigureAwait(false));
        }

        /// <summary>
        /// Запрос на установку флага уникальности
        /// </summary>
        /// <param name="request">Запрос</param>
        /// <param name="cancellationToken">The token to monitor for cancellation requests</param>
        [HttpPost(nameof(SetIsUnique))]
        public async Task<ActionResult<IConceptPropertySource>> SetIsUnique(
            ISetIsUniqueConceptPropertySourceRequest request,
            CancellationToken cancellationToken)
        {
            // The uniqueness flag is set through the service, which enforces any conflicts; the
            // action returns its result.
            return new JsonResult(await (await base.GetApi(cancellationToken))
                .GetConceptPropertySourceDataService()
                .SetIsUniqueAsync(request, cancellationToken)
                .ConfigureAwait(false));
        }
    }
}
