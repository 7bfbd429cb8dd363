/*
 * Serves administrative maintenance under api/maintenance: listing archives, creating a database,
 * starting backup and restore jobs and reading their state by process id, and checking or
 * importing users from LDAP. Every action also carries AuthorizeAdmin, so the caller must pass
 * that filter's administrator checks as well as the class-level authorization. Repository work
 * goes to RepositoryMaintenanceService, while ServerConfig supplies the repository location
 * currently in use and the base LDAP settings. Most actions reject missing input with a 400
 * problem before doing any work, and exceptions from the work are mostly caught and returned as
 * problem responses carrying the exception message.
 */
using System;
using System.Collections.Generic;
using System.Net.Mime;
using Welletec.Common.Web.DataModels;
using Welletec.Common.Web.DataModels.Synchronization;
using Welletec.Common.Web.Server.Configuration;
using Welletec.Common.Web.Repositories;
using Welletec.Common.Web.Server.Administration;
using Welletec.Common.Web.Server.Synchronization;
using Welletec.Common.Web.Swagger;
using Welletec.Data;
using Welletec.Extensions;
using Localization = Welletec;

using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.ModelBinding;
using Microsoft.AspNetCore.Authorization;
using static Microsoft.AspNetCore.Http.StatusCodes;

namespace Welletec.Common.Web.Server;

/// <summary>
/// Контроллер обслуживания.
/// </summary>
[Route("api/maintenance")]
[ApiController]
[Authorize]
[UserSession]
[SwaggerExclude]
internal class MaintenanceController : ControllerBase
{
  /// <summary>
  /// Read for two purposes: the current repository location, used to block a restore into the live
  /// database, and the LDAP settings that each LDAP request is built on.
  /// </summary>
  private readonly ServerConfig _ServerConfig;
  private readonly RepositoryMaintenanceService _MaintenanceService;

  /// <summary>
  /// Конструктор.
  /// </summary>
  /// <param name="serverConfig">Конфигурация сервера.</param>
  /// <param name="maintenanceService">Сервис обслуживания репозитория.</param>
  public MaintenanceController(ServerConfig serverConfig, RepositoryMaintenanceService maintenanceService)
  {
    _ServerConfig = serverConfig;
    _MaintenanceService = maintenanceService;
  }

  /// <summary>
  /// Возвратить имеющиеся архивы.
  /// </summary>
  [HttpGet("repository/archives")]
  [Produces(MediaTypeNames.Application.Json)]
  [ProducesResponseType(Status200OK)]
  [AuthorizeAdmin]
  public ActionResult<List<string>> GetEArchives()
  {
    // No try/catch here, so a failure in GetArchives is not turned into a problem response by this
    // action.
    return Ok(_MaintenanceService.GetArchives());
  }

  /// <summary>
  /// Создать базу данных в указанной локации.
  /// </summary>
  /// <param name="location">Строка соединения с базой данных.</param>
  [HttpPost("repository/_/create")]
  [Consumes(MediaTypeNames.Text.Plain)]
  [Produces(MediaTypeNames.Application.Json)]
  [ProducesResponseType(Status204NoContent)]
  [ProducesResponseType(typeof(ProblemDetails), Status500InternalServerError)]
  [AuthorizeAdmin]
  public ActionResult CreateRepository([FromBody] string location)
  {
    try
    {
      // The body is parsed as-is with no empty-string check, so any parse or creation failure
      // surfaces through the catch below.
      var repositoryLocation = new RepositoryLocation(location);
      RepositoriesManager.CreateRepository(repositoryLocation, null);
    }
    catch (Exception exception)
    {
      // Any exception becomes a 500 ProblemDetails whose detail is the text from GetMessage.
      return Problem(exception.GetMessage());
    }
    return NoContent();
  }

  /// <summary>
  /// Выполнить экспорт репозитория в архив с указанным названием.
  /// </summary>
  /// <param name="location">Строка соединения с базой данных.</param>
  [HttpPost("repository/_/backup")]
  [Consumes(MediaTypeNames.Text.Plain)]
  [Produces(MediaTypeNames.Text.Plain)]
  [ProducesResponseType(typeof(string), Status204NoContent)]
  [ProducesResponseType(typeof(ProblemDetails), Status400BadRequest)]
  [ProducesResponseType(typeof(ProblemDetails), Status500InternalServerError)]
  [AuthorizeAdmin]
  public ActionResult<string> BackupRepository([FromBody] string location)
  {
    // With TextPlainInputFormatter an empty request body arrives as an empty string, which is
    // rejected here.
    if (string.IsNullOrEmpty(location))
    {
      return Problem(Localization.Resources.DatabaseConnectionParametersAreNotSet, statusCode: Status400BadRequest);
    }

    var repositoryLocation = new RepositoryLocation(location);

    // A location can be non-empty and still parse to no connection parameters; that case gets the
    // same 400 message.
    if (string.IsNullOrEmpty(repositoryLocation.Parameters))
    {
      return Problem(Localization.Resources.DatabaseConnectionParametersAreNotSet, statusCode: Status400BadRequest);
    }

    try
    {
      // The value StartBackup returns is sent as the 200 body; progress is read later through
      // GetBackupRepositoryDescription by process id.
      return Ok(_MaintenanceService.StartBackup(repositoryLocation));
    }
    catch (Exception exception)
    {
      return Problem(exception.GetMessage());
    }
  }

  /// <summary>
  /// Возвратить описание состояния по экспорту репозитория с указанным идентификатором процесса.
  /// </summary>
  /// <param name="processId">Идентификатор процесса.</param>
  [HttpGet("repository/_/backup")]
  [Consumes(MediaTypeNames.Text.Plain)]
  [Produces(MediaTypeNames.Application.Json)]
  [ProducesResponseType(Status200OK)]
  [ProducesResponseType(typeof(ProblemDetails), Status400BadRequest)]
  [AuthorizeAdmin]
  public ActionResult<RepositoryProcessDto> GetBackupRepositoryDescription([FromQuery] string processId)
  {
    // Only presence is checked; what an unknown id yields is left to GetBackupDescription.
    if (string.IsNullOrEmpty(processId))
    {
      return Problem(Resources.ProcessIdIsNotDefined, statusCode: Status400BadRequest);
    }

    return Ok(_MaintenanceService.GetBackupDescription(processId));
  }

  /// <summary>
  /// Выполнить импорт репозитория из архива с указанным названием.
  /// </summary>
  /// <param name="location">Строка соединения с базой данных.</param>
  /// <param name="archive">Название архива.</param>
  [HttpPost("repository/_/restore")]
  [Consumes(MediaTypeNames.Text.Plain)]
  [Produces(MediaTypeNames.Text.Plain)]
  [ProducesResponseType(typeof(string), Status200OK)]
  [ProducesResponseType(typeof(ProblemDetails), Status400BadRequest)]
  [ProducesResponseType(typeof(ProblemDetails), Status500InternalServerError)]
  [AuthorizeAdmin]
  public ActionResult<string> ImportRepository([FromBody] string location, [FromQuery] string archive)
  {
    // Both the target location and the archive name are required, each with its own 400 message.
    if (string.IsNullOrEmpty(location))
    {
      return Problem(Localization.Resources.DatabaseConnectionParametersAreNotSet, statusCode: Status400BadRequest);
    }

    if (string.IsNullOrEmpty(archive))
    {
      return Problem(Resources.DatabaseArchiveNameIsNotDefined, statusCode: Status400BadRequest);
    }

    var newRepositoryLocation = new RepositoryLocation(location);

    if (string.IsNullOrEmpty(newRepositoryLocation.Parameters))
    {
      return Problem(Localization.Resources.DatabaseConnectionParametersAreNotSet, statusCode: Status400BadRequest);
    }

    // Blocks a restore into the database the server is using right now. The check is skipped when
    // the configured location is empty, when its provider or parameters are empty, or when the
    // providers differ (compared ignoring case).
    if (!string.IsNullOrEmpty(_ServerConfig.Repository.Location))
    {
      var currentRepositoryLocation = new RepositoryLocation(_ServerConfig.Repository.Location);

      if (!string.IsNullOrEmpty(currentRepositoryLocation.Provider) &&
        !string.IsNullOrEmpty(currentRepositoryLocation.Parameters) &&
        currentRepositoryLocation.Provider.Equals(newRepositoryLocation.Provider, StringComparison.OrdinalIgnoreCase))
      {
        var newDbParameters = DbConnectionStringBuilder.Parse(newRepositoryLocation);
        var currentDbParameters = DbConnectionStringBuilder.Parse(currentRepositoryLocation);

        // Only catalog and data source are compared, both ignoring case: current catalog "Main" on
        // data source "SRV1" against a new location with catalog "main" on "srv1" is refused, even
        // if the other connection parameters differ.
        if (currentDbParameters.InitialCatalog.Equals(newDbParameters.InitialCatalog, StringComparison.OrdinalIgnoreCase) &&
          currentDbParameters.DataSource.Equals(newDbParameters.DataSource, StringComparison.OrdinalIgnoreCase))
        {
          return Problem(Resources.ImportToTheCurrentDatabaseIsProhibited, statusCode: Status400BadRequest);
        }
      }
    }

    try
    {
      // As with backup, the value StartRestore returns is sent back; its progress is read through
      // GetRestoreRepositoryDescription.
      return Ok(_MaintenanceService.StartRestore(newRepositoryLocation, archive));
    }
    catch (Exception exception)
    {
      return Problem(exception.GetMessage());
    }
  }

  /// <summary>
  /// Возвратить описание состояния по импорту архива с указанным идентификатором процесса.
  /// </summary>
  /// <param name="processId">Идентификатор процесса.</param>
  [HttpGet("repository/_/restore")]
  [Consumes(MediaTypeNames.Text.Plain)]
  [Produces(MediaTypeNames.Application.Json)]
  [ProducesResponseType(Status200OK)]
  [ProducesResponseType(typeof(ProblemDetails), Status400BadRequest)]
  [AuthorizeAdmin]
  public ActionResult<RepositoryProcessDto> GetRestoreRepositoryDescription([FromQuery] string processId)
  {
    if (string.IsNullOrEmpty(processId))
    {
      return Problem(Resources.ProcessIdIsNotDefined, statusCode: Status400BadRequest);
    }

    return Ok(_MaintenanceService.GetRestoreDescription(processId));
  }

  /// <summary>
  /// Выполнить проверку подключения к LDAP.
  /// </summary>
  /// <param name="request">Параметры запроса.</param>
  [HttpPost("ldap/_/check")]
  [Consumes(MediaTypeNames.Application.Json)]
  [ProducesResponseType(Status204NoContent)]
  [ProducesResponseType(typeof(ProblemDetails), Status400BadRequest)]
  [ProducesResponseType(typeof(ValidationProblemDetails), StatusCodes.Status422UnprocessableEntity)]
  [ProducesResponseType(typeof(ProblemDetails), Status500InternalServerError)]
  [AuthorizeAdmin]
  public ActionResult CheckConnectionToLdap([FromBody] LdapRequestDto request)
  {
    // Every empty field is reported at once under its own name instead of stopping at the first
    // one.
    var validationResult = ValidateLdapRequest(request);
    if (!validationResult.IsValid)
    {
      return ValidationProblem(validationResult);
    }

    try
    {
      // ToLdapConfig uses a record with-expression, so the shared server LDAP settings stay
      // unchanged; the using declaration disposes the client when the block ends, on success or on
      // an exception.
      using var ldapClient = new LdapClient(ToLdapConfig(request));
      // A failed connection throws: it maps to 400 below, so the client sees a failed connection
      // rather than a server error.
      ldapClient.Connect();
      return NoContent();
    }
    catch (Exception exception)
    {
      return Problem(exception.GetMessage(), statusCode: Status400BadRequest);
    }
  }

  /// <summary>
  /// Выполнить импорт организационной структуры из LDAP.
  /// </summary>
  /// <param name="request">Параметры запроса.</param>
  [HttpPost("ldap/_/import")]
  [Consumes(MediaTypeNames.Application.Json)]
  [Produces(MediaTypeNames.Application.Json)]
  [ProducesResponseType(typeof(ValidationProblemDetails), StatusCodes.Status422UnprocessableEntity)]
  [ProducesResponseType(typeof(ProblemDetails), Status500InternalServerError)]
  [AuthorizeAdmin]
  public ActionResult<OrganizationDto> ImportOrganizationFromLdap([FromBody] LdapRequestDto request)
  {
    // Validated the same way as the connection check, so the two endpoints accept exactly the same
    // requests.
    var validationResult = ValidateLdapRequest(request);
    if (!validationResult.IsValid)
    {
      return ValidationProblem(validationResult);
    }

    try
    {
      using var ldapClient = new LdapClient(ToLdapConfig(request));
      ldapClient.Connect();
      // Connect must come before GetUsers; here, unlike the connection check, a failure anywhere
      // in the sequence is returned as 500.
      var users = ldapClient.GetUsers();

      // Only Users is filled in the returned organization.
      return Ok(new OrganizationDto { Users = users });
    }
    catch (Exception exception)
    {
      return Problem(exception.GetMessage());
    }
  }

  /// <summary>
  /// The server's LDAP settings (domain type, users' attributes, certificate handling) with the
  /// controller, domain and account of the request, which signs in with its password.
  /// </summary>
  private LdapConfig ToLdapConfig(LdapRequestDto request) => _ServerConfig.Integration.Ldap with
  {
    ControllerHost = request.Controller,
    DomainName = request.Domain,
    Login = request.User,
    Password = request.Password,
    AuthenticationType = LdapAuthenticationType.Basic,
    Ssl = _ServerConfig.Integration.Ldap.Ssl with { Enabled = request.UseSecureConnection },
  };

  /// <summary>
  /// Builds a model-state dictionary holding an error for each of controller, domain, user and
  /// password that is null or empty; with no errors added, IsValid is true.
  /// </summary>
  private ModelStateDictionary ValidateLdapRequest(LdapRequestDto request)
  {
    var result = new ModelStateDictionary();

    if (string.IsNullOrEmpty(request.Controller))
    {
      result.AddModelError(nameof(request.Controller), Localization.Resources.ValueRequired);
    }

    if (string.IsNullOrEmpty(request.Domain))
    {
      result.AddModelError(nameof(request.Domain), Localization.Resources.ValueRequired);
    }

    if (string.IsNullOrEmpty(request.User))
    {
      result.AddModelError(nameof(request.User), Localization.Resources.ValueRequired);
    }

    if (string.IsNullOrEmpty(request.Password))
    {
      result.AddModelError(nameof(request.Password), Localization.Resources.ValueRequired);
    }

    return result;
  }
}
