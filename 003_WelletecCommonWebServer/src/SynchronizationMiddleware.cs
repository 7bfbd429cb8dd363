using Welletec.Common.Web.DataModels;
using Welletec.Common.Web.DataModels.Synchronization;
using UserDto = Welletec.Common.Web.DataModels.Synchronization.UserDto;
using RoleDto = Welletec.Common.Web.DataModels.Synchronization.RoleDto;
using UnitDto = Welletec.Common.Web.DataModels.Synchronization.UnitDto;
using PostDto = Welletec.Common.Web.DataModels.Synchronization.PostDto;
using Welletec.Common.Web.Repositories;
using Welletec.Common.Web.Server.Cryptography;
using Welletec.Common.Web.Server.Configuration;
using Welletec.Common.Web.Server.Logging;
using Microsoft.AspNetCore.Http;
using System.Globalization;
using System.Reflection;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace Welletec.Common.Web.Server
{
    /// <summary>
    /// Middleware для фиксации событий
    /// </summary>
    internal class SynchronizationMiddleware
    {
        #region Поля


        /// <summary>
        /// Делегат RequestDelegate
        /// </summary>
        private readonly RequestDelegate _Next;

        /// <summary>
        /// Клиент брокера сообщений
        /// </summary>
        private readonly IMessageBroker _MessageBroker;

        /// <summary>
        /// Менеджер сессий смены пароля
        /// </summary>
        private readonly ChangePasswordSessionsManager _ChangePasswordSessionsManager;

        #endregion

        #region Конструкторы

        /// <summary>
        /// Конструктор
        /// </summary>
        /// <param name="next">Делегат RequestDelegate</param>
        /// <param name="messageBroker">Клиент брокера сообщений</param>
        /// <param name="changePasswordSessionsManager">Менеджер сессий смены пароля</param>
        public SynchronizationMiddleware(RequestDelegate next, IMessageBroker messageBroker, ChangePasswordSessionsManager changePasswordSessionsManager)
        {
            // The framework creates middleware once and reuses it across requests. Per-request
            // services such as the repository and the logger therefore arrive as Invoke
            // parameters, not through this constructor.
            _Next = next;
            _MessageBroker = messageBroker;
            _ChangePasswordSessionsManager = changePasswordSessionsManager;
        }

        #endregion

        #region Методы
        
        /// <summary>
        /// Метод обработки запроса
        /// </summary>
        /// <param name="context">Контекст запроса</param>
        /// <param name="serverConfig">Конфигурация Web-сервера</param>
        /// <param name="repository">Репозиторий</param>
        /// <param name="logger">Компонент логирования</param>
        public async Task Invoke(HttpContext context, ServerConfig serverConfig, IRepository repository, ILogger<SynchronizationMiddleware> logger)
        {
            // Если фиксация событий не включена
            if (!serverConfig.Synchronization.IsEnabled)
            {
                // Выполняем запрос
                await _Next(context);
                // With synchronization disabled the request runs with no timestamp read and no
                // message.
                return;
            }

            // The endpoint is null when routing found no match, so action is null too and the
            // request simply passes through.
            Endpoint? endpoint = context.GetEndpoint();
            ActionAttribute? action = endpoint?.Metadata.OfType<ActionAttribute>().FirstOrDefault();

            // Если атрибут Action не найден или не задан действие, которое следует фиксировать
            if (action is null || !Globals.SynchronizableActions.Contains(action.Type))
            {
                // Выполняем запрос
                await _Next(context);
                // Actions outside Globals.SynchronizableActions skip the timestamp read, which
                // saves a repository call per request.
                return;
            }

            // The timestamp is read before the request runs, so it reflects the state before this
            // change. It goes out as PrevTimestamp, which lets a consumer check that it has
            // applied everything up to this point. Moving this call below _Next would make it
            // return the timestamp of the change itself.
            long? prevTimestamp = await repository.GetTimestamp(context.RequestAborted);

            // Выполняем запрос
            await _Next(context);

            // Only 2xx responses are published. For example, 204 is published, while 302 or 400 is
            // not.
            int statusCode = context.Response.StatusCode;
            //Если статус кода ответа не является успешным
            if (statusCode < StatusCodes.Status200OK || statusCode >= StatusCodes.Status300MultipleChoices)
            {
                // A failed request changed nothing, so nothing is sent. The timestamp read earlier
                // is discarded.
                return;
            }

            // Получение записи лога действий
            if (context.Items["ActionsLogEntry"] is not ActionsLogEntryDto actionLogEntry)
            {
                // The log entry is expected in Items under "ActionsLogEntry" once the rest of the
                // pipeline has run. If it is absent or has another type, no message is sent.
                return;
            }

            // The message is built only after the response status is final, because handlers read
            // both the request and response bodies from the log entry.
            HandleAction(context, actionLogEntry, prevTimestamp, logger);
        }


        #region Методы-обработчики действий


        /// <summary>
        /// Метод обработки действия
        /// </summary>
        /// <param name="context">Контекст запроса</param>
        /// <param name="logEntry">Запись лога фиксации событий</param>
        /// <param name="prevTimestamp">Временная метка</param>
        /// <param name="logger">Компонент логирования</param>
        private void HandleAction(HttpContext context, ActionsLogEntryDto logEntry, long? prevTimestamp, ILogger logger)
        {
            // Handlers are found by name, as "<Action>Handler" (for example AddUser gives
            // AddUserHandler). They must be non-public instance methods. Renaming a handler or an
            // action value without renaming the other drops that action's messages without any
            // error.
            MethodInfo? handlerMethod = GetType().GetMethod($"{logEntry.Action}Handler", BindingFlags.NonPublic | BindingFlags.Instance);

            // A handler declared as string? still has the return type string at runtime, because
            // nullable annotations do not change the type. Both declared forms pass this check.
            if (handlerMethod is null || handlerMethod.ReturnType != typeof(string))
            {
                return;
            }

            #pragma warning disable CS8605
            // The argument order (log entry, then context) must match every handler signature, or
            // Invoke throws. An exception thrown inside a handler reaches the caller wrapped in
            // TargetInvocationException.
            string? data = (string?)handlerMethod.Invoke(this, [logEntry, context]); 
            #pragma warning restore CS8605

            if (data is null)
            {
                return;
            }

            // Log timestamps are Unix milliseconds and go out as UTC. For example, 1000 becomes
            // 1970-01-01 00:00:01 UTC.
            MessageDto message = new()
            {
                Type = logEntry.Action,
                Timestamp = DateTimeOffset.FromUnixTimeMilliseconds(logEntry.Timestamp).UtcDateTime,
                PrevTimestamp = prevTimestamp.HasValue ? DateTimeOffset.FromUnixTimeMilliseconds(prevTimestamp.Value).UtcDateTime : null,
                Data = data
            };

            // Замена типа действия CreateModelEmpty на CreateModel
            #pragma warning disable CS1718
            if (message.Type == ActionType.CreateModelEmpty) message.Type = ActionType.CreateModel;
            #pragma warning restore CS1718

            // Фиксация сообщения
            _MessageBroker.PostSynchronizationMessage(message);
            // This runs only after the message has been handed to the broker, so the line is
            // logged only when a message was posted.
            logger.LogInformation("Сообщение с описанием синхронизируемых данных передано службе доставки");
        }

        /// <summary>
        /// Метод обработки действия ChangePassword
        /// </summary>
        /// <param name="logEntry">Запись лога фиксации событий</param>
        /// <param name="context">Контекст запроса</param>
        /// <returns>Строка в формате JSON</returns>
        private string? ChangePasswordHandler(ActionsLogEntryDto logEntry, HttpContext context)
        {
            string? jsonString = logEntry.Request.Body;

            if (jsonString is null)
            {
                return null;
            }

            // This is deserialized with default options, so property names must match case
            // exactly. Malformed JSON throws a JsonException, which propagates out of Invoke after
            // the response has already been produced.
            AuthChangePasswordRequestDto? model = JsonSerializer.Deserialize<AuthChangePasswordRequestDto>(jsonString);

            if (model?.NewPassword is null)
            {
                return null;
            }

            // The request carries a session id, not a user id, so the user is resolved through the
            // session manager. If the session no longer resolves at this point, no message is
            // sent.
            Guid? userId = _ChangePasswordSessionsManager.GetSessionUserId(model.SessionId);

            if (userId is null)
            {
                return null;
            }

            // Only a hash of the new password leaves the service, never the plain text.
            JsonObject data = new()
            {
                ["id"] = userId,
                ["password"] = PasswordHashGenerator.Create(model.NewPassword)
            };

            return JsonSerializer.Serialize(data, Globals.DefaultJsonSerializerOptions);
        }

        /// <summary>
        /// Метод обработки действия AddUser
        /// </summary>
        /// <param name="logEntry">Запись лога фиксации событий</param>
        /// <param name="context">Контекст запроса</param>
        /// <returns>Строка в формате JSON</returns>
        private string? AddUserHandler(ActionsLogEntryDto logEntry, HttpContext context)
        {
            // The request body must not be null here, because Deserialize throws on a null string.
            UserDto? userModel = JsonSerializer.Deserialize<UserDto>(logEntry.Request.Body!);

            if (userModel is null)
            {
                return null;
            }

            // A new user's id is assigned by the server and is known only from the response body.
            // It overwrites whatever id the request carried.
            Guid? userId = GetIdFromResponse(logEntry);

            if (userId is null)
            {
                return null;
            }

            userModel.Id = userId.Value;

            // A null password stays null, so the message carries no password. A present one is
            // replaced by its hash before serialization.
            if (userModel.Password is not null)
            {
                userModel.Password = PasswordHashGenerator.Create(userModel.Password);
            }
            
            return JsonSerializer.Serialize(userModel, Globals.DefaultJsonSerializerOptions);
        }

        /// <summary>
        /// Метод обработки действия UpdateUser
        /// </summary>
        /// <param name="logEntry">Запись лога фиксации событий</param>
        /// <param name="context">Контекст запроса</param>
        /// <returns>Строка в формате JSON</returns>
        private string? UpdateUserHandler(ActionsLogEntryDto logEntry, HttpContext context)
        {
            // For updates, the id is taken as it stands in the request body. It is not read from
            // the route.
            UserDto? userModel = JsonSerializer.Deserialize<UserDto>(logEntry.Request.Body!);

            if (userModel is null)
            {
                return null;
            }

            if (userModel.Password is not null)
            {
                userModel.Password = PasswordHashGenerator.Create(userModel.Password);
            }
            
            return JsonSerializer.Serialize(userModel, Globals.DefaultJsonSerializerOptions);
        }

        /// <summary>
        /// Метод обработки действия DeleteUser
        /// </summary>
        /// <param name="logEntry">Запись лога фиксации событий</param>
        /// <param name="context">Контекст запроса</param>
        /// <returns>Строка в формате JSON</returns>
        private string DeleteUserHandler(ActionsLogEntryDto logEntry, HttpContext context)
        {
            // The body text is used verbatim as the id string, without JSON parsing.
            JsonObject data = new()
            {
                ["id"] = logEntry.Request.Body
            };

            return JsonSerializer.Serialize(data, Globals.DefaultJsonSerializerOptions);
        }

        /// <summary>
        /// Метод обработки действия UpdateUserPassword
        /// </summary>
        /// <param name="logEntry">Запись лога фиксации событий</param>
        /// <param name="context">Контекст запроса</param>
        /// <returns>Строка в формате JSON</returns>
        private string? UpdateUserPasswordHandler(ActionsLogEntryDto logEntry, HttpContext context)
        {
            // GetIdFromRoute returns an empty string, not null, when the route value is missing,
            // so an empty id can pass this check.
            string? id = GetIdFromRoute(context, "id");
            if (id is null)
            {
                return null;
            }

            string? jsonString = logEntry.Request.Body;
            if (jsonString is null)
            {
                return null;
            }

            // Only NewPassword is used. The message carries its hash and the route id.
            var model = JsonSerializer.Deserialize<UpdateUserPasswordRequestDto>(jsonString);

            if (model?.NewPassword is null)
            {
                return null;
            }

            JsonObject data = new()
            {
                ["id"] = id,
                ["password"] = PasswordHashGenerator.Create(model.NewPassword)
            };

            return JsonSerializer.Serialize(data, Globals.DefaultJsonSerializerOptions);
        }

        /// <summary>
        /// Метод обработки действия UpdateUserPhoto
        /// </summary>
        /// <param name="logEntry">Запись лога фиксации событий</param>
        /// <param name="context">Контекст запроса</param>
        /// <returns>Строка в формате JSON</returns>
        private string? UpdateUserPhotoHandler(ActionsLogEntryDto logEntry, HttpContext context)
        {
            // The photo body is forwarded as raw text, and a null body is sent as a JSON null.
            string? photo = logEntry.Request.Body;

            string? id = GetIdFromRoute(context, "id");
            if (id is null)
            {
                return null;
            }

            JsonObject data = new()
            {
                ["id"] = id,
                ["photo"] = photo
            };

            return JsonSerializer.Serialize(data, Globals.DefaultJsonSerializerOptions);
        }

        /// <summary>
        /// Метод обработки действия UpdateUserStatus
        /// </summary>
        /// <param name="logEntry">Запись лога фиксации событий</param>
        /// <param name="context">Контекст запроса</param>
        /// <returns>Строка в формате JSON</returns>
        private string? UpdateUserStatusHandler(ActionsLogEntryDto logEntry, HttpContext context)
        {
            string? jsonString = logEntry.Request.Body;

            // The body must be a plain integer. NumberStyles.Integer allows surrounding whitespace
            // and a sign, so " -1 " parses as -1, while a quoted "\"3\"" fails and no message is
            // sent. InvariantCulture keeps parsing independent of server locale.
            if (jsonString is null ||
                !int.TryParse(jsonString, NumberStyles.Integer, CultureInfo.InvariantCulture, out int status))
            {
                return null;
            }

            string? id = GetIdFromRoute(context, "id");
            if (id is null)
            {
                return null;
            }

            JsonObject data = new()
            {
                ["id"] = id,
                ["status"] = status
            };

            return JsonSerializer.Serialize(data, Globals.DefaultJsonSerializerOptions);
        }

        /// <summary>
        /// Метод обработки действия UpdateUserAttributes
        /// </summary>
        /// <param name="logEntry">Запись лога фиксации событий</param>
        /// <param name="context">Контекст запроса</param>
        /// <returns>Строка в формате JSON</returns>
        private string? UpdateUserAttributesHandler(ActionsLogEntryDto logEntry, HttpContext context)
        {
            // The attribute list comes from the request. Each item becomes {"name","value"}, and
            // an empty list sends an empty array.
            List<AttributeValueDto>? model = JsonSerializer.Deserialize<List<AttributeValueDto>>(logEntry.Request.Body!);

            if (model is null)
            {
                return null;
            }

            string? id = GetIdFromRoute(context, "id");
            if (id is null)
            {
                return null;
            }

            JsonObject data = new()
            {
                ["id"] = id,
                ["attributes"] = new JsonArray(model.Select(ConvertAttributeValueToJsonObject).Cast<JsonNode>().ToArray())
            };

            return JsonSerializer.Serialize(data, Globals.DefaultJsonSerializerOptions);
        }

        /// <summary>
        /// Метод обработки действия LinkUserWithRole
        /// </summary>
        /// <param name="logEntry">Запись лога фиксации событий</param>
        /// <param name="context">Контекст запроса</param>
        /// <returns>Строка в формате JSON</returns>
        private string? LinkUserWithRoleHandler(ActionsLogEntryDto logEntry, HttpContext context)
        {
            // The role id is the raw body and the user id comes from the route. Neither is
            // checked, so an empty or null value is sent as it is.
            string? roleId = logEntry.Request.Body;
            string? id = GetIdFromRoute(context, "id");

            JsonObject data = new()
            {
                ["roleId"] = roleId,
                ["userId"] = id
            };

            return JsonSerializer.Serialize(data, Globals.DefaultJsonSerializerOptions);
        }

        /// <summary>
        /// Метод обработки действия UnlinkUserWithRole
        /// </summary>
        /// <param name="logEntry">Запись лога фиксации событий</param>
        /// <param name="context">Контекст запроса</param>
        /// <returns>Строка в формате JSON</returns>
        private string? UnlinkUserWithRoleHandler(ActionsLogEntryDto logEntry, HttpContext context)
        {
            string? roleId = logEntry.Request.Body;
            string? id = GetIdFromRoute(context, "id");

            JsonObject data = new()
            {
                ["roleId"] = roleId,
                ["userId"] = id
            };

            return JsonSerializer.Serialize(data, Globals.DefaultJsonSerializerOptions);
        }

        /// <summary>
        /// Метод обработки действия UpdateUserPrimaryPost
        /// </summary>
        /// <param name="logEntry">Запись лога фиксации событий</param>
        /// <param name="context">Контекст запроса</param>
        /// <returns>Строка в формате JSON</returns>
        private string UpdateUserPrimaryPostHandler(ActionsLogEntryDto logEntry, HttpContext context)
        {
            // The post id is the raw request body, and the user id is the route value.
            string? id = GetIdFromRoute(context, "id");
            string? postId = logEntry.Request.Body;

            JsonObject data = new()
            {
                ["postId"] = postId,
                ["userId"] = id
            };

            return JsonSerializer.Serialize(data, Globals.DefaultJsonSerializerOptions);
        }

        /// <summary>
        /// Метод обработки действия AddRole
        /// </summary>
        /// <param name="logEntry">Запись лога фиксации событий</param>
        /// <param name="context">Контекст запроса</param>
        /// <returns>Строка в формате JSON</returns>
        private string? AddRoleHandler(ActionsLogEntryDto logEntry, HttpContext context)
        {
            RoleDto? roleModel = JsonSerializer.Deserialize<RoleDto>(logEntry.Request.Body!);

            if (roleModel is null)
            {
                return null;
            }

            // As with users, the new role's id is known only from the response.
            Guid? roleId = GetIdFromResponse(logEntry);

            if (roleId is null)
            {
                return null;
            }

            roleModel.Id = roleId.Value;
            
            return JsonSerializer.Serialize(roleModel, Globals.DefaultJsonSerializerOptions);
        }

        /// <summary>
        /// Метод обработки действия UpdateRole
        /// </summary>
        /// <param name="logEntry">Запись лога фиксации событий</param>
        /// <param name="context">Контекст запроса</param>
        /// <returns>Строка в формате JSON</returns>
        private string? UpdateRoleHandler(ActionsLogEntryDto logEntry, HttpContext context)
        {
            RoleDto? roleModel = JsonSerializer.Deserialize<RoleDto>(logEntry.Request.Body!);

            if (roleModel is null)
            {
                return null;
            }

            return JsonSerializer.Serialize(roleModel, Globals.DefaultJsonSerializerOptions);
        }

        /// <summary>
        /// Метод обработки действия DeleteRole
        /// </summary>
        /// <param name="logEntry">Запись лога фиксации событий</param>
        /// <param name="context">Контекст запроса</param>
        /// <returns>Строка в формате JSON</returns>
        private string DeleteRoleHandler(ActionsLogEntryDto logEntry, HttpContext context)
        {
            // The body is taken verbatim as the role id.
            string jsonString = logEntry.Request.Body!;

            JsonObject data = new()
            {
                ["id"] = jsonString
            };

            return JsonSerializer.Serialize(data, Globals.DefaultJsonSerializerOptions);
        }

        /// <summary>
        /// Метод обработки действия SetRoleAttributes
        /// </summary>
        /// <param name="logEntry">Запись лога фиксации событий</param>
        /// <param name="context">Контекст запроса</param>
        /// <returns>Строка в формате JSON</returns>
        private string? SetRoleAttributesHandler(ActionsLogEntryDto logEntry, HttpContext context)
        {
            List<AttributeValueDto>? model = JsonSerializer.Deserialize<List<AttributeValueDto>>(logEntry.Request.Body!);

            if (model is null)
            {
                return null;
            }

            string? id = GetIdFromRoute(context, "id");
            if (id is null)
            {
                return null;
            }

            JsonObject data = new()
            {
                ["id"] = id,
                ["attributes"] = new JsonArray(model.Select(ConvertAttributeValueToJsonObject).Cast<JsonNode>().ToArray())
            };

            return JsonSerializer.Serialize(data, Globals.DefaultJsonSerializerOptions);
        }

        /// <summary>
        /// Метод обработки действия AddAttribute
        /// </summary>
        /// <param name="logEntry">Запись лога фиксации событий</param>
        /// <param name="context">Контекст запроса</param>
        /// <returns>Строка в формате JSON</returns>
        private string AddAttributeHandler(ActionsLogEntryDto logEntry, HttpContext context)
        {
            // The response body is forwarded unchanged, with no re-serialization, so its property
            // naming follows the endpoint's output rather than DefaultJsonSerializerOptions.
            return logEntry.Response.Body!;
        }

        /// <summary>
        /// Метод обработки действия UpdateAttribute
        /// </summary>
        /// <param name="logEntry">Запись лога фиксации событий</param>
        /// <param name="context">Контекст запроса</param>
        /// <returns>Строка в формате JSON</returns>
        private string UpdateAttributeHandler(ActionsLogEntryDto logEntry, HttpContext context)
        {
            // Same as AddAttribute: the response body is forwarded unchanged.
            return logEntry.Response.Body!;
        }

        /// <summary>
        /// Метод обработки действия DeleteAttribute
        /// </summary>
        /// <param name="logEntry">Запись лога фиксации событий</param>
        /// <param name="context">Контекст запроса</param>
        /// <returns>Строка в формате JSON</returns>
        private string DeleteAttributeHandler(ActionsLogEntryDto logEntry, HttpContext context)
        {
            // Attributes are deleted by name, so the key is "name" rather than "id".
            string jsonString = logEntry.Request.Body!;

            JsonObject data = new()
            {
                ["name"] = jsonString
            };

            return JsonSerializer.Serialize(data, Globals.DefaultJsonSerializerOptions);
        }

        /// <summary>
        /// Метод обработки действия AddUnit
        /// </summary>
        /// <param name="logEntry">Запись лога фиксации событий</param>
        /// <param name="context">Контекст запроса</param>
        /// <returns>Строка в формате JSON</returns>
        private string? AddUnitHandler(ActionsLogEntryDto logEntry, HttpContext context)
        {
            UnitDto? unitModel = JsonSerializer.Deserialize<UnitDto>(logEntry.Request.Body!);

            if (unitModel is null)
            {
                return null;
            }

            // The new unit's id comes from the response body.
            Guid? unitId = GetIdFromResponse(logEntry);

            if (unitId is null)
            {
                return null;
            }

            unitModel.Id = unitId.Value;
            
            return JsonSerializer.Serialize(unitModel, Globals.DefaultJsonSerializerOptions);
        }

        /// <summary>
        /// Метод обработки действия UpdateUnit
        /// </summary>
        /// <param name="logEntry">Запись лога фиксации событий</param>
        /// <param name="context">Контекст запроса</param>
        /// <returns>Строка в формате JSON</returns>
        private string? UpdateUnitHandler(ActionsLogEntryDto logEntry, HttpContext context)
        {
            UnitDto? unitModel = JsonSerializer.Deserialize<UnitDto>(logEntry.Request.Body!);

            if (unitModel is null)
            {
                return null;
            }

            return JsonSerializer.Serialize(unitModel, Globals.DefaultJsonSerializerOptions);
        }

        /// <summary>
        /// Метод обработки действия DeleteUnit
        /// </summary>
        /// <param name="logEntry">Запись лога фиксации событий</param>
        /// <param name="context">Контекст запроса</param>
        /// <returns>Строка в формате JSON</returns>
        private string? DeleteUnitHandler(ActionsLogEntryDto logEntry, HttpContext context)
        {
            string? jsonString = logEntry.Request.Body!;

            JsonObject data = new()
            {
                ["id"] = jsonString
            };

            return JsonSerializer.Serialize(data, Globals.DefaultJsonSerializerOptions);
        }

        /// <summary>
        /// Метод обработки действия MoveUnit
        /// </summary>
        /// <param name="logEntry">Запись лога фиксации событий</param>
        /// <param name="context">Контекст запроса</param>
        /// <returns>Строка в формате JSON</returns>
        private string? MoveUnitHandler(ActionsLogEntryDto logEntry, HttpContext context)
        {
            // A move is described by the response, which holds the unit as it stands after the
            // move, not by the request.
            UnitDto? unitModel = JsonSerializer.Deserialize<UnitDto>(logEntry.Response.Body!);

            if (unitModel is null)
            {
                return null;
            }

            return JsonSerializer.Serialize(unitModel, Globals.DefaultJsonSerializerOptions);
        }

        /// <summary>
        /// Метод обработки действия CopyUnit
        /// </summary>
        /// <param name="logEntry">Запись лога фиксации событий</param>
        /// <param name="context">Контекст запроса</param>
        /// <returns>Строка в формате JSON</returns>
        private string? CopyUnitHandler(ActionsLogEntryDto logEntry, HttpContext context)
        {
            // The route id names the source unit. The response holds the new copy, and both are
            // sent.
            var id = GetIdFromRoute(context, "id");

            if (id is null)
            {
                return null;
            }

            UnitDto? unitModel = JsonSerializer.Deserialize<UnitDto>(logEntry.Response.Body!);

            if (unitModel is null)
            {
                return null;
            }

            JsonObject data = new()
            {
                ["id"] = id,
                ["unit"] = JsonSerializer.SerializeToNode(unitModel, Globals.DefaultJsonSerializerOptions)
            };

            return JsonSerializer.Serialize(data, Globals.DefaultJsonSerializerOptions);
        }

        /// <summary>
        /// Метод обработки действия SetUnitAttributes
        /// </summary>
        /// <param name="logEntry">Запись лога фиксации событий</param>
        /// <param name="context">Контекст запроса</param>
        /// <returns>Строка в формате JSON</returns>
        private string? SetUnitAttributesHandler(ActionsLogEntryDto logEntry, HttpContext context)
        {
            List<AttributeValueDto>? model = JsonSerializer.Deserialize<List<AttributeValueDto>>(logEntry.Request.Body!);

            if (model is null)
            {
                return null;
            }

            string? id = GetIdFromRoute(context, "id");
            if (id is null)
            {
                return null;
            }

            JsonObject data = new()
            {
                ["id"] = id,
                ["attributes"] = new JsonArray(model.Select(ConvertAttributeValueToJsonObject).Cast<JsonNode>().ToArray())
            };

            return JsonSerializer.Serialize(data, Globals.DefaultJsonSerializerOptions);
        }

        /// <summary>
        /// Метод обработки действия AddUnitPost
        /// </summary>
        /// <param name="logEntry">Запись лога фиксации событий</param>
        /// <param name="context">Контекст запроса</param>
        /// <returns>Строка в формате JSON</returns>
        private string? AddUnitPostHandler(ActionsLogEntryDto logEntry, HttpContext context)
        {
            PostDto? postModel = JsonSerializer.Deserialize<PostDto>(logEntry.Request.Body!);

            if (postModel is null)
            {
                return null;
            }

            // The new post's id comes from the response body.
            Guid? postId = GetIdFromResponse(logEntry);

            if (postId is null)
            {
                return null;
            }

            postModel.Id = postId.Value;
            
            return JsonSerializer.Serialize(postModel, Globals.DefaultJsonSerializerOptions);
        }

        /// <summary>
        /// Метод обработки действия UpdateUnitPost
        /// </summary>
        /// <param name="logEntry">Запись лога фиксации событий</param>
        /// <param name="context">Контекст запроса</param>
        /// <returns>Строка в формате JSON</returns>
        private string? UpdateUnitPostHandler(ActionsLogEntryDto logEntry, HttpContext context)
        {
            PostDto? postModel = JsonSerializer.Deserialize<PostDto>(logEntry.Request.Body!);

            if (postModel is null)
            {
                return null;
            }

            return JsonSerializer.Serialize(postModel, Globals.DefaultJsonSerializerOptions);
        }

        /// <summary>
        /// Метод обработки действия DeleteUnitPost
        /// </summary>
        /// <param name="logEntry">Запись лога фиксации событий</param>
        /// <param name="context">Контекст запроса</param>
        /// <returns>Строка в формате JSON</returns>
        private string? DeleteUnitPostHandler(ActionsLogEntryDto logEntry, HttpContext context)
        {
            // A null body sends no message. Otherwise the body text becomes the id verbatim.
            string? jsonString = logEntry.Request.Body;

            if (jsonString is null)
            {
                return null;
            }

            JsonObject data = new()
            {
                ["id"] = jsonString
            };

            return JsonSerializer.Serialize(data, Globals.DefaultJsonSerializerOptions);
        }

        /// <summary>
        /// Метод обработки действия MoveUnitPost
        /// </summary>
        /// <param name="logEntry">Запись лога фиксации событий</param>
        /// <param name="context">Контекст запроса</param>
        /// <returns>Строка в формате JSON</returns>
        private string? MoveUnitPostHandler(ActionsLogEntryDto logEntry, HttpContext context)
        {
            // As with units, a moved post is described by the response body.
            PostDto? postModel = JsonSerializer.Deserialize<PostDto>(logEntry.Response.Body!);

            if (postModel is null)
            {
                return null;
            }

            return JsonSerializer.Serialize(postModel, Globals.DefaultJsonSerializerOptions);
        }

        /// <summary>
        /// Метод обработки действия CopyUnitPost
        /// </summary>
        /// <param name="logEntry">Запись лога фиксации событий</param>
        /// <param name="context">Контекст запроса</param>
        /// <returns>Строка в формате JSON</returns>
        private string? CopyUnitPostHandler(ActionsLogEntryDto logEntry, HttpContext context)
        {
            // The route id names the source post, and the response holds the copy.
            var id = GetIdFromRoute(context, "id");

            if (id is null)
            {
                return null;
            }

            PostDto? postModel = JsonSerializer.Deserialize<PostDto>(logEntry.Response.Body!);

            if (postModel is null)
            {
                return null;
            }

            JsonObject data = new()
            {
                ["id"] = id,
                ["post"] = JsonSerializer.SerializeToNode(postModel, Globals.DefaultJsonSerializerOptions)
            };

            return JsonSerializer.Serialize(data, Globals.DefaultJsonSerializerOptions);
        }
        
        /// <summary>
        /// Метод обработки действия SetPostAttributes
        /// </summary>
        /// <param name="logEntry">Запись лога фиксации событий</param>
        /// <param name="context">Контекст запроса</param>
        /// <returns>Строка в формате JSON</returns>
        private string? SetPostAttributesHandler(ActionsLogEntryDto logEntry, HttpContext context)
        {
            List<AttributeValueDto>? model = JsonSerializer.Deserialize<List<AttributeValueDto>>(logEntry.Request.Body!);

            if (model is null)
            {
                return null;
            }

            string? id = GetIdFromRoute(context, "id");
            if (id is null)
            {
                return null;
            }

            JsonObject data = new()
            {
                ["id"] = id,
                ["attributes"] = new JsonArray(model.Select(ConvertAttributeValueToJsonObject).Cast<JsonNode>().ToArray())
            };

            return JsonSerializer.Serialize(data, Globals.DefaultJsonSerializerOptions);
        }

        /// <summary>
        /// Метод обработки действия LinkUserWithPost
        /// </summary>
        /// <param name="logEntry">Запись лога фиксации событий</param>
        /// <param name="context">Контекст запроса</param>
        /// <returns>Строка в формате JSON</returns>
        private string? LinkUserWithPostHandler(ActionsLogEntryDto logEntry, HttpContext context)
        {
            // Here the route id is the post and the body is the user, which is the reverse of
            // LinkUserWithRole.
            string? userId = logEntry.Request.Body;
            string? id = GetIdFromRoute(context, "id");

            JsonObject data = new()
            {
                ["postId"] = id,
                ["userId"] = userId
            };

            return JsonSerializer.Serialize(data, Globals.DefaultJsonSerializerOptions);
        }

        /// <summary>
        /// Метод обработки действия UnlinkUserWithPost
        /// </summary>
        /// <param name="logEntry">Запись лога фиксации событий</param>
        /// <param name="context">Контекст запроса</param>
        /// <returns>Строка в формате JSON</returns>
        private string? UnlinkUserWithPostHandler(ActionsLogEntryDto logEntry, HttpContext context)
        {
            string? userId = logEntry.Request.Body;
            string? id = GetIdFromRoute(context, "id");

            JsonObject data = new()
            {
                ["postId"] = id,
                ["userId"] = userId
            };

            return JsonSerializer.Serialize(data, Globals.DefaultJsonSerializerOptions);
        }

        /// <summary>
        /// Метод обработки действия LinkPostWithRole
        /// </summary>
        /// <param name="logEntry">Запись лога фиксации событий</param>
        /// <param name="context">Контекст запроса</param>
        /// <returns>Строка в формате JSON</returns>
        private string? LinkPostWithRoleHandler(ActionsLogEntryDto logEntry, HttpContext context)
        {
            // The route id is the post and the body is the role id. Neither is checked.
            string? roleId = logEntry.Request.Body;
            string? id = GetIdFromRoute(context, "id");

            JsonObject data = new()
            {
                ["roleId"] = roleId,
                ["postId"] = id
            };

            return JsonSerializer.Serialize(data, Globals.DefaultJsonSerializerOptions);
        }

        /// <summary>
        /// Метод обработки действия UnlinkPostWithRole
        /// </summary>
        /// <param name="logEntry">Запись лога фиксации событий</param>
        /// <param name="context">Контекст запроса</param>
        /// <returns>Строка в формате JSON</returns>
        private string? UnlinkPostWithRoleHandler(ActionsLogEntryDto logEntry, HttpContext context)
        {
            string? roleId = logEntry.Request.Body;
            string? id = GetIdFromRoute(context, "id");

            JsonObject data = new()
            {
                ["roleId"] = roleId,
                ["postId"] = id
            };

            return JsonSerializer.Serialize(data, Globals.DefaultJsonSerializerOptions);
        }

        /// <summary>
        /// Метод обработки действия LinkPostWithDeputyPost
        /// </summary>
        /// <param name="logEntry">Запись лога фиксации событий</param>
        /// <param name="context">Контекст запроса</param>
        /// <returns>Строка в формате JSON</returns>
        private string LinkPostWithDeputyPostHandler(ActionsLogEntryDto logEntry, HttpContext context)
        {
            // The route id is the post and the raw body is the deputy post id.
            string? id = GetIdFromRoute(context, "id");
            string? deputyPostId = logEntry.Request.Body;

            JsonObject data = new()
            {
                ["postId"] = id,
                ["deputyPostId"] = deputyPostId
            };

            return JsonSerializer.Serialize(data, Globals.DefaultJsonSerializerOptions);
        }

        /// <summary>
        /// Метод обработки действия UnlinkPostWithDeputyPost
        /// </summary>
        /// <param name="logEntry">Запись лога фиксации событий</param>
        /// <param name="context">Контекст запроса</param>
        /// <returns>Строка в формате JSON</returns>
        private string UnlinkPostWithDeputyPostHandler(ActionsLogEntryDto logEntry, HttpContext context)
        {
            string? id = GetIdFromRoute(context, "id");
            string? deputyPostId = logEntry.Request.Body;

            JsonObject data = new()
            {
                ["postId"] = id,
                ["deputyPostId"] = deputyPostId
            };

            return JsonSerializer.Serialize(data, Globals.DefaultJsonSerializerOptions);
        }

        #endregion

        #region Вспомогательные методы


        /// <summary>
        /// Метод получения Id из маршрута
        /// </summary>
        /// <param name="context">Контекст запроса</param>
        /// <param name="element">Название элемента, хранящего Id</param>
        /// <returns>Id</returns>
        private string GetIdFromRoute(HttpContext context, string element)
        {
            // This never returns null. A missing key or a non-string route value yields an empty
            // string.
            string id = String.Empty;

            if (context.Request.RouteValues.TryGetValue(element, out var value))
            {
                // A route value of another type, such as one already converted by a constraint,
                // gives an empty string here.
                id = value as string ?? String.Empty;
            }

            return id;
        }

        /// <summary>
        /// Метод получения Id из запроса
        /// </summary>
        /// <param name="context">Контекст запроса</param>
        /// <param name="element">Название элемента, хранящего Id</param>
        /// <returns>Id</returns>
        private string GetIdFromQuery(HttpContext context, string element)
        {
            string id = String.Empty;

            if (context.Request.Query.TryGetValue(element, out var value))
            {
                // Only the first value of a repeated query key is used. For example, ?id=a&id=b
                // gives "a".
                id = value.FirstOrDefault() ?? String.Empty;
            }

            return id;
        }

        /// <summary>
        /// Метод получения Id из тела ответа
        /// </summary>
        /// <param name="logEntry">Запись лога фиксации событий</param>
        /// <returns>Id</returns>
        private Guid? GetIdFromResponse(ActionsLogEntryDto logEntry)
        {
            string? jsonString = logEntry.Response.Body;

            // A null or empty response body means no id and no message.
            if (String.IsNullOrEmpty(jsonString))
            {
                return null;
            }

            // A JSON-serialized Guid arrives in quotes, so the quotes are stripped before parsing.
            // For example, "\"3f2504e0-4f89-11d3-9a0c-0305e82c3301\"" parses to that Guid.
            if (!Guid.TryParse(jsonString.Trim('"'), out Guid id))
            {
                return null;
            }

            return id;
        }

        /// <summary>
        /// Метод преобразования AttributeValueDto в JsonObject
        /// </summary>
        /// <param name="attr">Атрибут</param>
        /// <returns>JsonObject</returns>
        private JsonObject ConvertAttributeValueToJsonObject(AttributeValueDto attr)
        {
            // Only Name and Value are carried into the message. Any other members of the attribute
            // are left out.
            return new JsonObject()
            {
                ["name"] = attr.Name,
                ["value"] = attr.Value
            };
        }

        #endregion


        #endregion
    }
}
