using Welletec.Common.Web.DataModels;
using Welletec.Common.Web.Repositories;
using Welletec.Common.Web.Server.Configuration;
using Welletec.Common.Web.Server.Cryptography;
using Welletec.Common.Web.Swagger;
using Welletec.Data;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using System.Text.Json.Nodes;

namespace Welletec.Common.Web.Server.Administration
{
    /// <summary>
    /// Контроллер обслуживания конфигурации сервера.
    /// </summary>
    [Route("/api/administration/configuration")]
    [ApiController]
    [Authorize(Roles = Roles.SuperUser)]
    [SwaggerExclude]
    [SwaggerTag("Administration")]
    internal class ConfigurationController : ControllerBase
    {
        #region Methods

        /// <summary>
        /// Создает новый экземпляр контроллера обслуживания конфигурации сервера.
        /// </summary>
        /// <param name="serverConfig">Конфигурация сервера.</param>
        /// <param name="configuration">Изменяемые объекты конфигурации.</param>
        /// <param name="configurationValidator">Проверка корректности правил создания пользователей и паролей.</param>
        /// <param name="serverManager">Средство управления сервером.</param>
        /// <param name="messageBrokerListener">Фоновый процесс подключения к брокеру сообщений.</param>
        public ConfigurationController(ServerConfig serverConfig,
                                       IConfiguration configuration,
                                       ConfigurationValidator configurationValidator,
                                       ServerManager serverManager,
                                       MessageBrokerListener messageBrokerListener)
        {
            _ServerConfig = serverConfig;
            _Configuration = configuration;
            _ConfigurationValidator = configurationValidator;
            _ServerManager = serverManager;
            _MessageBrokerListener = messageBrokerListener;
        }

        /// <summary>
        /// Возвращает конфигурацию для администратора.
        /// </summary>
        /// <returns>Конфигурация для администратора.</returns>
        [HttpGet("administrator")]
        [Produces("application/json")]
        [ProducesResponseType(200)]
        public ActionResult<object> GetAdministratorConfig()
        {
            // This lists the repository providers the server supports, so the client can offer
            // only those choices.
            var response = new JsonObject()
            {
                { "supportedRepositoriesProviders", JsonValue.Create(RepositoriesManager.SupportedProviders.ToArray()) }
            };

            return Ok(response);
        }

        /// <summary>
        /// Возвращает конфигурацию сервера.
        /// </summary>
        /// <returns>Конфигурация сервера.</returns>
        [HttpPost("get")]
        [Produces("application/json")]
        [ProducesResponseType(200)]
        public ActionResult<ServerConfigDto> GetConfig()
        {
            return Ok(_ServerConfig.ToDto());
        }

        /// <summary>
        /// Выполняет проверку конфигурации на корректность.
        /// </summary>
        /// <returns>Результат проверки конфигурации на корректность.</returns>
        [HttpPost("validate")]
        [Produces("application/json")]
        [ProducesResponseType(200)]
        public ActionResult<Dictionary<string, string[]>> ValidateConfig()
        {
            var response = _ConfigurationValidator.Validate(_ServerConfig).ToDictionary();
            return Ok(response);
        }

        /// <summary>
        /// Обновляет конфигурацию сервера.
        /// </summary>
        /// <param name="config">Обновляемая конфигурация сервера.</param>
        /// <param name="cancellationToken">Маркер отмены.</param>
        /// <permission cref="ActionType.UpdateServerConfiguration">Редактирование конфигурации сервера</permission>
        [HttpPost("update")]
        [Consumes("application/json")]
        [ProducesResponseType(204)]
        [ProducesResponseType(typeof(ProblemDetails), 400)]
        [ProducesResponseType(typeof(ValidationProblemDetails), 422)]
        [ValidateConfigurationModel]
        [Action(ActionType.UpdateServerConfiguration)]
        public async Task<ActionResult> UpdateConfig([FromBody] ServerConfigDto config, CancellationToken cancellationToken)
        {
            // Смену базы данных разрешаем только в режиме обслуживания.
            if (_ServerConfig.Repository.Location != config.Repository.Location)
            {
                // Different connection strings may still point to the same database; only a real
                // change of database requires maintenance mode.
                var newDatabase = new RepositoryLocation(config.Repository.Location);
                var oldDatabase = new RepositoryLocation(_ServerConfig.Repository.Location);

                if (!oldDatabase.IsSameDatabase(newDatabase) && _ServerManager.ServerState != ServerState.Maintenance)
                {
                    return Problem(Resources.ChangingTheDatabaseIsAllowedOnlyInMaintenanceMode, statusCode: 400);
                }
            }


            // The whole configuration is rebuilt from the request and then replaces the stored one
            // through UpdateConfig.
            var serverConfig = config.ToConfig();

            // Пароли из БД.
            if (config.Security.SuperUserPassword == null)
            {
                // A null password means "keep the current one"; the stored value is already hashed
                // and must not be hashed again.
                serverConfig.Security.SuperUserPassword = _ServerConfig.Security.SuperUserPassword;
            }
            // Пароли из открытого текста.
            else
            {
                // A plain-text password is hashed before saving, because Login compares hashes.
                serverConfig.Security.SuperUserPassword = PasswordHashGenerator.Create(config.Security.SuperUserPassword);
            }

            // Эти поля модифицируются в других функциях интерфейса администрирования.
            serverConfig.Security.ValidationRules = _ServerConfig.Security.ValidationRules;
            // ValidationRules and Integration are not taken from the request, so a full update
            // cannot overwrite them.
            serverConfig.Integration = _ServerConfig.Integration;

            
            // The new settings are written before the broker restarts, so the listener starts with
            // the updated configuration.
            UpdateConfig(serverConfig);

            // Если сервер в рабочем режиме, пересоздаем соединение с брокером сообщений.
            if (_ServerManager.ServerState == ServerState.Working)
            {
                // The listener is restarted only in the Working state; in other states the new
                // settings take effect when it is started later.
                await _MessageBrokerListener.StopAsync(CancellationToken.None);
                await _MessageBrokerListener.StartAsync(CancellationToken.None);
            }

            return NoContent();
        }

        /// <summary>
        /// Обновляет конфигурацию доступа к репозиторию данных сервера.
        /// </summary>
        /// <param name="config">Обновляемая конфигурация доступа к репозиторию данных сервера.</param>
        /// <permission cref="ActionType.UpdateRepositoryConfiguration">Редактирование настроек репозитории сервера</permission>
        [HttpPost("update-repository-config")]
        [Consumes("application/json")]
        [ProducesResponseType(204)]
        [ProducesResponseType(typeof(ProblemDetails), 400)]
        [ProducesResponseType(typeof(ValidationProblemDetails), 422)]
        [ValidateConfigurationModel]
        [Action(ActionType.UpdateRepositoryConfiguration)]
        public ActionResult UpdateRepositoryConfig([FromBody] RepositoryConfigDto config)
        {
            // Смену базы данных разрешаем только в режиме обслуживания.
            if (_ServerManager.ServerState != ServerState.Maintenance)
            {
                // Unlike UpdateConfig, this method requires maintenance mode for any repository
                // change, even one that points to the same database.
                return Problem(Resources.ChangingTheDatabaseIsAllowedOnlyInMaintenanceMode, statusCode: 400);
            }

            
            // The shared ServerConfig instance is changed in place, so other holders of it see the
            // new section before it is saved.
            _ServerConfig.Repository = config.ToConfig();
            UpdateConfig(_ServerConfig);

            return NoContent();
        }

        /// <summary>
        /// Обновляет настройки доступа к серверу.
        /// </summary>
        /// <param name="config">Обновляемая конфигурация настроек доступа к серверу.</param>
        /// <permission cref="ActionType.UpdateAuthenticationConfiguration">Редактирование прав доступа к серверу</permission>
        [HttpPost("update-authentication-config")]
        [Consumes("application/json")]
        [ProducesResponseType(204)]
        [ProducesResponseType(typeof(ValidationProblemDetails), 422)]
        [ValidateConfigurationModel]
        [Action(ActionType.UpdateAuthenticationConfiguration)]
        public ActionResult UpdateAuthenticationConfig([FromBody] AuthenticationConfigDto config)
        {
            // The authentication section is replaced as a whole; fields missing from the request
            // keep whatever values ToConfig gives them.
            _ServerConfig.Authentication = config.ToConfig();
            UpdateConfig(_ServerConfig);

            return NoContent();
        }

        /// <summary>
        /// Обновляет конфигурацию настроек безопасности сервера.
        /// </summary>
        /// <param name="config">Обновляемая конфигурация настроек безопасности сервера.</param>
        /// <permission cref="ActionType.UpdateSecurityConfiguration">Редактирование настроек безопасности сервера</permission>
        [HttpPost("update-security-config")]
        [Consumes("application/json")]
        [ProducesResponseType(204)]
        [ProducesResponseType(typeof(ValidationProblemDetails), 422)]
        [ValidateConfigurationModel]
        [Action(ActionType.UpdateSecurityConfiguration)]
        public ActionResult UpdateSecurityConfig([FromBody] SecurityConfigDto config)
        {
            var updatedConfig = config.ToConfig();

            // Пароли из БД.
            if (config.SuperUserPassword == null)
            {
                // A null password keeps the existing hash, so the security settings can be edited
                // without sending the password again.
                updatedConfig.SuperUserPassword = _ServerConfig.Security.SuperUserPassword;
            }
            // Пароли из открытого текста.
            else
            {
                updatedConfig.SuperUserPassword = PasswordHashGenerator.Create(config.SuperUserPassword);
            }

            // Эти поля модифицируются в других функциях интерфейса администрирования.
            updatedConfig.ValidationRules = _ServerConfig.Security.ValidationRules;

            _ServerConfig.Security = updatedConfig;
            UpdateConfig(_ServerConfig);

            return NoContent();
        }

        /// <summary>
        /// Обновляет конфигурацию синхронизации данных сервера.
        /// </summary>
        /// <param name="config">Обновляемая конфигурация синхронизации данных сервера.</param>
        /// <param name="cancellationToken">Маркер отмены.</param>
        /// <permission cref="ActionType.UpdateSynchronizationConfiguration">Редактирование настроек синхронизации сервера</permission>
        [HttpPost("update-synchronization-config")]
        [Consumes("application/json")]
        [ProducesResponseType(204)]
        [ProducesResponseType(typeof(ValidationProblemDetails), 422)]
        [ValidateConfigurationModel]
        [Action(ActionType.UpdateSynchronizationConfiguration)]
        public async Task<ActionResult> UpdateSynchronizationConfig([FromBody] SynchronizationConfigDto config, CancellationToken cancellationToken)
        {
            // Changing synchronization settings needs the broker connection to be rebuilt, which
            // is done below once the settings are saved.
            _ServerConfig.Synchronization = config.ToConfig();
            UpdateConfig(_ServerConfig);

            // Если сервер в рабочем режиме, пересоздаем соединение с брокером сообщений.
            if (_ServerManager.ServerState == ServerState.Working)
            {
                await _MessageBrokerListener.StopAsync(CancellationToken.None);
                await _MessageBrokerListener.StartAsync(CancellationToken.None);
            }

            return NoContent();
        }

        #endregion


        #region Private methods

        private readonly ServerConfig _ServerConfig;
        private readonly IConfiguration _Configuration;
        private readonly ConfigurationValidator _ConfigurationValidator;
        private readonly ServerManager _ServerManager;
        private readonly MessageBrokerListener _MessageBrokerListener;

        private void UpdateConfig(ServerConfig config)
        {
            // Every update path saves through this single method, so all sections are stored in
            // the same way.
            _Configuration.SetServerConfig(config);
        }

        #endregion
    }
}
