/*
 * Serves JSON configuration under /api/configurations to users with a session. The configurator
 * endpoint reports the synchronization broker address taken from the injected server
 * configuration. The current-user endpoint returns an empty object.
 */
using System.Text.Json.Nodes;
using Welletec.Common.Web.Security;
using Welletec.Common.Web.Server.Configuration;
using Welletec.Common.Web.Swagger;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;

namespace Welletec.Common.Web.Server
{
  [Route("/api/configurations")]
  [Swagger.SwaggerTag("Configurations")]
  [ApiController]
  [Authorize(Roles = AuthorizationRoles.User)]
  [UserSession]
  [Swagger.SwaggerExclude]
  internal class ConfigurationsController : ControllerBase
  {
    /// <summary>
    /// Injected server configuration; only its Synchronization.RabbitMq host and port are read
    /// here.
    /// </summary>
    private readonly ServerConfig _ServerConfig;

    public ConfigurationsController(ServerConfig serverConfig)
    {
      _ServerConfig = serverConfig;
    }

    /// <summary>
    /// Загрузить конфигурацию редактора.
    /// </summary>
    [Produces(AscConstants.MimeTypeJson)]
    [ProducesResponseType(200)]
    [HttpGet("configurator")]
    public ActionResult<object> GetConfiguratorConfig()
    {
      // The broker value stays an empty string when no host is configured, so the client gets ""
      // rather than ":port". For example, host broker1 with port 5672 gives "broker1:5672".
      string synchronizationBroker = string.Empty;
      if (!string.IsNullOrEmpty(_ServerConfig.Synchronization.RabbitMq.Host))
      {
        synchronizationBroker = $"{_ServerConfig.Synchronization.RabbitMq.Host}:{_ServerConfig.Synchronization.RabbitMq.Port}";
      }

      JsonObject configJson = new()
      {
        ["synchronizationBroker"] = synchronizationBroker,
      };

      return Ok(configJson);
    }

    /// <summary>
    /// Загрузить конфигурацию для текущего пользователя.
    /// </summary>
    [Produces(AscConstants.MimeTypeJson)]
    [ProducesResponseType(200)]
    [HttpGet("current-user")]
    public ActionResult<object> GetCurrentUserConfig()
    {
      // Nothing is added, so the response body is the empty JSON object {}.
      JsonObject configJson = new();

      return Ok(configJson);
    }
  }
}
