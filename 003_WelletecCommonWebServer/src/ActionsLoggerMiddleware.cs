/*
 * Records an audit entry for each HTTP request whose endpoint carries an ActionAttribute. The
 * request is described before the rest of the pipeline runs, the response after it, and a masked
 * copy is handed to ActionsLogWriter. Invoke enables request buffering and builds the entry in
 * CreateEntry. It then sends ordinary actions through HandleRequest, which captures the response
 * body in a MemoryStream, and streamed actions through HandleStreamedRequest, which records only
 * status and content type. Both paths store the entry in HttpContext.Items and clone it, and
 * HandleEntry runs a private method named after the action plus "Handler" on the clone, masking
 * secrets and for token actions setting UserId from the token's nameidentifier claim.
 */
using Welletec.Common.Web.DataModels;
using Welletec.Common.Web.Extensions;
using Welletec.Common.Web.Server.Administration;
using Welletec.Common.Web.Server.Logging;
using Welletec.Data;

using Microsoft.AspNetCore.Http.Features;
using Microsoft.IdentityModel.Tokens;
using System.Collections.Concurrent;
using System.IdentityModel.Tokens.Jwt;
using System.Reflection;
using System.Security.Claims;
using System.Text.Json;
using ILogger = Microsoft.Extensions.Logging.ILogger;

namespace Welletec.Common.Web.Server
{
    /// <summary>
    /// Middleware для записи в логи действия
    /// </summary>
    internal class ActionsLoggerMiddleware
    {
        private readonly RequestDelegate _Next;
        private readonly ActionsLogWriter _Writer;
        private readonly ILogger<ActionsLoggerMiddleware> _Logger;


        /// <summary>
        /// Запросы для которых нельзя использовать буферизацию
        /// </summary>
        private static readonly ActionType[] _StreamedActions = new ActionType[]
        {
            ActionType.GetUserPhoto,
            ActionType.GetRepositoryLog
        };

        /// <summary>
        /// ASP.NET Core creates conventional middleware once for the application, so these fields
        /// are shared by all requests. The handlers below must keep everything per request in the
        /// entry they are given, not in fields.
        /// </summary>
        public ActionsLoggerMiddleware(RequestDelegate next, ActionsLogWriter writer, ILogger<ActionsLoggerMiddleware> logger)
        {
            _Next = next;
            _Writer = writer;
            _Logger = logger;
        }

        public async Task Invoke(HttpContext context)
        {
            // Must run before CreateEntry: buffering makes the request body seekable, so the
            // CanSeek check in CreateRequestDescription passes and the body can be read for the
            // log.
            context.Request.EnableBuffering();

            var entry = CreateEntry(context);

            var syncIOFeature = context.Features.Get<IHttpBodyControlFeature>();
            if (syncIOFeature != null)
            {
                // Lets code that reads or writes the request and response bodies synchronously run
                // on servers that reject synchronous IO by default; when the feature is absent
                // nothing changes.
                syncIOFeature.AllowSynchronousIO = true;
            }

            // The choice rests on the action taken from the endpoint attribute. GetUserPhoto and
            // GetRepositoryLog go to the streamed path. Every other request, including those with
            // no attribute, has its whole response buffered in memory.
            if (!_StreamedActions.Contains(entry.Action))
            {
                await HandleRequest(context, entry);
            }
            else
            {
                // буфферизация в памяти всего ответа запрещена для запросов, ответом на которые является поток
                // иначе будет проблема соседствующая с OOM
                await HandleStreamedRequest(context, entry);
            }
        }

        private async Task HandleRequest(HttpContext context, ActionsLogEntryDto entry)
        {

            // The real response stream is swapped for a MemoryStream so the whole body written by
            // later middleware can be read for the log. The client receives nothing until the copy
            // at the end of this method.
            var originalResponseBody = context.Response.Body;
            using (var newResponseBody = new MemoryStream())
            {
                context.Response.Body = newResponseBody;

                await _Next(context);

                // Entries for endpoints without an ActionAttribute keep their default Action. When
                // that is Unknown nothing is logged, but the buffered body is still copied back
                // below.
                if (entry.Action != ActionType.Unknown)
                {
                    // Only 2xx counts as success: 200 and 204 give true, while 199, 302 and 404
                    // give false. The handlers use this flag to decide what to mask.
                    entry.IsSucceed = context.Response.StatusCode >= 200 && context.Response.StatusCode < 300;
                    entry.Response = CreateResponseDescription(context);
                    _Logger.LogDebug("Сформировано описание ответа в описании действия");

                    // Items.Add throws if the key is already present, so this middleware must run
                    // only once per request. The entry stored here is not the object passed to
                    // HandleEntry.
                    context.Items.Add("ActionsLogEntry", entry);

                    // Masking works on the clone and the writer receives that same clone, so the
                    // written entry is the masked form.
                    var clone = entry.Clone();
                    HandleEntry(clone);

                    string disable = Environment.GetEnvironmentVariable("WELLETEC_DISABLE_PROFILES_ACTIONS_LOGGING");
                    // Profile actions are skipped only when the variable equals "true" in any case
                    // and the action lies in the range from AddNode to
                    // ExportNode (the profiles actions). This relies on the enum order of ActionType, so a
                    // new action placed inside that range is excluded too. The streamed path never
                    // checks this variable.
                    if (!(disable?.ToLower() == "true" && (entry.Action >= ActionType.AddNode && entry.Action <= ActionType.ExportNode)))
                        await _Writer.WriteAsync(clone);
                }
                // Rewinding is required because writing left the position at the end, and
                // CopyToAsync copies from the current position. Restoring the original stream lets
                // outer middleware and the server write to the real response.
                newResponseBody.Seek(0, SeekOrigin.Begin);
                await newResponseBody.CopyToAsync(originalResponseBody);
                context.Response.Body = originalResponseBody;
            }
        }

        private async Task HandleStreamedRequest(HttpContext context, ActionsLogEntryDto entry)
        {
            // The body is not captured here: the endpoint writes straight to the client. The entry
            // can hold only status and content type, and handlers for these actions see no
            // response body.
            await _Next(context);

            if (entry.Action != ActionType.Unknown)
            {
                entry.IsSucceed = context.Response.StatusCode >= 200 && context.Response.StatusCode < 300;

                entry.Response = new ActionsLogEntryResponseDto
                {
                    Status = context.Response.StatusCode,
                    ContentType = context.Response.ContentType ?? string.Empty
                };
                _Logger.LogDebug("Сформировано описание ответа в описании действия");

                context.Items.Add("ActionsLogEntry", entry);

                var clone = entry.Clone();
                HandleEntry(clone);
                await _Writer.WriteAsync(clone);
            }
        }

        /// <summary>
        /// Создание записи
        /// </summary>
        /// <param name="context">Контекст http запроса</param>
        /// <returns>Запись в логе</returns>
        private ActionsLogEntryDto CreateEntry(HttpContext context)
        {
            var entry = new ActionsLogEntryDto();

            // If no endpoint has been selected for the request, GetEndpoint returns null and the
            // request is treated like one without an attribute.
            var attr = context.GetEndpoint()?.Metadata.OfType<ActionAttribute>().FirstOrDefault();
            // For unattributed endpoints the entry keeps its default values: no timestamp, user or
            // request description.
            if (attr == null) return entry;

            // Milliseconds since the Unix epoch in UTC, taken before the endpoint runs, so it
            // marks the start of the request.
            entry.Timestamp = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
            entry.Action = attr.Type;
            // For login and token actions this id may later be replaced by the one found in the
            // issued access token.
            entry.UserId = context.GetUserId();
            _Logger.LogDebug("Сформировано описание действия");

            entry.Request = CreateRequestDescription(context);
            _Logger.LogDebug("Сформировано описание запроса в описании действия");

            return entry;
        }


        private void HandleEntry(ActionsLogEntryDto logEntry)
        {

            // The handler is found by name: ActionType.Login looks up a private instance method
            // LoginHandler taking the entry. Actions without such a method are written as
            // captured, so renaming an enum member or a handler drops its masking without any
            // error.
            var regMethodInfo = GetType().GetMethod(logEntry.Action + "Handler", BindingFlags.NonPublic | BindingFlags.Instance);
            if (regMethodInfo != null)
            {
                // MethodInfo.Invoke wraps an exception thrown inside the handler in a
                // TargetInvocationException. That exception leaves this middleware before the
                // writer is called.
                regMethodInfo.Invoke(this, new object[] { logEntry });
                _Logger.LogDebug("Описание действия обработано в '{HandlerName}'", regMethodInfo.Name);
            }
        }


        /// <summary>
        /// Формирование описания запроса
        /// </summary>
        private ActionsLogEntryRequestDto CreateRequestDescription(HttpContext context)
        {
            var request = new ActionsLogEntryRequestDto();
            // RemoteIpAddress is null when the connection has no IP endpoint, and From is then an
            // empty string.
            request.From = context.Connection.RemoteIpAddress?.ToString() ?? string.Empty;
            request.Token = context.Request.Headers.GetJwtAccessToken();
            request.Method = context.Request.Method;
            request.Path = context.Request.Path;
            request.ContentType = context.Request.ContentType ?? string.Empty;

            // True after EnableBuffering in Invoke; when the stream cannot seek, Body is not set
            // here.
            if (context.Request.Body.CanSeek)
                request.Body = context.Request.Body.ReadObject<string>(true) ?? string.Empty;
            return request;
        }

        /// <summary>
        /// Формирование описания ответа
        /// </summary>
        private ActionsLogEntryResponseDto CreateResponseDescription(HttpContext context)
        {
            var response = new ActionsLogEntryResponseDto();
            response.Status = context.Response.StatusCode;
            response.ContentType = context.Response.ContentType ?? string.Empty;
            // Reads the MemoryStream installed by HandleRequest. Only the buffered path calls
            // this, since the streamed path has no readable copy of the response.
            response.Body = context.Response.Body.ReadObject<string>(false) ?? string.Empty;

            return response;
        }

        #region обработчики описания действий

        /// <summary>
        /// Обработчик входа
        /// </summary>
        private void LoginHandler(ActionsLogEntryDto entry)
        {
            #region Обработка описания запроса
            if (entry.Request.Body != string.Empty)
            {
                var requestBody = JsonSerializer.Deserialize<AuthRequestDto>(entry.Request.Body);
                if (requestBody != null)
                {
                    // The password becomes as many asterisks as it had characters: "secret1"
                    // becomes "*******". The length stays visible, the text does not.
                    requestBody.Password = new string('*', requestBody.Password!.Length);
                    // The second-factor payloads are replaced only when present, so requests
                    // without them keep those fields as sent.
                    if (!string.IsNullOrEmpty(requestBody.Auth2RegistrationResponse?.SignedPayload))
                    {
                        requestBody.Auth2RegistrationResponse.SignedPayload = "***";
                        requestBody.Auth2RegistrationResponse.Certificate = "***";
                    }
                    if (!string.IsNullOrEmpty(requestBody.Auth2Response?.SignedPayload))
                        requestBody.Auth2Response.SignedPayload = "***";

                    // Re-serialized with the shared options, so the logged body reflects the DTO's
                    // properties, not the raw text sent.
                    entry.Request.Body = JsonSerializer.Serialize(requestBody, Globals.DefaultJsonSerializerOptions);
                }
            }
            #endregion

            #region Обработка описания ответа
            if (entry.IsSucceed)
            {
                // The user id comes from the newly issued access token, read before that token is
                // masked. If the response has none, the token sent with the request is used
                // instead.
                var authToken = string.Empty;
                #region Описания ответ
                if (!string.IsNullOrEmpty(entry.Response.Body))
                {
                    var response = JsonSerializer.Deserialize<AuthResponseDto>(entry.Response.Body);
                    if (response != null)
                    {
                        authToken = response.AccessToken;
                        response.AccessToken = "***";
                        response.RefreshToken = "***";

                        entry.Response.Body = JsonSerializer.Serialize(response, Globals.DefaultJsonSerializerOptions);
                    }
                }
                #endregion

                #region Описания запрос
                if (string.IsNullOrEmpty(authToken))
                {
                    authToken = entry.Request.Token;
                }
                #endregion

                #region Обновление UserId в описании
                if (!string.IsNullOrEmpty(authToken))
                {
                    var handler = new JwtSecurityTokenHandler();
                    // ReadJwtToken only decodes the token, checking neither signature nor
                    // lifetime, and throws if the text is not a well-formed JWT.
                    var jwtSecurityToken = handler.ReadJwtToken(authToken);
                    // The claim type is compared to the literal name in the token payload. A token
                    // carrying the id under another claim name leaves UserId as it was.
                    var id = jwtSecurityToken?.Claims?.FirstOrDefault(item => item.Type == "nameidentifier")?.Value;

                    // Ids that are not GUIDs are ignored, keeping the UserId set in CreateEntry.
                    if (!string.IsNullOrWhiteSpace(id) && Guid.TryParse(id, out var guid))
                    {
                        entry.UserId = guid;
                    }
                }
                #endregion
            }
            else
            {
                // On failure the logged body becomes plain text, either a placeholder or an error
                // description, hence the content type change.
                entry.Response.ContentType = "text/plain";

                // For statuses 498 and 499 the body is hidden entirely and nothing is parsed.
                if (entry.Response.Status == 498 || entry.Response.Status == 499)
                {
                    entry.Response.Body = "***";
                    return;
                }

                var result = JsonSerializer.Deserialize<AuthErrorDto>(entry.Response.Body);

                // Any other failure keeps only ErrorDescription from the JSON error body, or an
                // empty string when it is absent.
                entry.Response.Body = result?.ErrorDescription ?? string.Empty;
            }
            #endregion
        }

        /// <summary>
        /// Обработчик для запроса "Получение сессии пользователя"
        /// </summary>
        private void GetSessionHandler(ActionsLogEntryDto entry)
        {
            // Failed responses are written as captured.
            if (!entry.IsSucceed) return;

            var session = JsonSerializer.Deserialize<UserSessionDto>(entry.Response.Body);
            // The photo bytes become an empty array, so the logged session carries no image data.
            if (session?.User.Photo?.Length > 0)
                session.User.Photo = Array.Empty<byte>();

            entry.Response.Body = JsonSerializer.Serialize(session, Globals.DefaultJsonSerializerOptions);
        }

        /// <summary>
        /// Обработчик для запроса "Получения access_token по refresh_token"
        /// </summary>
        private void UpdateAccessTokenHandler(ActionsLogEntryDto entry)
        {
            // Follows the success branch of LoginHandler without any request body masking. Both
            // tokens in the response are masked, and UserId comes from the issued access token or
            // else from the request token.
            if (!entry.IsSucceed) return;

            var authToken = string.Empty;
            #region Описания ответ
            if (!string.IsNullOrEmpty(entry.Response.Body))
            {
                var response = JsonSerializer.Deserialize<AuthResponseDto>(entry.Response.Body);
                if (response != null)
                {
                    authToken = response.AccessToken;
                    response.AccessToken = "***";
                    response.RefreshToken = "***";

                    entry.Response.Body = JsonSerializer.Serialize(response, Globals.DefaultJsonSerializerOptions);
                }
            }
            #endregion

            #region Описания запрос
            if (string.IsNullOrEmpty(authToken))
            {
                authToken = entry.Request.Token;
            }
            #endregion

            #region Обновление UserId в описании
            if (!string.IsNullOrEmpty(authToken))
            {
                var handler = new JwtSecurityTokenHandler();
                var jwtSecurityToken = handler.ReadJwtToken(authToken);
                var id = jwtSecurityToken?.Claims?.FirstOrDefault(item => item.Type == "nameidentifier")?.Value;

                if (!string.IsNullOrWhiteSpace(id) && Guid.TryParse(id, out var guid))
                {
                    entry.UserId = guid;
                }
            }
            #endregion
        }

        /// <summary>
        /// Обработчик для запроса "Обмена кода авторизации на jwt в юридическом лице"
        /// </summary>
        private void ExchangeAccessTokenHandler(ActionsLogEntryDto entry)
        {
            // Same steps as UpdateAccessTokenHandler: mask both tokens in the response and take
            // UserId from the issued access token, falling back to the request token.
            if (!entry.IsSucceed) return;

            var authToken = string.Empty;
            #region Описания ответ
            if (!string.IsNullOrEmpty(entry.Response.Body))
            {
                var response = JsonSerializer.Deserialize<AuthResponseDto>(entry.Response.Body);
                if (response != null)
                {
                    authToken = response.AccessToken;
                    response.AccessToken = "***";
                    response.RefreshToken = "***";

                    entry.Response.Body = JsonSerializer.Serialize(response, Globals.DefaultJsonSerializerOptions);
                }
            }
            #endregion

            #region Описания запрос
            if (string.IsNullOrEmpty(authToken))
            {
                authToken = entry.Request.Token;
            }
            #endregion

            #region Обновление UserId в описании
            if (!string.IsNullOrEmpty(authToken))
            {
                var handler = new JwtSecurityTokenHandler();
                var jwtSecurityToken = handler.ReadJwtToken(authToken);
                var id = jwtSecurityToken?.Claims?.FirstOrDefault(item => item.Type == "nameidentifier")?.Value;

                if (!string.IsNullOrWhiteSpace(id) && Guid.TryParse(id, out var guid))
                {
                    entry.UserId = guid;
                }
            }
            #endregion
        }

        /// <summary>
        /// Обработчик для запроса "Смены пароля"
        /// </summary>
        private void ChangePasswordHandler(ActionsLogEntryDto entry)
        {
            // Only the new password is masked; every other field is written as sent, after
            // re-serialization.
            if (entry.Request.Body == string.Empty) return;

            var body = JsonSerializer.Deserialize<AuthChangePasswordRequestDto>(entry.Request.Body);
            if (!string.IsNullOrEmpty(body?.NewPassword))
            {
                body.NewPassword = new string('*', body.NewPassword.Length);
            }

            entry.Request.Body = JsonSerializer.Serialize(body, Globals.DefaultJsonSerializerOptions);
        }

        /// <summary>
        /// Обработчик для запроса "Создания нового пользователя"
        /// </summary>
        private void AddUserHandler(ActionsLogEntryDto entry)
        {
            if (entry.Request.Body == string.Empty) return;

            var body = JsonSerializer.Deserialize<UserDto>(entry.Request.Body);
            if (!string.IsNullOrEmpty(body?.Password))
            {
                // Masked to the same length, as in LoginHandler; the photo is cleared as well, as
                // in UpdateUserHandler.
                body.Password = new string('*', body.Password.Length);
            }
            // не сериализуем фотографии для оптимизации
            if (body?.Photo?.Length > 0) body.Photo = Array.Empty<byte>();

            entry.Request.Body = JsonSerializer.Serialize(body, Globals.DefaultJsonSerializerOptions);
        }

        /// <summary>
        /// Обработчик для запроса "Обновления пользователя"
        /// </summary>
        private void UpdateUserHandler(ActionsLogEntryDto entry)
        {
            if (entry.Request.Body == string.Empty) return;

            var body = JsonSerializer.Deserialize<UserDto>(entry.Request.Body);
            if (!string.IsNullOrEmpty(body?.Password))
            {
                body.Password = new string('*', body.Password.Length);
            }

            // не сериализуем фотографии для оптимизации
            if (body?.Photo?.Length > 0) body.Photo = Array.Empty<byte>();

            entry.Request.Body = JsonSerializer.Serialize(body, Globals.DefaultJsonSerializerOptions);
        }

        /// <summary>
        /// Обработчик для запроса "Обновления пароля пользователя"
        /// </summary>
        private void UpdateUserPasswordHandler(ActionsLogEntryDto entry)
        {
            if (entry.Request.Body == string.Empty) return;

            var body = JsonSerializer.Deserialize<UpdateUserPasswordRequestDto>(entry.Request.Body);
            if (!string.IsNullOrEmpty(body?.NewPassword))
            {
                body.NewPassword = new string('*', body.NewPassword.Length);
            }
            // Both the current and the new password are masked, each keeping its length.
            if (!string.IsNullOrEmpty(body?.CurrentPassword))
            {
                body.CurrentPassword = new string('*', body.CurrentPassword.Length);
            }

            entry.Request.Body = JsonSerializer.Serialize(body, Globals.DefaultJsonSerializerOptions);
        }

        /// <summary>
        /// Обработчик для запроса "Обновления сертификата пользователя"
        /// </summary>
        private void UpdateUserCertificateHandler(ActionsLogEntryDto entry)
        {
            // The whole body is replaced, whatever it contains; an empty body stays empty.
            if (entry.Request.Body != string.Empty)
                entry.Request.Body = "***";
        }

        /// <summary>
        /// Обработчик для запроса "Обновления конфигурации сервера"
        /// </summary>
        private void UpdateServerConfigurationHandler(ActionsLogEntryDto entry)
        {
            var config = JsonSerializer.Deserialize<ServerConfigDto>(entry.Request.Body);
            if (config == null) return;
            
            if (!string.IsNullOrEmpty(config.Repository.Location))
            {
                // The location is parsed into a connection string builder so that only its
                // password is replaced and the rest of the location stays readable.
                var builder = DbConnectionStringBuilder.Parse(new RepositoryLocation(config.Repository.Location));
                if (!string.IsNullOrEmpty(builder?.Password))
                {
                    builder.Password = "***";
                }
                // If parsing yields no builder, the location is written as null.
                config.Repository.Location = builder?.ToRepositoryLocation()?.ToString();
            }

            // The super user and RabbitMQ passwords become "***" whatever their length, unlike
            // user passwords, which keep their length.
            if (!string.IsNullOrEmpty(config.Security.SuperUserPassword))
            {
                config.Security.SuperUserPassword = "***";
            }

            if (!string.IsNullOrEmpty(config.Synchronization.RabbitMq.Password))
            {
                config.Synchronization.RabbitMq.Password = "***";
            }
            
            entry.Request.Body = JsonSerializer.Serialize(config, Globals.DefaultJsonSerializerOptions);
        }

        /// <summary>
        /// Обработчик для запроса "Обновления конфигурации репозитория"
        /// </summary>
        private void UpdateRepositoryConfigurationHandler(ActionsLogEntryDto entry)
        {
            var config = JsonSerializer.Deserialize<RepositoryConfigDto>(entry.Request.Body);
            if (config == null) return;

            if (!string.IsNullOrEmpty(config.Location))
            {
                // Same location masking as in UpdateServerConfigurationHandler.
                var builder = DbConnectionStringBuilder.Parse(new RepositoryLocation(config.Location));
                if (!string.IsNullOrEmpty(builder?.Password))
                {
                    builder.Password = "***";
                }
                config.Location = builder?.ToRepositoryLocation()?.ToString();
            }

            entry.Request.Body = JsonSerializer.Serialize(config, Globals.DefaultJsonSerializerOptions);
        }

        /// <summary>
        /// Обработчик для запроса "Обновления конфигурации безопасности"
        /// </summary>
        private void UpdateSecurityConfigurationHandler(ActionsLogEntryDto entry)
        {
            var config = JsonSerializer.Deserialize<SecurityConfigDto>(entry.Request.Body);
            if (config == null) return;

            if (!string.IsNullOrEmpty(config.SuperUserPassword))
            {
                // Fixed placeholder, so the logged length says nothing about the password.
                config.SuperUserPassword = "***";
            }

            entry.Request.Body = JsonSerializer.Serialize(config, Globals.DefaultJsonSerializerOptions);
        }

        /// <summary>
        /// Обработчик для запроса "Обновления конфигурации синхронизации"
        /// </summary>
        private void UpdateSynchronizationConfigurationHandler(ActionsLogEntryDto entry)
        {
            var config = JsonSerializer.Deserialize<SynchronizationConfigDto>(entry.Request.Body);
            if (config == null) return;

            if (!string.IsNullOrEmpty(config.RabbitMq.Password))
            {
                // Only the password is replaced; the other RabbitMQ settings are written as sent.
                config.RabbitMq.Password = "***";
            }

            entry.Request.Body = JsonSerializer.Serialize(config, Globals.DefaultJsonSerializerOptions);
        }
        #endregion обработчики описания действий
    }
}
