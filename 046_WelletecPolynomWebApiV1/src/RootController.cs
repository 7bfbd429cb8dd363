/*
 * Exposes one version-neutral GET endpoint, api/description, which fills a WebServerDescription
 * from the server configuration and static build environment values and returns it with status
 * 200.
 */
using Welletec.Polynom.Web.Api.Data.Interfaces.Enums;
using Welletec.Polynom.Web.Api.Data.Interfaces.Root;
using Welletec.Polynom.Web.Api.Data.Models.Root;
using Welletec.Polynom.Web.Conf;
using Asp.Versioning;
using Microsoft.AspNetCore.Mvc;

namespace Welletec.Polynom.Web.Api.V1;

/// <summary>
/// Контроллер сведений о веб-сервере.
/// </summary>
[Route("api")]
[ApiController]
[ApiVersionNeutral]
[ApiExplorerSettings(GroupName = "root")]
public class RootController : ControllerBase
{
    /// <summary>
    /// Application configuration from dependency injection, read on each GetDescription call to get
    /// the server settings.
    /// </summary>
    private readonly IConfiguration _configuration;

    /// <summary>
    /// Initializes a new instance of the <see cref="RootController"/> class.
    /// </summary>
    public RootController(IConfiguration configuration)
    {
        _configuration = configuration;
    }

    /// <summary>
    /// Возвращает описание веб-сервера.
    /// </summary>
    [HttpGet("description")]
    [Produces("application/json")]
    [ProducesResponseType(StatusCodes.Status200OK)]
    public ActionResult<IWebServerDescription> GetDescription()
    {
        // Properties are set one by one; building the Guid from ProductId throws FormatException
        // if that string is not a GUID, which fails the whole request.
        var result = new WebServerDescription();

        // The identifier from these settings is lower-cased before it is returned, so clients
        // always see one casing.
        var serverConf = _configuration.GetServerConf();

        // Идентификатор сервера
        result.Identifier = serverConf.Identifier.ToLower();
        // версия
        result.Version = Polynom.Web.Env.WebServerEnvironment.BuildVersion;
        // Id продукта
        result.ProductId = new Guid(Polynom.Web.Env.WebServerEnvironment.ProductId);
        // Режим
        result.Mode = Polynom.Web.Env.WebServerEnvironment.IsPolynomLibrary
            ? WebServerMode.InMemory
            : WebServerMode.File;

        return Ok(result);
    }
}
