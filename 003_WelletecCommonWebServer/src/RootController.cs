/*
 * Serves GET /api/description, a summary of the running service built from the assembly file
 * version, a fixed product id and the numeric server state from ServerManager. The repository
 * version is added only when the state is WorkingAndRepoConnected, and it is read from the
 * configured repository location. A failure while reading it is logged, and the description is
 * still returned without that version. No authorization attribute is applied.
 */
using Welletec.Common.Web.DataModels;
using Welletec.Common.Web.Repositories;
using Welletec.Common.Web.Server.Configuration;
using Welletec.Common.Web.Swagger;
using Welletec.Data;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Logging;
using System;
using System.Reflection;

namespace Welletec.Common.Web.Server
{
    /// <summary>
    /// REST API контроллер общей направленности.
    /// </summary>
    [Route("/api")]
    [ApiController]
    [SwaggerTag("Common")]
    internal class RootController : ControllerBase
    {
        /// <summary>
        /// Supplies the current server state, which both fills State and decides whether the
        /// repository is queried.
        /// </summary>
        private readonly ServerManager _ServerManager;
        /// <summary>
        /// Provides the repository location used to read its version.
        /// </summary>
        private readonly ServerConfig _ServerConfig;
        private readonly ILogger<RootController> _Logger;

        /// <summary>
        /// Конструктор контроллера общей направленности.
        /// </summary>
        /// <param name="serverManager">Менеджер службы.</param>
        /// <param name="serverConfig">Конфигурация службы.</param>
        /// <param name="logger">Логгер.</param>
        public RootController(ServerManager serverManager, ServerConfig serverConfig, ILogger<RootController> logger)
        {
            _ServerManager = serverManager;
            _ServerConfig = serverConfig;
            _Logger = logger;
        }

        /// <summary>
        /// Получить информацию о текущей версии службы.
        /// </summary>
        /// <returns>Информацию о текущей версии службы.</returns>
        [HttpGet("description")]
        [Produces(System.Net.Mime.MediaTypeNames.Application.Json)]
        [ProducesResponseType(StatusCodes.Status200OK)]
        public ActionResult<CommonServerDescriptionDto> GetDescription()
        {
            // Identifier is always empty, and Version falls back to an empty string when the
            // assembly has no file version attribute.
            CommonServerDescriptionDto description = new()
            {
                Identifier = string.Empty,
                Version = Assembly.GetExecutingAssembly().GetCustomAttribute<AssemblyFileVersionAttribute>()?.Version ?? string.Empty,
                ProductId = new Guid("2AA1FFD1-5BC9-48B3-9B1A-017A4CF227B3"),
                State = (Int32)_ServerManager.ServerState
            };

            // The repository is queried only in the state where a connection is reported.
            if (_ServerManager.ServerState == ServerState.WorkingAndRepoConnected)
            {
                try
                {
                    // Builds the location from the configured string on each call; nothing is
                    // cached between requests.
                    RepositoryLocation location = new(_ServerConfig.Repository.Location);
                    description.RepositoryVersion = RepositoriesManager.GetRepositoryVersion(location).ToString();
                }
                catch (Exception ex)
                {
                    // The exception is logged and swallowed, so the endpoint still answers 200 and
                    // RepositoryVersion stays unset.
                    _Logger.LogError(ex, "Не удалось получить версию репозитория.");
                }
            }

            return Ok(description);
        }
    }
}
