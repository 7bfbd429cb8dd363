/*
 * Always fails: any GET to api/error/{message} throws an exception carrying the message, or a
 * fixed text when it is empty, leaving the failure to the application's exception handling.
 */
using Welletec.GARVANEX.Common;
using Welletec.GARVANEX.Console.Data;
using Welletec.GARVANEX.PGSQL;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.DependencyInjection;
using Npgsql;
using System;
using System.Text.Json;

namespace Welletec.GARVANEX.Console.Controllers;

[ApiController]
[Route("api/[controller]")]
[AllowAnonymous]
public class errorController : Controller
{

    public errorController()
    {
    }

    [HttpGet("{message}")]
    public async Task<IActionResult> Get(String message)
    {
        if (String.IsNullOrEmpty(message)) message = "Сообщение об ошибке не задано";
        throw new Exception(message);
    }

}
