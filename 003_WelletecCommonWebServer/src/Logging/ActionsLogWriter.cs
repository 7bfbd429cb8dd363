using System.Diagnostics.CodeAnalysis;
using System.Text.Json;
using Welletec.Common.Web.DataModels;
using Welletec.Common.Web.Repositories;
using Serilog;
using Serilog.Settings.Configuration;
using Configuration = Microsoft.Extensions.Configuration;

namespace Welletec.Common.Web.Server.Logging;

/// <summary>
/// Класс ActionsLogWriter представляет объект, записывающий строки описания действий в журнал в хранилище данных.
/// </summary>
/// <param name="serviceProvider">Источник служб.</param>
/// <param name="serverManager">Менеджер состояния сервера.</param>
/// <param name="configuration">Объект, представляющий конфигурацию приложения.</param>
/// <param name="logger">Объект для ведения системного журнала.</param>
[SuppressMessage("Reliability", "CA2000: Dispose objects before losing scope")]
internal class ActionsLogWriter(IServiceProvider             serviceProvider,
								  ServerManager              serverManager,
								  Microsoft.Extensions.Configuration.IConfiguration configuration, 
								  ILogger<ActionsLogWriter>  logger)
{
	private readonly IServiceProvider _ServiceProvider = serviceProvider;
    private readonly ServerManager  _ServerManager   = serverManager;

    private readonly ILogger<ActionsLogWriter> _Logger            = logger;
    /// <summary>
    /// A separate Serilog logger built from the MaintenanceLog section. It receives entries while
    /// the data store is unavailable.
    /// </summary>
    private readonly Serilog.ILogger           _MaintenanceLogger =
        new LoggerConfiguration().ReadFrom.Configuration(configuration, new ConfigurationReaderOptions{ SectionName = "MaintenanceLog" }).CreateLogger();

    /// <summary>
	/// Метод WriteAsync записывает строку описания действия в журнал в хранилище данных.
	/// </summary>
	/// <param name="entry">Структура строки описания действия.</param>
	public async Task WriteAsync(ActionsLogEntryDto entry)
    {
        // Only in the Normal state does the entry go to the data store; in any other state the
        // repository would be a throwing stub.
        if (_ServerManager.ServerState == ServerState.Normal)
        {
            try
            {
                // A new scope gives a repository instance that does not depend on any request
                // scope.
                await using var serviceScope = _ServiceProvider.CreateAsyncScope();
                var repository   = serviceScope.ServiceProvider.GetRequiredService<IRepository>();
                await repository.ActionsLog.CreateAsync(entry.ToEntity());

                _Logger.LogDebug("Описание действия записано в журнал");
            }
            catch (Exception e)
            {
                // Failures are logged and swallowed, so the caller never sees them.
                _Logger.LogError(e, "Не удалось записать описание действия в журнал:");
            }
        }
        else
        {
            // The token is masked before the entry is written as plain text. This changes the
            // caller's entry object as well.
            entry.Request.Token = "***";
            _MaintenanceLogger.Information(JsonSerializer.Serialize(entry));
        }
    }
}
