using Welletec.Polynom.Engine.Concurrency.Session;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model;
namespace Welletec.Polynom.Api.Service.Internal.EventLog;

/// <summary>
/// Логгер сессии интерфейса.
/// </summary>
public class SessionLogger : IObjectSpaceLogger
{

    /// <summary>
    /// Forwards session and exclusive-access events to the shared event logger, adding the current
    /// user's display name where one is needed.
    /// </summary>
    private readonly EventLogger _eventLogger;
    private readonly IPropertiesModelRegistry _propertiesModelRegistry;

    public SessionLogger(EventLogger eventLogger, IPropertiesModelRegistry propertiesModelRegistry)
    {
        _eventLogger = eventLogger;
        _propertiesModelRegistry = propertiesModelRegistry;
    }

    /// <summary>
    /// Регистрация события открытия сессии.
    /// </summary>
    /// <param name="moduleName">Имя модуля.</param>
    /// <param name="machineName">Имя машины.</param>
    public void LogSessionBeginning(string moduleName, string machineName)
    {
        _eventLogger.LogSessionBeginning(moduleName, machineName);
    }

    /// <summary>
    /// Регистрация события закрытия сессии.
    /// </summary>
    public void LogSessionClosing()
    {
        _eventLogger.LogSessionClosing();
    }

    /// <summary>
    /// Регистрация события установки эксклюзивного доступа в базу данных.
    /// </summary>
    /// <param name="action">Действие, в результате которого происходит установка эксклюзивного доступа в базу данных.</param>
    public void LogSetExclusiveStateTrue(Action action)
    {
        // Every link in the registry, security manager and user chain may be null. The literal
        // "<Null>" is then logged instead of a name, so logging never throws here.
        _eventLogger.LogSetExclusiveStateTrue(action, _propertiesModelRegistry.SecurityModelRegistry?.SecurityManager?.CurrentUser?.DisplayName ?? "<Null>");
    }

    /// <summary>
    /// Регистрация события снятия эксклюзивного доступа в базу данных.
    /// </summary>
    /// <param name="action">Действие, в результате которого происходит снятие эксклюзивного доступа в базу данных.</param>
    public void LogSetExclusiveStateFalse(Action action)
    {
        // The same null fallback applies when exclusive access is released.
        _eventLogger.LogSetExclusiveStateFalse(action, _propertiesModelRegistry.SecurityModelRegistry?.SecurityManager?.CurrentUser?.DisplayName ?? "<Null>");
    }
}
