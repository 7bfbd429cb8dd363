/*
 * Exposes the organizational structure over HTTP to signed-in users. Any user can search users,
 * posts, roles and units through the repository and read the data timestamp. Administrators can
 * also download everything as one JSON file, push it to the message broker on a background thread,
 * and import an uploaded JSON file. Imports are handed to the injected import service, which holds
 * the process state that both the start and status endpoints read, so a second import is refused
 * while one is in progress. Post and unit search results get their unit paths filled in after the
 * parallel queries finish.
 */
using System.Text;
using Welletec.Common.Web.DataModels;
using Welletec.Common.Web.DataModels.Synchronization;
using PostDto = Welletec.Common.Web.DataModels.PostDto;
using UnitDto = Welletec.Common.Web.DataModels.UnitDto;
using Welletec.Common.Web.Repositories;
using Welletec.Common.Web.Security;
using Welletec.Common.Web.Swagger;
using Welletec.Common.Web.Server.Synchronization;
using Welletec.Extensions;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;

namespace Welletec.Common.Web.Server
{
  /// <summary>
  /// Обработчик запросов, связанных с управлением организационной структурой.
  /// </summary>
  [Route("/api/organization")]
  [Swagger.SwaggerTagAttribute("Organization")]
  [ApiController]
  [Authorize(Roles = AuthorizationRoles.User)]
  [UserSession]
  internal class OrganizationController : ControllerBase
  {
    /// <summary>
    /// Data source for search, timestamp and export; the same instance is also handed to the
    /// background synchronizer.
    /// </summary>
    private readonly IRepository _Repository;
    /// <summary>
    /// Holds the import process whose state and description both import endpoints read.
    /// </summary>
    private readonly OrganizationImportService _ImportService;
    private readonly IMessageBroker _MessageBroker;
    private readonly ILogger<OrganizationController> _Logger;

    public OrganizationController(
      IRepository repository,
      OrganizationImportService importService,
      IMessageBroker messageBroker,
      ILogger<OrganizationController> logger)
    {
      _Repository = repository;
      _ImportService = importService;
      _MessageBroker = messageBroker;
      _Logger = logger;
    }

    /// <summary>
    /// Загрузить время последнего изменения данных.
    /// </summary>
    [Produces("text/plain")]
    [ProducesResponseType(typeof(string), 200)]
    [ProducesResponseType(204)]
    [ProducesResponseType(typeof(ValidationProblemDetails), 422)]
    [HttpGet("timestamp")]
    public async Task<ActionResult<string>> GetTimestamp(CancellationToken cancellationToken)
    {
      // A null timestamp is passed to Ok as is; Synchronize treats the same null as having no
      // changes.
      long? timestamp = await _Repository.GetTimestamp(cancellationToken);
      return Ok(timestamp);
    }

    /// <summary>
    /// Поиск сущностей.
    /// </summary>
    [Consumes(AscConstants.MimeTypeJson)]
    [Produces(AscConstants.MimeTypeJson)]
    [ProducesResponseType(200)]
    [ProducesResponseType(typeof(ProblemDetails), 400)]
    [HttpPost("find-entities")]
    public async Task<ActionResult<EntitiesDto>> FindEntities(FindEntitiesRequestDto request, CancellationToken cancellationToken)
    {
      // A missing id list becomes empty so the checks and the repository always get a list. With
      // no ids, the filter must have at least three characters: "ab" is rejected with 400 and
      // "abc" passes. When any ids are given, the filter may be empty.
      request.Ids ??= [];
      if (request.Ids.Count == 0)
      {
        if (string.IsNullOrEmpty(request.Filter) || request.Filter.Length < 3)
        {
          return Problem(Resources.FilterMustContainMoreThanTwoCharacters, statusCode: StatusCodes.Status400BadRequest);
        }
      }

      // Without a type filter, all four entity types are searched.
      if (request.Types == null || request.Types.Count == 0)
      {
        request.Types = [Repositories.DataModels.EntityTypes.User, Repositories.DataModels.EntityTypes.Post, Repositories.DataModels.EntityTypes.Role, Repositories.DataModels.EntityTypes.Unit,];
      }

      List<UserStatus> expectedUserStatuses = [UserStatus.Normal, UserStatus.Normal];
      Repositories.DataModels.SearchOptions searchOptions = new()
      {
        Filter = request.Filter,
        Ids = request.Ids,
      };

      // Each search starts only if its type was requested; the others get an already completed
      // empty list. This way Task.WhenAll always waits on four tasks, and the Result reads below
      // find finished tasks. All the searches share the same searchOptions.
      Task<List<Repositories.DataModels.User>> usersTask = request.Types.Contains(Repositories.DataModels.EntityTypes.User) ? _Repository.Users.SearchAllWithStatusesAsync(searchOptions, expectedUserStatuses, cancellationToken) : Task.FromResult<List<Repositories.DataModels.User>>([]);
      Task<List<Repositories.DataModels.Post>> postsTask = request.Types.Contains(Repositories.DataModels.EntityTypes.Post) ? _Repository.Posts.SearchAllAsync(searchOptions, cancellationToken) : Task.FromResult<List<Repositories.DataModels.Post>>([]);
      Task<List<Repositories.DataModels.Role>> rolesTask = request.Types.Contains(Repositories.DataModels.EntityTypes.Role) ? _Repository.Roles.SearchAllAsync(searchOptions, cancellationToken) : Task.FromResult<List<Repositories.DataModels.Role>>([]);
      Task<List<Repositories.DataModels.Unit>> unitsTask = request.Types.Contains(Repositories.DataModels.EntityTypes.Unit) ? _Repository.Units.SearchAllAsync(searchOptions, cancellationToken) : Task.FromResult<List<Repositories.DataModels.Unit>>([]);

      await Task.WhenAll([usersTask, postsTask, rolesTask, unitsTask]);

      EntitiesDto result = new()
      {
        Users = usersTask.Result.ToDtoList(),
        Posts = postsTask.Result.ToDtoList(),
        Roles = rolesTask.Result.ToDtoList(),
        Units = unitsTask.Result.ToDtoList(),
      };
      // Paths are loaded one query at a time, after all the searches have finished. A post's path
      // is the whole path read for the unit it belongs to.
      foreach (PostDto post in result.Posts)
      {
        post.Path = (await _Repository.Units.ReadPathAsync(post.UnitId, cancellationToken)).ToDtoList();
      }

      // For a unit, SkipLast(1) drops the last element of the path read for its own id, while a
      // post's path is kept whole. For example, a three-element path yields two.
      foreach (UnitDto unit in result.Units)
      {
        unit.Path = (await _Repository.Units.ReadPathAsync(unit.Id, cancellationToken)).SkipLast(1).ToDtoList();
      }

      return Ok(result);
    }

    /// <summary>
    /// Начать синхронизацию организационных данных.
    /// </summary>
    [Consumes(AscConstants.MimeTypeJson)]
    [HttpPost("synchronize")]
    [ProducesResponseType(204)]
    [ProducesResponseType(typeof(ProblemDetails), 404)]
    [Authorize(Roles = AuthorizationRoles.Admin)]
    [Action(ActionType.ExportAll)]
    public async Task<ActionResult> Synchronize([FromBody] List<string>? queues, CancellationToken cancellationToken)
    {
      // With no timestamp there is nothing to synchronize, so 404 is returned before any thread is
      // started.
      long? timestamp = await _Repository.GetTimestamp(cancellationToken);
      if (!timestamp.HasValue)
      {
        return Problem(Resources.ThereAreNoChangesRequiringSynchronization, statusCode: StatusCodes.Status404NotFound);
      }

      // The export runs on a new thread and the request returns 204 at once without waiting.
      // Failures are only logged, because no response is left to carry them. The request's
      // cancellation token is captured and passed to the export.
      new Thread(() =>
      {
        try
        {
          OrganizationSynchronizer synchronizer = new(_Repository, _MessageBroker);
          // Wait blocks this dedicated thread on the async export; any exception comes out wrapped
          // in an AggregateException and is caught below.
          synchronizer.ExportAllAsync(queues, cancellationToken).Wait();
        }
        catch (Exception exception)
        {
          _Logger.LogError(exception, "Не удалось экспортировать данные.");
        }
      }).Start();

      return NoContent();
    }

    /// <summary>
    /// Экспортировать организационные данные.
    /// </summary>
    [Produces("application/octet-stream")]
    [ProducesResponseType(200)]
    [Authorize(Roles = AuthorizationRoles.Admin)]
    [Action(ActionType.ExportAll)]
    [HttpPost("export")]
    public async Task<FileContentResult> Export(CancellationToken cancellationToken)
    {
      // The whole organization is built in memory, serialized with the shared default options, and
      // sent as one UTF-8 JSON file.
      OrganizationExporter exporter = new(_Repository);
      var organizationDto = await exporter.ExportAllAsync(cancellationToken);

      string json = System.Text.Json.JsonSerializer.Serialize(organizationDto, Globals.DefaultJsonSerializerOptions);
      FileContentResult exportResult = new FileContentResult(Encoding.UTF8.GetBytes(json), "application/octet-stream")
      {
        FileDownloadName = DateTime.UtcNow.ToString("yyyyMMddHHmmss") + ".json",
        LastModified = DateTime.UtcNow,
      };

      return exportResult;
    }

    /// <summary>
    /// Запустить загрузку и обработку данных организации.
    /// </summary>
    [Consumes("multipart/form-data")]
    [RequestSizeLimit(2147483648 - 1024)]
    [Produces(AscConstants.MimeTypeJson)]
    [ProducesResponseType(200)]
    [ProducesResponseType(typeof(ProblemDetails), 400)]
    [ProducesResponseType(typeof(ProblemDetails), 403)]
    [HttpPost("start-import")]
    [Authorize(Roles = AuthorizationRoles.Admin)]
    public async Task<ActionResult<OrganizationImportProcessDto>> Import(IFormFile data, [FromQuery] bool testOnly, CancellationToken cancellationToken)
    {
      // Only one import may run at a time. While the service reports InProgress, the request is
      // refused with 403 before the upload is read.
      if (_ImportService.GetProcessState() == ProcessState.InProgress)
      {
        return Problem(Resources.ItIsNotAllowedToRunMoreThanOneOrganizationImportProcess, statusCode: StatusCodes.Status403Forbidden);
      }

      OrganizationDto? organizationDto;
      try
      {
        // The upload is parsed with default System.Text.Json options, so property names are
        // matched case-sensitively.
        organizationDto = await System.Text.Json.JsonSerializer.DeserializeAsync<OrganizationDto>(data.OpenReadStream(), new System.Text.Json.JsonSerializerOptions(), cancellationToken);
      }
      catch (OperationCanceledException)
      {
        // Cancellation is rethrown so it ends the request instead of becoming a 400.
        throw;
      }
      catch (Exception exception)
      {
        // Any other parse failure becomes a 400 whose detail carries the exception message.
        return Problem(detail: exception.GetMessage(), statusCode: StatusCodes.Status400BadRequest, title: Resources.FailedToLoadOrganizationData);
      }

      // A body holding the JSON literal null deserializes to null and is rejected as well.
      if (organizationDto == null)
      {
        return Problem(Resources.FailedToLoadOrganizationData, statusCode: StatusCodes.Status400BadRequest);
      }

      // testOnly picks the trial run instead of the real import. Both calls get the current
      // HttpContext and are made synchronously here, and the response then carries the service's
      // current process description.
      if (testOnly)
      {
        _ImportService.StartImportTest(organizationDto, this.HttpContext);
      }
      else
      {
        _ImportService.StartImport(organizationDto, this.HttpContext);
      }

      return Ok(_ImportService.GetProcessDescription());
    }


    /// <summary>
    /// Получить сведения о процессе импорта.
    /// </summary>
    [Produces(AscConstants.MimeTypeJson)]
    [ProducesResponseType(200)]
    [HttpPost("get-import-process")]
    [Authorize(Roles = AuthorizationRoles.Admin)]
    public ActionResult<OrganizationImportProcessDto> GetImportDescription()
    {
      // Returns the same description that start-import responds with, read from the shared import
      // service.
      return Ok(_ImportService.GetProcessDescription());
    }
  }
}
