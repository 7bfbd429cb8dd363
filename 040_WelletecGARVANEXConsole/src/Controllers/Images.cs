/*
 * Keeps the DownloadPicture endpoint routed under api/Images, but every call answers 400 with a
 * fixed message and the file path is never read.
 */
namespace Welletec.GARVANEX.Console.Controllers;

using Welletec.GARVANEX.Common;
using Welletec.GARVANEX.Console.Data;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using System;
using System.Net.Http.Json;
using System.Text.Json;

[Route("api/[controller]")]
[ApiController]
public class Images : ControllerBase
{
    [HttpGet("[action]")]
    public IActionResult DownloadPicture(String filePath)
    {
        return BadRequest("Контроллер отключен");
    }
}
