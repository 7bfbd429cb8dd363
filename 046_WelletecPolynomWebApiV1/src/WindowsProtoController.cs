using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Http;


namespace Welletec.Polynom.Web.Api.V1;

/// <summary>
/// Контроллер используется для Windows авторизации при запуске Windows службы support.
/// Метод GET "/check" ожидает в ответ заголовок WWW-Authenticate, содержащий тип аутентификации.
/// </summary>
[Tags("WindowsProto")]
[Route("api/windows-proto")]
[ApiExplorerSettings(IgnoreApi = true)]
[ApiController]
public class WindowsProtoController : Controller
{
    private readonly ILogger<WindowsProtoController> _logger;

    /// <summary>
    /// Конструктор
    /// </summary>
    public WindowsProtoController(ILogger<WindowsProtoController> logger)
    {
        _logger = logger;
    }

    /// <summary>
    /// Проверка аутентификации
    /// </summary>
    [HttpGet("check")]
    public IActionResult Check(bool emptycheck = false)
    {
        _logger.LogInformation("Check windows proto start.");

        // With emptycheck set, the endpoint answers 200 without any authentication, so it only
        // proves the service is reachable.
        if (emptycheck)
        {
            return Ok();
        }

        if (!User.Identity!.IsAuthenticated)
        {
            // The Negotiate challenge is set by hand so the client sees which scheme to retry with
            // after the 401.
            Response.Headers["WWW-Authenticate"] = "Negotiate";
            return Unauthorized();
        }

        var currentUserName = HttpContext.User.Identity!.Name;
        var id = HttpContext.User.Identity!.AuthenticationType;

        _logger.LogInformation($"Check windows proto complete: {currentUserName}, type={id}.");

        // The body carries the authentication type, which callers read to learn which Windows
        // scheme succeeded.
        return Ok(id);
    }
}
