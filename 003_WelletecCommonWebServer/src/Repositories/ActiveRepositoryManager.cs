/*
 * Opens a connection to the product data store described by the "repository" configuration
 * section, but only while the server manager reports the Normal state. In any other state it
 * returns a StubRepository whose stores all throw ServerStateException. Every failed configuration
 * check logs its own error text but throws InvalidOperationException with the same resource
 * message. Callers therefore see one message, while the log shows which check failed.
 */
using System.Diagnostics.CodeAnalysis;
using Welletec.Common.Web.Repositories;
using Welletec.Common.Web.Server.Configuration;
using Welletec.Data;

namespace Welletec.Common.Web.Server;

/// <summary>
/// Класс ActiveRepositoryManager представляет диспетчер подключений к хранилищу данных продукта.
/// </summary>
/// <param name="configuration">Конфигурация.</param>
/// <param name="serverManager">Объект, представляющий диспетчер состояния сервера.</param>
/// <param name="logger">Объект для записи сообщений в журнал.</param>
[SuppressMessage("Minor Code Smell", "S1075: URIs should not be hardcoded")]
internal class ActiveRepositoryManager(IConfiguration configuration, ServerManager serverManager, ILogger<ActiveRepositoryManager> logger)
{
    private readonly IConfiguration  _Configuration = configuration;
    private readonly ServerManager _ServerManager  = serverManager;

    private readonly ILogger<ActiveRepositoryManager> _Logger = logger;

    /// <summary> 
    /// Метод Open открывает подключение к хранилищу данных продукта.
    /// </summary>
    public IRepository Open()
    {
        // Outside the Normal state no configuration is read and no connection is attempted. The
        // failure only happens later, when a caller touches one of the stub's stores.
        if (_ServerManager.ServerState != ServerState.Normal)
        {
            return new StubRepository();
        }

        var repositoryConfig = _Configuration.GetSection("repository").Get<RepositoryConfig>();
        if (repositoryConfig == null)
        {
            _Logger.LogError("Не удалось получить настройки хранилища данных");
            throw new InvalidOperationException(Welletec.Resources.FailedToConnectToDatabase);
        }

        // The location is validated in two stages. First the raw string must be present. After it
        // is parsed into a RepositoryLocation, its Provider must be listed in
        // RepositoriesManager.SupportedProviders and its Parameters must be non-empty.
        if (string.IsNullOrEmpty(repositoryConfig.Location))
        {
            _Logger.LogError("Параметры соединения с базой данных не заданы");
            throw new InvalidOperationException(Welletec.Resources.FailedToConnectToDatabase);
        }

        var location = new RepositoryLocation(repositoryConfig.Location);
        if (!RepositoriesManager.SupportedProviders.Contains(location.Provider))
        {
            _Logger.LogError("Тип базы данных не поддерживается");
            throw new InvalidOperationException(Welletec.Resources.FailedToConnectToDatabase);
        }

        if (string.IsNullOrEmpty(location.Parameters))
        {
            _Logger.LogError("Параметры соединения с базой данных не заданы");
            throw new InvalidOperationException(Welletec.Resources.FailedToConnectToDatabase);
        }

        // Reached only when all four checks pass.
        return RepositoriesManager.OpenRepository(location);
    }
}
