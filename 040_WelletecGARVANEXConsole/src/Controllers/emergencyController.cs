/*
 * Starts or stops the WorkSpace emergency state on anonymous GET requests. Get reads the source
 * from the query string at api/emergency/source, and Action takes a ControllerAction whose Action
 * is matched against "start" or "stop". Both change state only when needed: a start while already
 * active is ignored, so the first source stays, and a stop while inactive does nothing. Either way
 * the answer is 200.
 */
using Welletec.GARVANEX.Common;
using Welletec.GARVANEX.Console.Data;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;

namespace Welletec.GARVANEX.Console.Controllers;

/* emergencyController - контроллер экстренного выхода
 * 
 * для выхода использовать Gget-запрос для Консоли
 * значения source - источник выхода, пустые скобки
 * stop - выход отменен 
?source=processing - выход после обработки в Модуле обработки
?source=actuators_job - выход после обработки в Модуле исполнительных команд
?source=console - выход после обработки в Консоли
?source=state_control - выход после обработки в Контроле состояния ПО
*/

[ApiController]
[Route("api/[controller]")]
[AllowAnonymous]
public class emergencyController : Controller
{
    private readonly WorkSpace workSpace;

    public emergencyController(WorkSpace _workSpace)
    {
        workSpace = _workSpace;
    }
    /// <summary>
    /// The template is the literal segment "source"; the value itself binds from ?source=.
    /// </summary>
    [HttpGet("source")]
    public async Task<IActionResult> Get(String source)
    {
        CommonData.LogWarning("EmergencyController: получен запрос, источник " + source);
        if (String.IsNullOrEmpty(source))
        {
            return BadRequest("Не указан источник выхода");
        }
        // "stop" is compared exactly, so "Stop" would start an emergency with that text as its
        // source.
        if (source == "stop")
        {
            if (workSpace.EmergencyActivated) workSpace.StopEmergency();
        }
        else if (!workSpace.EmergencyActivated)
        {
            workSpace.Emergency(source);
        }
        return Ok();
    }

    /// <summary>
    /// Carries the verb and, for start, the source passed to WorkSpace.Emergency.
    /// </summary>
    public class ControllerAction
    {
        public String Action { get; set; } = "";
        public String Source { get; set; } = "";
    }

    [HttpGet]
    public async Task<IActionResult> Action(ControllerAction action)
    {
        CommonData.LogWarning($"EmergencyController: получен запрос Action {action.Action} ({action.Source})");
        if (action == null)
        {
            return BadRequest("Не указан параметр action");
        }
        if (action.Action.LikeAs("stop"))
        {
            if(workSpace.EmergencyActivated) workSpace.StopEmergency();
            return Ok();
        }
        else if (action.Action.LikeAs("start"))
        {
            if (!workSpace.EmergencyActivated) workSpace.Emergency(action.Source);
            return Ok();
        }
        return BadRequest("Неизвестное значение action");
    }
}
