/*
 * Deletes expired access tokens and then expired sessions, once at startup and again on each daily
 * timer tick until the host stops. Each run creates a service scope, checks that the server is
 * Operational, and uses the scoped repository for both deletions.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.DependencyInjection;

using Welletec.Common.Web.Timers;


namespace Welletec.Common.Web.Server;

/// <summary>
/// Служба удаления неактивных сессий пользователей.
/// </summary>
internal class RemoveInactiveSessionsService (DailyPeriodicTimer timer, ILogger<RemoveInactiveSessionsService> logger, IServiceProvider serviceProvider) : BackgroundService
{
	private readonly DailyPeriodicTimer _Timer = timer;
	private readonly ILogger<RemoveInactiveSessionsService> _Logger = logger;
	private readonly IServiceProvider _ServiceProvider = serviceProvider;


	/// <inheritdoc />
	protected override async Task ExecuteAsync (CancellationToken stoppingToken)
	{
		await DoWork(stoppingToken);

		while (!stoppingToken.IsCancellationRequested && await _Timer.WaitForNextTickAsync(stoppingToken))
		{
			await DoWork(stoppingToken);
		}
	}

	private async Task DoWork (CancellationToken cancellationToken)
	{
		_Logger.LogInformation("Запущена процедура удаления неактивных сессий пользователей.");

		using IServiceScope scope = _ServiceProvider.CreateScope();

		ServerManager serverManager = scope.ServiceProvider.GetRequiredService<ServerManager>();

		if (serverManager.ServerState is not ServerState.Operational)
			return;

		Repositories.IRepository repository = scope.ServiceProvider.GetRequiredService<Repositories.IRepository>();

		try
		{
			// Both deletions share one try block, so a failure on tokens skips the session cleanup
			// for this run; the error is logged and the next tick runs again.
			await repository.AccessTokens.DeleteAllExpiredAsync(cancellationToken);
			await repository.Sessions.DeleteAllExpiredAsync(cancellationToken);
		}
		catch (Exception ex)
		{
			_Logger.LogError(ex, "Не удалось удалить неактивные сессии пользователей:");
		}
	}
}
