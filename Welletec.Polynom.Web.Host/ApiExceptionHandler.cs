using System.Net;
using Welletec.Polynom.Web.Exceptions;
using Microsoft.AspNetCore.Diagnostics;

namespace Welletec.Polynom.Web.Host;

/// <summary>
/// Answers the API's exceptions: an <see cref="ApiException"/> with its status, a <see cref="NotFoundException"/> with 404, another
/// <see cref="AppException"/> or a request that failed its validator (<see cref="ArgumentException"/>) with 400, anything else with 500; the body carries the code and message.
/// </summary>
public class ApiExceptionHandler(ILogger<ApiExceptionHandler> logger) : IExceptionHandler
{
    public async ValueTask<bool> TryHandleAsync(HttpContext httpContext, Exception exception, CancellationToken cancellationToken)
    {
        var status = exception switch
        {
            ApiException api => api.Status,
            NotFoundException => HttpStatusCode.NotFound,
            AppException or ArgumentException => HttpStatusCode.BadRequest,
            _ => HttpStatusCode.InternalServerError
        };
        if (status == HttpStatusCode.InternalServerError)
            logger.LogError(exception, "Request {Path} failed", httpContext.Request.Path);

        httpContext.Response.StatusCode = (int)status;
        await httpContext.Response.WriteAsJsonAsync(new
        {
            code = (exception as AppException)?.Code ?? ErrorCodes.Unknown,
            message = exception.Message
        }, cancellationToken);
        return true;
    }
}
