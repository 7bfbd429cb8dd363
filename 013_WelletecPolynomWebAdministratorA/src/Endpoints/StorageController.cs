using Welletec.Polynom.Web.Administrator.Api.Core;
using Welletec.Polynom.Web.Administrator.Api.Handlers;
using Welletec.Polynom.Web.Administrator.Api.Interfaces.Data.Storage;
using Welletec.Polynom.Web.Administrator.Api.Interfaces.Requests.Auth;
using Welletec.Polynom.Web.Administrator.Api.Interfaces.Requests.Storage;
using Welletec.Polynom.Web.Administrator.Api.Interfaces.Responses.Auth;
using Welletec.Polynom.Web.Administrator.Api.Models.Requests.Auth;
using Welletec.Polynom.Web.Administrator.Api.Models.Requests.Storage;
using Welletec.Polynom.Web.Administrator.Api.Models.Responses.Auth;
using Welletec.Polynom.Web.Administrator.Api.Models.Responses.Storage;
using Welletec.Polynom.Web.Api.Plugins.Contracts;
using Asp.Versioning;
using Microsoft.AspNetCore.Mvc;
using System.Text.Json.Serialization;

namespace Welletec.Polynom.Web.Administrator.Api.Endpoints
{
    /// <summary>
    /// Контроллер для работы с хранилищами
    /// </summary>
    [ApiVersionNeutral]
    public class StorageController : AdministratorControllerBase
    {
        /// <summary>
        /// Конструктор контроллера для работы с хранилищами. Создает новый экземпляр класса
        /// <see cref="StorageController"/>
        /// </summary>
        /// <param name="services">Провайдер сервисов</param>
        public StorageController(IServiceProvider services)
            : base(services)
        {
        }

        /// <summary>
        /// Авторизация
        /// </summary>
        /// <param name="request">Запрос</param>
        /// <param name="cancellationToken">Токен отмены</param>
        [HttpPost("SignIn")]
        [Consumes("application/json")]
        public async Task<ActionResult<IStorageSignInResponse>> SignIn(
            [FromBody] IStorageSignInRequest request,
            CancellationToken cancellationToken)
        {
            // The handler is resolved from the container on every call. The cancellation token is
            // bound to the request-aborted token, so a client that disconnects cancels the
            // sign-in.
            var result = await GetRequestHandler<StorageRequestHandler>()
                .SignIn(request, cancellationToken);
            // JsonResult serializes the value by its runtime type and sets the application/json
            // content type itself, without content negotiation.
            return new JsonResult(result);
        }

        /// <summary>
        /// Завершение сеанса подключения к хранилищу
        /// </summary>
        /// <param name="request">Запрос</param>
        /// <param name="cancellationToken">Токен отмены</param>
        [HttpPost("SignOut")]
        public async Task<IActionResult> SignOut(
            [FromBody] IStorageSignOutRequest request,
            CancellationToken cancellationToken)
        {
            // Only SessionId is passed on. A body that fails to bind is answered with 400 by the
            // ApiController behaviour before this line runs.
            await GetRequestHandler<StorageRequestHandler>().SignOut(request.SessionId, cancellationToken);
            // The response is an empty 200 whenever the handler returns without throwing.
            return Ok();
        }

        /// <summary>
        /// Возвращает список всех хранилищ
        /// </summary>
        /// <param name="cancellationToken">Токен отмены</param>
        [HttpPost("GetAll")]
        [Produces("application/json")]
        public async Task<ActionResult<IReadOnlyList<IStorage>>> GetAll(CancellationToken cancellationToken)
        {
            // Even plain reads are POST endpoints, so every action on this controller answers POST
            // only.
            var storages = await GetRequestHandler<StorageRequestHandler>().GetAll(cancellationToken);
            return new JsonResult(storages);
        }

        /// <summary>
        /// Возвращает хранилище по id
        /// </summary>
        /// <param name="storageId">Id хранилища</param>
        /// <param name="cancellationToken">Токен отмены</param>
        [HttpPost("GetById")]
        [Produces("application/json")]
        public async Task<ActionResult<IStorage>> GetById(
            [FromQuery]string storageId,
            CancellationToken cancellationToken)
        {
            // storageId is read from the query string, not the body, although the verb is POST.
            var storages = await GetRequestHandler<StorageRequestHandler>().GetById(storageId, cancellationToken);
            return new JsonResult(storages);
        }

        /// <summary>
        /// Создает новое хранилище
        /// </summary>
        /// <param name="request">Запрос</param>
        /// <param name="cancellationToken">Токен отмены</param>
        [HttpPost("Create")]
        [Consumes("application/json")]
        [Produces("application/json")]
        public async Task<ActionResult<IStorage>> Create(
            [FromBody] ICreateStorageRequest request,
            CancellationToken cancellationToken)
        {
            // Create, Update and Rename each answer with the resulting IStorage, so a client can
            // refresh its copy from the response.
            var storage = await GetRequestHandler<StorageRequestHandler>().Create(request, cancellationToken);
            return new JsonResult(storage);
        }

        /// <summary>
        /// Обновляет настройки подключения к БД
        /// </summary>
        /// <param name="request">Запрос</param>
        /// <param name="cancellationToken">Токен отмены</param>
        [HttpPost("Update")]
        [Consumes("application/json")]
        [Produces("application/json")]
        public async Task<ActionResult<IStorage>> Update(
            [FromBody] IUpdateStorageRequest request,
            CancellationToken cancellationToken)
        {
            var storage = await GetRequestHandler<StorageRequestHandler>().Update(request, cancellationToken);
            return new JsonResult(storage);
        }

        /// <summary>
        /// Переименует хранилище
        /// </summary>
        /// <param name="request">Запрос</param>
        /// <param name="cancellationToken">Токен отмены</param>
        [HttpPost("Rename")]
        [Consumes("application/json")]
        [Produces("application/json")]
        public async Task<ActionResult<IStorage>> Rename(
            [FromBody] IRenameStorageRequest request,
            CancellationToken cancellationToken)
        {
            var storage = await GetRequestHandler<StorageRequestHandler>().Rename(request, cancellationToken);
            return new JsonResult(storage);
        }

        /// <summary>
        /// Удаляет хранилище
        /// </summary>
        /// <param name="storageId">Id хранилища</param>
        /// <param name="cancellationToken">Токен отмены</param>
        [HttpPost("Delete")]
        public async Task<ActionResult> Delete(
            [FromQuery] string storageId,
            CancellationToken cancellationToken)
        {
            // No body comes back. Any outcome other than success has to reach the client as an
            // exception from the handler.
            await GetRequestHandler<StorageRequestHandler>().Delete(storageId, cancellationToken);
            return Ok();
        }

        /// <summary>
        /// Возвращает информацию о бд
        /// </summary>
        /// <param name="storageId">Id хранилища</param>
        /// <param name="cancellationToken">Токен отмены</param>
        [HttpPost("GetInfo")]
        [Produces("application/json")]
        public async Task<ActionResult<IStorageInfo>> GetInfo(
            [FromQuery] string storageId,
            CancellationToken cancellationToken)
        {
            // The result is IStorageInfo, whose ProviderType is a string. IStorage returned by
            // GetById carries it as DbmsTypes instead.
            var info = await GetRequestHandler<StorageRequestHandler>().GetStorageInfo(storageId, cancellationToken);
            return new JsonResult(info);
        }

        /// <summary>
        /// Возвращает список шаблонов для создания бд
        /// </summary>
        /// <param name="storageId">Id хранилища</param>
        /// <param name="cancellationToken">Токен отмены</param>
        [HttpPost("GetTemplates")]
        [Produces("application/json")]
        public async Task<ActionResult<IReadOnlyList<IDatabaseTemplate>>> GetTemplates(
            [FromQuery] string storageId,
            CancellationToken cancellationToken)
        {
            // Templates are looked up per storage id. An empty list is written as an empty JSON
            // array.
            var templates = await GetRequestHandler<StorageRequestHandler>()
                .GetTemplates(storageId, cancellationToken);
            return new JsonResult(templates);
        }

        /// <summary>
        /// Создает базу данных и таблицы по Бланку
        /// </summary>
        /// <param name="request">Запрос</param>
        /// <param name="cancellationToken">Токен отмены</param>
        [HttpPost("CreateBlank")]
        [Consumes("application/json")]
        public async Task<ActionResult> CreateBlank(
            [FromBody] ICreateBlankRequest request,
            CancellationToken cancellationToken)
        {
            // The whole request goes to the handler. At the repository level this operation takes
            // a storage id and an initial catalog.
            await GetRequestHandler<StorageRequestHandler>().CreateBlank(request, cancellationToken);
            return Ok();
        }

        /// <summary>
        /// Создает базу данных и таблицы по шаблону
        /// </summary>
        /// <param name="request">Запрос</param>
        /// <param name="cancellationToken">Токен отмены</param>
        [HttpPost("CreateFromTemplate")]
        [Consumes("application/json")]
        public async Task<ActionResult> CreateFromTemplate(
            [FromBody] ICreateFromTemplateRequest request,
            CancellationToken cancellationToken)
        {
            // Same shape as CreateBlank plus a template. The repository signature takes that
            // template as an IDatabaseTemplate.
            await GetRequestHandler<StorageRequestHandler>().CreateFromTemplate(request, cancellationToken);
            return Ok();
        }

        /// <summary>
        /// Обновляет таблицы по Бланку
        /// </summary>
        /// <param name="request">Запрос</param>
        /// <param name="cancellationToken">Токен отмены</param>
        [HttpPost("RecreateBlank")]
        [Consumes("application/json")]
        public async Task<ActionResult> RecreateBlank(
            [FromBody] IRecreateBlankRequest request,
            CancellationToken cancellationToken)
        {
            // Only StorageId is read from the body. Unlike CreateBlank, the repository call takes
            // no catalog name here.
            await GetRequestHandler<StorageRequestHandler>().RecreateBlank(request.StorageId, cancellationToken);
            return Ok();
        }

        /// <summary>
        /// Указывает, что база данных существует и можно из нее грузить метаданные
        /// </summary>
        /// <param name="request">Запрос</param>
        /// <param name="cancellationToken">Токен отмены</param>
        [HttpPost("SetExists")]
        [Consumes("application/json")]
        public async Task<ActionResult> SetExists(
            [FromBody] ISetExistsRequest request,
            CancellationToken cancellationToken)
        {
            // The repository counterpart takes a storage id and an initial catalog, so both are
            // needed from this request.
            await GetRequestHandler<StorageRequestHandler>().SetExists(request, cancellationToken);
            return Ok();
        }

        /// <summary>
        /// Перестраивает и обновляет все индексы в базе данных
        /// </summary>
        /// <param name="request">Запрос</param>
        /// <param name="cancellationToken">Токен отмены</param>
        [HttpPost("RebuildAllIndexes")]
        public async Task<ActionResult> RebuildAllIndexes(
            [FromBody] IRebuildAllIndexesRequest request,
            CancellationToken cancellationToken)
        {
            // There is no Consumes attribute on this action, but the class-level
            // [Consumes("application/json")] from the base controller still applies. Only
            // StorageId is passed on.
            await GetRequestHandler<StorageRequestHandler>().RebuildAllIndexes(request.StorageId, cancellationToken);
            return Ok();
        }

        /// <summary>
        /// Возвращает список баз данных хранилища
        /// </summary>
        /// <param name="request">Запрос</param>
        /// <param name="cancellationToken">Токен отмены</param>
        [HttpPost("GetDatabases")]
        [Consumes("application/json")]
        [Produces("application/json")]
        public async Task<ActionResult<List<string?>>> GetDatabases(
            [FromBody] IGetDatabasesRequest request,
            CancellationToken cancellationToken)
        {
            // Entries may be null, as the List<string?> type allows.
            var list = await GetRequestHandler<StorageRequestHandler>().GetDatabases(request, cancellationToken);
            return new JsonResult(list);
        }

        /// <summary>
        /// Метод для создания в БД пользователя полином; необходим для режима AU
        /// </summary>
        /// <param name="request">Запрос</param>
        /// <param name="cancellationToken">Токен отмены</param>
        [HttpPost("CreatePolynomUser")]
        [Consumes("application/json")]
        public async Task<ActionResult> CreatePolynomUser(
            [FromBody] ICreatePolynomUserRequest request,
            CancellationToken cancellationToken)
        {
            // Success is an empty 200. A failed user creation is visible to the client only
            // through an exception from the handler.
            await GetRequestHandler<StorageRequestHandler>().CreatePolynomUser(request, cancellationToken);
            return Ok();
        }

        /// <summary>
        /// Метод для изменения имени пользователя и/или пароля для хранилища; необходим от роли sa
        /// </summary>
        /// <param name="request">Запрос</param>
        /// <param name="cancellationToken">Токен отмены</param>
        [HttpPost("ChangeAuthorizationInfo")]
        [Consumes("application/json")]
        public async Task<ActionResult> ChangeAuthorizationInfo(
            [FromBody] IChangeAuthorizationInfoRequest request,
            CancellationToken cancellationToken)
        {
            // Same contract as CreatePolynomUser: empty 200 on success, exception otherwise.
            await GetRequestHandler<StorageRequestHandler>().ChangeAuthorizationInfo(request, cancellationToken);
            return Ok();
        }

        /// <summary>
        /// Тестирует подключение к БД
        /// </summary>
        /// <param name="storageId">Id хранилища</param>
        /// <param name="cancellationToken">Токен отмены</param>
        [HttpPost("TestConnection")]
        public async Task<ActionResult> TestConnection(
            [FromQuery] string storageId,
            CancellationToken cancellationToken)
        {
            // A connection test reports success only as an empty 200. A failed test has to surface
            // as an exception from the handler.
            await GetRequestHandler<StorageRequestHandler>().TestConnection(storageId, cancellationToken);
            return Ok();
        }

        /// <summary>
        /// Тестирует подключение к серверу
        /// </summary>
        /// <param name="storageId">Id хранилища</param>
        /// <param name="cancellationToken">Токен отмены</param>
        [HttpPost("TestConnectionServer")]
        public async Task<ActionResult> TestConnectionServer(
            [FromQuery] string storageId,
            CancellationToken cancellationToken)
        {
            // This variant tests the server connection rather than the database connection, with
            // the same empty-200 contract.
            await GetRequestHandler<StorageRequestHandler>().TestConnectionServer(storageId, cancellationToken);
            return Ok();
        }

        /// <summary>
        /// Проверяет версию хранилища.
        /// </summary>
        [HttpPost("CheckStorageVersion")]
        public async Task<ActionResult<ICheckStorageVersion>> CheckStorageVersion(
            [FromQuery] string storageId,
            CancellationToken cancellationToken)
        {
            // The result carries both versions and AreEqual, so the client can decide whether to
            // call MigrateStorage.
            var result = await GetRequestHandler<StorageRequestHandler>()
                .CheckStorageVersion(storageId, cancellationToken);
            return new JsonResult(result);
        }

        /// <summary>
        /// Обновляет версию хранилища.
        /// </summary>
        [HttpPost("MigrateStorage")]
        public async Task<ActionResult> MigrateStorage(
            [FromBody] IMigrateStorageRequest request,
            CancellationToken cancellationToken)
        {
            // Unlike CheckStorageVersion, which reads storageId from the query, migration takes
            // its input from a JSON body.
            await GetRequestHandler<StorageRequestHandler>().MigrateStorage(request, cancellationToken);
            return Ok();
        }
    }
}
