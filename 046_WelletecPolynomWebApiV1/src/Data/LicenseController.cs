using Welletec.Polynom.Web.Api.Common;
using Welletec.Polynom.Web.Api.Core.Interfaces;
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Settings;
using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Base;
using Asp.Versioning;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;

namespace Welletec.Polynom.Web.Api.V1.Data
{
    /// <summary>
    /// API для работы c данными лицензии
    /// </summary>
    /// <remarks>
    /// Конструктор по умолчанию
    /// </remarks>   
    [ApiVersion("1")]
    [Authorize]
    public class LicenseController(IPolynomAuthorizationService authorizationService, IServiceProvider services) : WebApiControllerBase(authorizationService, services)
    {
        /// <summary>
        /// Получить список лицензий
        /// </summary>
        /// <param name="cancellationToken">Токен отмены</param>
        /// <returns>Список лицензий</returns>
        [HttpPost("GetAll")]        
        public async Task<ActionResult<List<ILicense>>> GetAll(CancellationToken cancellationToken)
            => new JsonResult(await ((await GetApi(cancellationToken)).GetLicenseDataService().GetAsync(cancellationToken)));

        /// <summary>
        /// Освободить лицензию
        /// </summary>
        /// <param name="request">Запрос освобождения</param>
        /// <param name="cancellationToken">Токен отмены</param>
        /// <returns>Результат освобождения</returns>
        [HttpPost("Release")]
        public async Task<ActionResult> Release(IDeleteRequest request, CancellationToken cancellationToken)
        {
            // The release is awaited before the response is built, so an exception from GetApi or
            // ReleaseAsync propagates instead of a success status. The same token cancels both
            // calls.
            await ((await GetApi(cancellationToken)).GetLicenseDataService().ReleaseAsync(request, cancellationToken));
            // The release result carries no payload. Only an empty 200 status is returned, unlike
            // GetAll, which serialises its result as JSON.
            return Ok();
        }
    }
}
