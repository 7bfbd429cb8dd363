/*
 * Lets super users move the server between Normal and Maintenance states through two POST
 * endpoints. Each endpoint first checks the current ServerState on ServerManager and answers 400
 * if the server is not in the required starting state. Otherwise it awaits the switch and returns
 * 204.
 */
using Welletec.Common.Web.DataModels;
using Welletec.Common.Web.Swagger;

using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;

namespace Welletec.Common.Web.Server.Administration;

/// <summary>
/// Контроллер для работы с сервером.
/// </summary>
[Route("/api/administration/server")]
[ApiController]
[Authorize(Roles = Role.RoleSuperUser)]
[SwaggerExclude]
[SwaggerTag("Administration")]
class ServerController : ControllerBase
{
    /// <summary>
    /// The manager whose state both endpoints read and change.
    /// </summary>
    private readonly ServerManager _ServerManager;

    /// <summary>
    /// Конструктор
    /// </summary>
    public ServerController(ServerManager serverManager)
    {
        _ServerManager = serverManager;
    }

    /// <summary>
    /// Перевести сервер в режим обслуживания.
    /// </summary>
    /// <returns>Нет значения.</returns>
    [HttpPost("switch-to-maintenance-mode")]
    [Produces("application/json")]
    [ProducesResponseType(StatusCodes.Status204NoContent)]
    [ProducesResponseType(typeof(ProblemDetails), StatusCodes.Status400BadRequest)]
    [Action(ActionType.SwitchServerToMaintenanceMode)]
    public async Task<ActionResult> SwitchToMaintenanceMode()
    {
        // Only Normal may enter Maintenance; a call while already in Maintenance, or in any other
        // state, is refused with 400.
        if (_ServerManager.ServerState != ServerState.Normal)
            return Problem(Resources.OnlyServerThatIsInNormalModeCanBePutIntoMaintenanceMode, statusCode: StatusCodes.Status400BadRequest);

        // Awaited before responding, so a 204 means the switch call has completed.
        await _ServerManager.SwitchServerToMaintenanceModeAsync();

        return NoContent();
    }

    /// <summary>
    /// Перевести сервер в обычный режим.
    /// </summary>
    /// <returns>Нет значения.</returns>
    [HttpPost("switch-to-normal-mode")]
    [Produces("application/json")]
    [ProducesResponseType(StatusCodes.Status204NoContent)]
    [ProducesResponseType(typeof(ProblemDetails), StatusCodes.Status400BadRequest)]
    [Action(ActionType.SwitchServerToNormalMode)]
    public async Task<ActionResult> SwitchToNormalMode()
    {
        // The reverse transition accepts only Maintenance, so a repeated call after a successful
        // switch returns 400.
        if (_ServerManager.ServerState != ServerState.Maintenance)
            return Problem(Resources.OnlyServerThatIsInMaintenanceModeCanBePutIntoNormalMode, statusCode: StatusCodes.Status400BadRequest);

        await _ServerManager.SwitchServerToNormalModeAsync();

        return NoContent();
    }
}
