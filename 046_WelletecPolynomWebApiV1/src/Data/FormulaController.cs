using Welletec.Polynom.Web.Api.Common;
using Welletec.Polynom.Web.Api.Core.Interfaces;
using Microsoft.AspNetCore.Authorization;
using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Base;
using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Formula;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Asp.Versioning;

namespace Welletec.Polynom.Web.Api.V1.Data
{
    /// <summary>
    /// Класс описывает работу с формулым расчетов
    /// </summary>
    [ApiVersion("1")]
    [Authorize]
    public class FormulaController : WebApiControllerBase
    {
        /// <summary>
        /// Конструктор класса <see cref="FormulaController"/>
        /// </summary>
        /// <param name="authorizationService">Сервис авторизации</param>
        /// <param name="services">Провайдер сервисов</param>
        public FormulaController(
            IPolynomAuthorizationService authorizationService, 
            IServiceProvider services):base(authorizationService, services)
        {
        }

        /// <summary>
        /// Получить формулу расчета по идентификатору
        /// </summary>
        /// <param name="request">Запрос</param>
        /// <returns>Формула расчета</returns>
        /// <response code="200">Ok</response>
        /// <response code="404">NotFound</response>
        [HttpPost("GetById")]
        public async Task<ActionResult<Api.Data.Interfaces.Models.Formulas.IFormula>> GetById(IGetByIdRequest request, CancellationToken cancellationToken)
        {
            // The data service comes from GetApi on each request, so it is resolved for the
            // current caller. JsonResult serializes the formula by its runtime type. A missing
            // formula is reported by the service.
            return new JsonResult(await (await GetApi(cancellationToken)).GetFormulaDataService().GetByIdAsync(request, cancellationToken));
        }

        /// <summary>
        /// Получить формулу расчета по идентификатору
        /// </summary>
        /// <param name="request">Запрос</param>
        /// <returns>Формула расчета</returns>
        /// <response code="200">Ok</response>
        [HttpPost("GetByUid")]
        public async Task<ActionResult<Api.Data.Interfaces.Models.Formulas.IFormula>> GetByUid(IGetByUidRequest request, CancellationToken cancellationToken)
        {
            // Same lookup as GetById, but by uid. Only 200 is documented for this action.
            return new JsonResult(await (await GetApi(cancellationToken)).GetFormulaDataService().GetByUidAsync(request, cancellationToken));
        }

        /// <summary>
        /// Получить формулу расчета по уникальному коду
        /// </summary>
        /// <param name="request">Запрос по уникальному коду</param>
        /// <returns>Формула расчета</returns>
        /// <response code="200">Ok</response>
        /// <response code="404">NotFound</response>
        [HttpPost("GetByCode")]
        public async Task<ActionResult<Api.Data.Interfaces.Models.Formulas.IFormula>> GetByCode(IGetByCodeRequest request, CancellationToken cancellationToken)
        {
            // The code is the formula's unique code, so at most one formula matches. A missing
            // code is reported by the service as not found.
            return new JsonResult(await (await GetApi(cancellationToken)).GetFormulaDataService().GetByCodeAsync(request, cancellationToken));
        }

        /// <summary>
        /// Получить распределение по формуле расчета по идентификатору
        /// </summary>
        /// <param name="request">Запрос</param>
        /// <returns>Список распределений</returns>
        /// <response code="200">Ok</response>
        /// <response code="404">NotFound</response>
        [HttpPost("GetByFormulaAppointer")]
        public async Task<ActionResult<List<Api.Data.Interfaces.Models.Formulas.IContractAppointedFormula>>> GetByFormulaAppointer(IIdentifierRequest request, CancellationToken cancellationToken)
        {
            // The request identifier is that of the appointer, not of a formula. The result lists
            // every formula assigned under it.
            return new JsonResult(await (await GetApi(cancellationToken)).GetFormulaDataService().GetByFormulaAppointerAsync(request, cancellationToken));
        }

        /// <summary>
        /// Получить последние изменённые формулы
        /// </summary>
        /// <param name="request">Запрос</param>
        /// <returns>Список формул</returns>
        /// <response code="200">Ok</response>
        [HttpPost("GetRecent")]
        public async Task<ActionResult<List<Api.Data.Interfaces.Models.Formulas.IFormula>>> GetRecent(IIdentifierRequest request, CancellationToken cancellationToken)
        {
            // The service method has no Async suffix, but it is awaited like the others. The
            // identifier selects which recent formulas are returned.
            return new JsonResult(await (await GetApi(cancellationToken)).GetFormulaDataService().GetRecent(request, cancellationToken));
        }
        
        /// <summary>
        /// Получить упрощённый список недавних формул расчета
        /// </summary>
        /// <param name="request">Запрос</param>
        /// <response code="200">Ok</response>
        [HttpPost("GetRecentList")]
        public async Task<ActionResult<Api.Plugins.Contracts.Interfaces.Models.Base.IPaginatedList<Api.Plugins.Contracts.Interfaces.Models.Base.INamedObject>>> GetRecentList(IGetRecentPaginatedRequest request, CancellationToken cancellationToken)
        {
            // The result is a page of name-only entries, not full formulas, so it stays small for
            // lists. Paging comes from the request.
            return new JsonResult(await (await GetApi(cancellationToken)).GetFormulaDataService().GetRecentListAsync(request, cancellationToken));
        }

        /// <summary>
        /// Добавить фомулу расчета к распределенной
        /// </summary>
        /// <param name="request">Запрос</param>
        /// <returns>Список распределений</returns>
        /// <response code="200">Ok</response>
        /// <response code="404">NotFound</response>
        [HttpPost("AddToFormulaAppointer")]
        public async Task<ActionResult<List<Api.Data.Interfaces.Models.Formulas.IContractAppointedFormula>>> AddToFormulaAppointer(IAddAppointedFormulaRequest request, CancellationToken cancellationToken)
        {
            // The response is the updated assignment list for the appointer, so callers need no
            // separate GetByFormulaAppointer call.
            return new JsonResult(await (await GetApi(cancellationToken)).GetFormulaDataService().AddToFormulaAppointerAsync(request, cancellationToken));
        }

        /// <summary>
        /// Вычислить свойства, использующие формулу расчёта
        /// </summary>
        /// <param name="request">Запрос</param>
        [HttpPost("EvaluateProperty")]
        public async Task<ActionResult<Api.Data.Interfaces.Models.Properties.Values.IPropertyValue>> EvaluateProperty(IEvaluatePropertyFormulaRequest request, CancellationToken cancellationToken)
        {
            // This returns computed property values rather than a stored formula. The JSON shape
            // follows the runtime type of the value.
            return new JsonResult(await (await GetApi(cancellationToken)).GetFormulaDataService().EvaluatePropertyAsync(request, cancellationToken));
        }

        /// <summary>
        /// Удалить формулу расчета
        /// </summary>
        /// <param name="request">Запрос</param>
        /// <returns></returns>
        /// <response code="200">Ok</response>
        [HttpPost("Delete")]
        public async Task<ActionResult> Delete(IDeleteRequest request, CancellationToken cancellationToken)
        {
            // Ok is returned only after deletion completes. Errors from the service propagate as
            // exceptions.
            await (await GetApi(cancellationToken)).GetFormulaDataService().DeleteAsync(request, cancellationToken);

            return Ok();
        }
    }
}
