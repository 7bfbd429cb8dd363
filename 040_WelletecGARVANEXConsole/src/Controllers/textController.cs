/*
 * Returns the Text of the WorkSpace area for a user, cut to maxLength characters with a notice
 * appended when it is longer.
 */
using Welletec.GARVANEX.Common;
using Welletec.GARVANEX.Console.Data;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.DependencyInjection;
using System;
using System.Threading.Tasks;

namespace Welletec.GARVANEX.Console.Controllers;

[ApiController]
[Route("api/[controller]")]
[AllowAnonymous]
public class textController : ControllerBase
{
    public textController()
    {
    }

    [HttpGet("{username}/{maxLength}")]
    public async Task<IActionResult> Get(String username, int maxLength = 0)
    {
        if (String.IsNullOrEmpty(username)) return BadRequest("The <username> parameter is not set");
        // WorkSpace is resolved from the application's services; any null along the chain ends in
        // the not-found 400.
        String? text = Program.App.Services?.GetService<WorkSpace>()?.GetArea(username)?.Text;
        if (String.IsNullOrEmpty(text)) return BadRequest("Text not found");
        // Zero or less means no limit; with maxLength 10, a 25-character text returns its first 10
        // characters plus the notice.
        if (maxLength <= 0 || text.Length <= maxLength) return Ok(text);
        return Ok(text.Substring(0, maxLength) + "\nСлишком длинный текст, невозможно показать полностью....");
    }

}
