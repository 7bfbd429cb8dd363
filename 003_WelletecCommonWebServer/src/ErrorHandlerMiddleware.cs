/*
 * Turns any exception that escapes later middleware into an application/problem+json response. The
 * exception is logged, then mapped by its type to a status code and a message. The result is
 * wrapped in ProblemDetails from the injected factory and written out. If the response has already
 * started, the headers are already sent, so the exception is rethrown instead.
 */
using System.Net;
using System.Text.Json;
using Welletec.Common.Web.Server.Auth2;
using Welletec.Extensions;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Infrastructure;
using Microsoft.AspNetCore.WebUtilities;
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Primitives;

namespace Welletec.Common.Web.Server
{
    internal class ErrorHandlerMiddleware
    {
        private readonly RequestDelegate _Next;
        private readonly ProblemDetailsFactory _ProblemDetailsFactory;
        private readonly ServerManager _ServerManager;
        private readonly ILogger<ErrorHandlerMiddleware> _Logger;

        public ErrorHandlerMiddleware(RequestDelegate next, ProblemDetailsFactory problemDetailsFactory, ServerManager serverManager, ILogger<ErrorHandlerMiddleware> logger)
        {
            _Next = next;
            _ProblemDetailsFactory = problemDetailsFactory;
            _ServerManager = serverManager;
            _Logger = logger;
        }

        public async Task Invoke(HttpContext context)
        {
            try
            {
                //  next
                await _Next(context);
            }
            catch (Exception exception)
            {
                //  log
                _Logger.LogWarning(exception, "Перехвачено исключение:");

                // Status and headers can no longer change once sending has begun, so the original
                // exception propagates unchanged.
                if (context.Response.HasStarted)
                {
                    throw;
                }

                //  определяем код и сообщение ошибки
                int responceCode = (int)HttpStatusCode.InternalServerError;
                // An empty message means the standard reason phrase is used below. For example,
                // UnauthorizedAccessException becomes 401 with "Unauthorized".
                string responseMessage = string.Empty;
                switch (exception)
                {
                    case UnauthorizedAccessException:
                        responceCode = (int)HttpStatusCode.Unauthorized;
                        break;
                    case NotFoundException:
                    case KeyNotFoundException:
                        responceCode = (int)HttpStatusCode.NotFound;
                        break;
                    case AccessDeniedException:
                        responceCode = (int)HttpStatusCode.Forbidden;
                        break;
                    // Database failures stay at 500 and get a fixed message from resources, so the
                    // exception's own text is not sent.
                    case SqlException:
                        responseMessage = Resources.FailedToInteractWitDataRepository;
                        break;
                    case JsonException jsonException:
                        responceCode = (int)HttpStatusCode.BadRequest;
                        responseMessage = jsonException.GetMessage();
                        break;
                    case CryptoProException cryptoException:
                        responceCode = (int)HttpStatusCode.InternalServerError;
                        responseMessage = cryptoException.Message;
                        break;
                    case MessageBrokerException messageBrokerException:
                        responceCode = (int)HttpStatusCode.InternalServerError;
                        responseMessage = messageBrokerException.Message;
                        break;
                    case Repositories.ProfileNotFoundException profileNotFoundException:
                        responceCode = (int)HttpStatusCode.NotFound;
                        responseMessage = profileNotFoundException.GetMessage();
                        break;
                    case Repositories.ProfilesNodeNotFoundException profilesNodeNotFoundException:
                        responceCode = (int)HttpStatusCode.NotFound;
                        responseMessage = profilesNodeNotFoundException.GetMessage();
                        break;
                    // If the state is neither Initializing nor Maintenance, no message is set
                    // here, and the reply falls back to "Service Unavailable".
                    case ServerStateException:
                        responceCode = (int)HttpStatusCode.ServiceUnavailable;
                        if (_ServerManager.ServerState == ServerState.Initializing)
                        {
                            responseMessage = Resources.ServerIsNotInitialized;
                        }
                        else if (_ServerManager.ServerState == ServerState.Maintenance)
                        {
                            responseMessage = Resources.ServerIsInMaintenanceMode;
                        }
                        break;
                }
                // Exception types not listed keep the default 500 and end up with "Internal Server
                // Error".
                if (string.IsNullOrEmpty(responseMessage))
                {
                    responseMessage = ReasonPhrases.GetReasonPhrase(responceCode);
                }

                //  создаём информацию об ошибке
                ProblemDetails problemDetails = _ProblemDetailsFactory.CreateProblemDetails(context, statusCode: responceCode, detail: responseMessage);

                //  сериализация в json
                string result = JsonSerializer.Serialize(problemDetails);

                //  пишем в ответ
                context.Response.StatusCode = responceCode;
                // Set explicitly because the body is written as a plain string, and WriteAsync
                // would not supply a JSON content type.
                context.Response.ContentType = "application/problem+json; charset=utf-8";
                await context.Response.WriteAsync(result);
            }
        }
    }
}
