/*
 * Answers anonymous GET queries at api/any/question/{question} with service information from the
 * shared WorkSpace. The only known questions are those starting with "connection", in any letter
 * case, and they return the connection report of the PGSQL engine's connection manager. Failures
 * are logged and returned as 400 with the exception message, and any other question also gets 400.
 */
namespace Welletec.GARVANEX.Console.Controllers;

using Welletec.GARVANEX.Common;
using Welletec.GARVANEX.Console.Data;
using Welletec.GARVANEX.PGSQL;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using System.Text.Json;

/* anyController - любой Gget-запрос для Консоли
 * 
 * параметр задается имя команды/вопроса
 * 
 * connection - получить перечень открытых соединений библиотеки Welletec.GARVANEX.PGSQL (ConnectionManager)
 */

[ApiController]
[Route("api/[controller]")]
[AllowAnonymous]
public class anyController : Controller
{
    private readonly WorkSpace _workSpace;

    public anyController(WorkSpace workSpace)
    {
        _workSpace = workSpace;
        CommonData.LogWarning("anyController created");
    }
    [HttpGet]
    [Route("question/{question}")]
    [DisableRequestSizeLimit]
    public IActionResult Get(String question)
    {
        if (String.IsNullOrEmpty(question))
        {
            return BadRequest("Параметр не задан");
        }

        CommonData.LogWarning("AnyController: получен Get-запрос " + question);

        try
        {
            // Because of ToLower plus StartsWith, "Connections" or "connection-list" also match.
            if (question.ToLower().StartsWith("connection"))
            {
                String txt = _workSpace.PgEngine.ConnectionManager.FullInfo;
                return Ok(txt);
            }

        }
        catch (Exception ex)
        {
            CommonData.LogError("AnyController.Get(" + question + ") error: " + ex.Message);
            return BadRequest(ex.Message);
        }


        return BadRequest("AnyController.Get(" + question + ") error: неизвестный параметр");
    }

}
