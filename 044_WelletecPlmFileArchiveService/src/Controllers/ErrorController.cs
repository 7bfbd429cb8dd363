/*
 * Turns unhandled exceptions into responses once a failed request is re-executed at /error. API
 * exceptions keep their own status code and message in a problem-details body. Cancellations are
 * logged at information level and answered with 204. Anything else is logged as critical and
 * reported as a generic 500 problem.
 */
using Welletec.Plm.FileArchiveService.Errors;
using Microsoft.AspNetCore.Diagnostics;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Logging;
using System;

namespace Welletec.Plm.FileArchiveService.Controllers
{
    /// <summary>
    /// Контроллер API методов обработки ошибок (здесь обрабатываются исключения типа <see cref="FileArchiveApiExceptionBase"/>)
    /// </summary>
    [ApiController]
    [ApiExplorerSettings(IgnoreApi = true)]
    public class ErrorController : ControllerBase
    {
        private readonly ILogger _logger;

        public ErrorController(ILogger<ErrorController> logger)
        {
            _logger = logger;
        }

        /// <summary>
        /// Обработка ошибок API
        /// </summary>
        /// <returns></returns>
        [Route("error")]
        public IActionResult HandleError()
        {
            // The null-forgiving operator assumes the request arrived through exception-handler
            // re-execution; reached directly, the feature is absent and reading ctx.Error throws.
            var ctx = HttpContext.Features.Get<IExceptionHandlerFeature>()!;

            if (ctx.Error is FileArchiveApiExceptionBase apiEx)
            {
                _logger.LogError(apiEx, "Ошибка API");
                // The exception message becomes the problem title and the URI its type; detail and
                // instance stay empty.
                return Problem(null, null, (int?)apiEx.ErrorCode, apiEx.Message, "http://filearchiveservice/error/api");
            }

            if (ctx.Error is OperationCanceledException operationCanceled)
            {
                _logger.LogInformation(operationCanceled, "Операция была отменена");
                return NoContent();
            }

            _logger.LogCritical(ctx.Error, "Внутренняя ошибка сервиса");

            return Problem(null, null, 500, "Внутренняя ошибка сервиса", "http://filearchiveservice/error/internal");
        }
    }
}
