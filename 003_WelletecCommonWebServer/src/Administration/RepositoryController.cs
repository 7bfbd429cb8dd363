/*
 * Exposes super-user-only endpoints under api/administration/repository for checking, creating,
 * updating, backing up and restoring a database repository, and for listing archives. Each
 * endpoint that takes a location parses the plain-text body into a RepositoryLocation and checks
 * that its Parameters are not empty. Create, update and restore also compare the target with the
 * repository in the server configuration and refuse it unless ServerManager reports Maintenance
 * state. Status, create and update are awaited on the static RepositoriesManager within the
 * request. Backup and restore are started on RepositoryMaintenanceService, whose returned process
 * id the get-*-description endpoints later look up.
 */
using Welletec.Common.Web.DataModels;
using Welletec.Common.Web.Repositories;
using Welletec.Common.Web.Server.Configuration;
using Welletec.Common.Web.Swagger;
using Welletec.Data;
using Welletec.Extensions;

using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;

namespace Welletec.Common.Web.Server.Administration;

/// <summary>
/// Контроллер для работы с репозиторием.
/// </summary>
[Route("api/administration/repository")]
[ApiController]
[Authorize(Roles = Role.RoleSuperUser)]
[SwaggerExclude]
[SwaggerTag("Administration")]
class RepositoryController : ControllerBase
{
    /// <summary>
    /// Holds the configured repository location, used to tell whether a request targets the
    /// server's own database.
    /// </summary>
    private readonly ServerConfig _ServerConfig;
    /// <summary>
    /// Source of the current ServerState, read at request time rather than copied into this
    /// controller.
    /// </summary>
    private readonly ServerManager _ServerManager;
    /// <summary>
    /// Provides the archive list and the backup and restore processes addressed by process id.
    /// </summary>
    private readonly RepositoryMaintenanceService _MaintenanceService;

    ///  <summary>
    /// Конструктор
    ///  </summary>
    ///  <param name="serverConfig">Конфигурация сервера</param>
    ///  <param name="serverManager">Менеджер сервера</param>
    /// <param name="maintenanceService">Сервис сопровождения работы с репозиторием</param>
    public RepositoryController(ServerConfig serverConfig, ServerManager serverManager, RepositoryMaintenanceService maintenanceService)
    {
        _ServerConfig = serverConfig;

        _ServerManager = serverManager;

        _MaintenanceService = maintenanceService;
    }

    /// <summary>
    /// Получить доступные архивы базы данных.
    /// </summary>
    /// <returns>Имена архивов.</returns>
    [HttpPost("get-archives")]
    [Produces("application/json")]
    [ProducesResponseType(StatusCodes.Status200OK)]
    public ActionResult<List<string>> GetEArchives()
    {
        // The POST carries no body, so there is nothing to validate; the list from the service is
        // returned as-is with 200.
        return Ok(_MaintenanceService.GetArchives());
    }

    /// <summary>
    /// Получить признак хранилища.
    /// </summary>
    /// <returns>Признак.</returns>
    [HttpPost("get-status")]
    [Consumes("text/plain")]
    [Produces("text/plain")]
    [ProducesResponseType(StatusCodes.Status200OK)]
    [ProducesResponseType(typeof(ProblemDetails), StatusCodes.Status500InternalServerError)]
    public async Task<ActionResult<int>> GetRepositoryStatus([FromBody] string location, CancellationToken cancellationToken)
    {
        // An empty body is not an error here: the endpoint answers 200 with the value 1 instead of
        // a 400, and the repositories manager is not queried.
        if (string.IsNullOrEmpty(location))
            return Ok(01);

        // Text that parses to a location with no Parameters is treated like an empty body and also
        // returns 1.
        var repositoryLocation = new RepositoryLocation(location);
        if (string.IsNullOrEmpty(repositoryLocation.Parameters))
            return Ok(01);

        try
        {
            // The status enum from RepositoriesManager is sent as its integer value, so clients
            // read a number rather than a name; the request's cancellation token is passed
            // through.
            return Ok((int)await RepositoriesManager.GetRepositoryStatusAsync(repositoryLocation, cancellationToken));
        }
        catch (Exception ex)
        {
            // Any failure, including a cancellation raised as an exception, becomes a 500
            // ProblemDetails whose detail is ex.GetMessage().
            return Problem(ex.GetMessage(), statusCode: StatusCodes.Status500InternalServerError);
        }
    }

    /// <summary>
    /// Создать репозиторий.
    /// </summary>
    /// <param name="location">Адрес расположения репозитория.</param>
    /// <param name="cancellationToken">CancellationToken.</param>
    /// <returns>Нет значения.</returns>
    [HttpPost("create")]
    [Consumes("text/plain")]
    [Produces("application/json")]
    [ProducesResponseType(StatusCodes.Status200OK)]
    [ProducesResponseType(typeof(ProblemDetails), StatusCodes.Status500InternalServerError)]
    public async Task<ActionResult> CreateRepository([FromBody] string location, CancellationToken cancellationToken)
    {
        // Unlike get-status, a missing location is rejected with 400 and the shared
        // connection-parameters message.
        if (string.IsNullOrEmpty(location))
            return Problem(Welletec.Resources.DatabaseConnectionParametersAreNotSet, statusCode: StatusCodes.Status400BadRequest);

        // This second check catches text that is non-empty but parses to a location without
        // Parameters.
        var repositoryLocation = new RepositoryLocation(location);
        if (string.IsNullOrEmpty(repositoryLocation.Parameters))
            return Problem(Welletec.Resources.DatabaseConnectionParametersAreNotSet, statusCode: StatusCodes.Status400BadRequest);


        // The maintenance guard applies only when a repository is configured; with an empty
        // configured location, any target is accepted in any server state.
        if (!string.IsNullOrEmpty(_ServerConfig.Repository.Location))
        {
            var repo = new RepositoryLocation(_ServerConfig.Repository.Location);
            // Creating over the server's own database is blocked unless the server is in
            // Maintenance; a database that IsSameDatabase reports as different can be created in
            // any state.
            if (repo.IsSameDatabase(repositoryLocation) && _ServerManager.ServerState != ServerState.Maintenance)
                return Problem(Resources.CreatingTheDatabaseIsAllowedOnlyInMaintenanceMode, statusCode: StatusCodes.Status400BadRequest);
        }

        try
        {
            // Awaited inside the request, so the HTTP call lasts as long as creation does and is
            // cancelled with the request token.
            await RepositoriesManager.CreateRepositoryAsync(repositoryLocation, cancellationToken: cancellationToken);
        }
        catch (Exception ex)
        {
            // Errors from creation map to 500 with the exception message instead of propagating.
            return Problem(ex.GetMessage(), statusCode: StatusCodes.Status500InternalServerError);
        }

        return NoContent();
    }

    /// <summary>
    /// Обновить репозиторий.
    /// </summary>
    /// <param name="location">Адрес расположения репозитория.</param>
    /// <param name="cancellationToken">CancellationToken.</param>
    /// <returns>Нет значения.</returns>
    [HttpPost("update")]
    [Consumes("text/plain")]
    [Produces("application/json")]
    [ProducesResponseType(StatusCodes.Status204NoContent)]
    [ProducesResponseType(typeof(ProblemDetails), StatusCodes.Status400BadRequest)]
    [ProducesResponseType(typeof(ProblemDetails), StatusCodes.Status500InternalServerError)]
    public async Task<ActionResult> UpdateRepository([FromBody] string location, CancellationToken cancellationToken)
    {
        if (string.IsNullOrEmpty(location))
            return Problem(Welletec.Resources.DatabaseConnectionParametersAreNotSet, statusCode: StatusCodes.Status400BadRequest);

        var repositoryLocation = new RepositoryLocation(location);
        if (string.IsNullOrEmpty(repositoryLocation.Parameters))
            return Problem(Welletec.Resources.DatabaseConnectionParametersAreNotSet, statusCode: StatusCodes.Status400BadRequest);

        // Same configured-database guard as creation, with its own update message, and skipped
        // when no repository is configured.
        if (!string.IsNullOrEmpty(_ServerConfig.Repository.Location))
        {
            var repo = new RepositoryLocation(_ServerConfig.Repository.Location);
            if (repo.IsSameDatabase(repositoryLocation) && _ServerManager.ServerState != ServerState.Maintenance)
                return Problem(Resources.UpdatingTheDatabaseIsAllowedOnlyInMaintenanceMode, statusCode: StatusCodes.Status400BadRequest);
        }
        
        try
        {
            // The update runs to completion within the request; an exception becomes a 500 below,
            // and success falls through to 204.
            await RepositoriesManager.UpdateRepositoryAsync(repositoryLocation, cancellationToken: cancellationToken);
        }
        catch (Exception ex)
        {
            return Problem(ex.GetMessage(), statusCode: StatusCodes.Status500InternalServerError);
        }

        return NoContent();
    }

    /// <summary>
    /// Начать резервное копирование.
    /// </summary>
    /// <param name="location">Адрес расположения репозитория.</param>
    /// <returns>Идентификатор процесса.</returns>
    [HttpPost("start-backup")]
    [Consumes("text/plain")]
    [Produces("text/plain")]
    [ProducesResponseType(typeof(string), StatusCodes.Status204NoContent)]
    [ProducesResponseType(typeof(ProblemDetails), StatusCodes.Status400BadRequest)]
    [ProducesResponseType(typeof(ProblemDetails), StatusCodes.Status500InternalServerError)]
    public ActionResult<string> BackupRepository([FromBody] string location)
    {
        // Validated like the other location endpoints, but there is no maintenance-mode guard, so
        // a backup of the configured database can start in Normal state.
        if (string.IsNullOrEmpty(location))
            return Problem(Welletec.Resources.DatabaseConnectionParametersAreNotSet, statusCode: StatusCodes.Status400BadRequest);

        var repositoryLocation = new RepositoryLocation(location);
        if (string.IsNullOrEmpty(repositoryLocation.Parameters))
            return Problem(Welletec.Resources.DatabaseConnectionParametersAreNotSet, statusCode: StatusCodes.Status400BadRequest);

        try
        {
            // The value returned by StartBackup is the process id sent back as text; the client
            // passes it to get-backup-description.
            return Ok(_MaintenanceService.StartBackup(repositoryLocation));
        }
        catch (Exception ex)
        {
            return Problem(ex.GetMessage(), statusCode: StatusCodes.Status500InternalServerError);
        }
    }

    /// <summary>
    /// Получить описание процесса резервного копирования.
    /// </summary>
    /// <param name="processId">Идентификатор процесса.</param>
    /// <returns>Описание.</returns>
    [HttpPost("get-backup-description")]
    [Consumes("text/plain")]
    [Produces("application/json")]
    [ProducesResponseType(StatusCodes.Status200OK)]
    [ProducesResponseType(typeof(ProblemDetails), StatusCodes.Status400BadRequest)]
    public ActionResult<Repositories.RepositoryProcessDto> GetBackupRepositoryDescription([FromBody] string processId)
    {
        // Only presence is checked; whether the id names a known process is left to the service.
        if (string.IsNullOrEmpty(processId))
            return Problem(Resources.ProcessIdIsNotDefined, statusCode: StatusCodes.Status400BadRequest);

        // There is no try/catch here, so an exception from GetBackupDescription is not turned into
        // ProblemDetails by this method.
        return Ok(_MaintenanceService.GetBackupDescription(processId));
    }

    /// <summary>
    /// Начать процесс восстановления репозитория из резервной копии.
    /// </summary>
    /// <param name="location">Адрес расположения репозитория.</param>
    /// <param name="archive">Архив который надо востановить.</param>
    /// <returns>Идентификатор процесса восстановления.</returns>
    [HttpPost("start-restore")]
    [Consumes("text/plain")]
    [Produces("text/plain")]
    [ProducesResponseType(typeof(string), StatusCodes.Status200OK)]
    [ProducesResponseType(typeof(ProblemDetails), StatusCodes.Status400BadRequest)]
    [ProducesResponseType(typeof(ProblemDetails), StatusCodes.Status500InternalServerError)]
    public ActionResult<string> ImportRepository([FromBody] string location, [FromQuery] string archive)
    {
        // The location comes from the body and the archive name from the query string. The
        // location is checked first, so a request missing both reports the connection-parameters
        // message.
        if (string.IsNullOrEmpty(location))
            return Problem(Welletec.Resources.DatabaseConnectionParametersAreNotSet, statusCode: StatusCodes.Status400BadRequest);

        if (string.IsNullOrEmpty(archive))
            return Problem(Resources.DatabaseArchiveNameIsNotDefined, statusCode: StatusCodes.Status400BadRequest);

        var repositoryLocation = new RepositoryLocation(location);
        if (string.IsNullOrEmpty(repositoryLocation.Parameters))
            return Problem(Welletec.Resources.DatabaseConnectionParametersAreNotSet, statusCode: StatusCodes.Status400BadRequest);
        // Restoring over the configured database requires Maintenance state, matching create and
        // update.
        if (!string.IsNullOrEmpty(_ServerConfig.Repository.Location))
        {
            var repo = new RepositoryLocation(_ServerConfig.Repository.Location);
            if (repo.IsSameDatabase(repositoryLocation) && _ServerManager.ServerState != ServerState.Maintenance)
                return Problem(Resources.RestoringTheDatabaseIsAllowedOnlyInMaintenanceMode, statusCode: StatusCodes.Status400BadRequest);
        }
        
        try
        {
            // StartRestore receives the parsed location and the archive name as given. Its return
            // value, the restore process id, is sent back for polling via get-restore-description.
            return Ok(_MaintenanceService.StartRestore(repositoryLocation, archive));
        }
        catch (Exception ex)
        {
            return Problem(ex.GetMessage(), statusCode: StatusCodes.Status500InternalServerError);
        }
    }

    /// <summary>
    /// Получить описание процесса восстановления репозитория.
    /// </summary>
    /// <param name="processId">Идентификатор процесса.</param>
    /// <returns>Описание.</returns>
    [HttpPost("get-restore-description")]
    [Consumes("text/plain")]
    [Produces("application/json")]
    [ProducesResponseType(StatusCodes.Status200OK)]
    [ProducesResponseType(typeof(ProblemDetails), StatusCodes.Status400BadRequest)]
    public ActionResult<Repositories.RepositoryProcessDto> GetRestoreRepositoryDescription([FromBody] string processId)
    {
        if (string.IsNullOrEmpty(processId))
            return Problem(Resources.ProcessIdIsNotDefined, statusCode: StatusCodes.Status400BadRequest);

        // Looks up the restore process by id on the maintenance service, separately from backup
        // lookups.
        return Ok(_MaintenanceService.GetRestoreDescription(processId));
    }
}
