/*
 * Blocks users who have been inactive longer than a configured number of days, once at startup and
 * then on each daily timer tick. Each run resolves the configuration, repository and message
 * broker from a fresh scope. The repository marks inactive users. For each returned user id, the
 * run writes an actions-log entry and, when synchronization is enabled, posts a status-update
 * message carrying that entry's timestamp.
 */
using System;
using System.Collections.Generic;
using System.Text.Json.Nodes;
using System.Threading;
using System.Threading.Tasks;

using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.DependencyInjection;

using Welletec.Common.Web.Timers;
using Welletec.Common.Web.DataModels;
using Welletec.Common.Web.Repositories;
using Welletec.Common.Web.Repositories.DataModels;
using Welletec.Common.Web.DataModels.Synchronization;
using Welletec.Common.Web.Server.Configuration;
using System.Text.Json;


namespace Welletec.Common.Web.Server;

/// <summary>
/// Служба блокировки неактивных пользователей.
/// </summary>
internal class BlockInactiveUsersService (DailyPeriodicTimer timer, ILogger<BlockInactiveUsersService> logger, IServiceProvider serviceProvider) : BackgroundService
{
	private readonly DailyPeriodicTimer _Timer = timer;
	private readonly ILogger<BlockInactiveUsersService> _Logger = logger;
	private readonly IServiceProvider _ServiceProvider = serviceProvider;


	/// <inheritdoc/>
	protected override async Task ExecuteAsync (CancellationToken stoppingToken)
	{
		// This first pass runs at startup; the loop then ends when stopping is requested or the
		// timer yields no further tick.
		await DoWork(stoppingToken);

		while (!stoppingToken.IsCancellationRequested && await _Timer.WaitForNextTickAsync(stoppingToken))
		{
			await DoWork(stoppingToken);
		}
	}

	private async Task DoWork (CancellationToken cancellationToken)
	{
		_Logger.LogInformation("Запущена процедура блокировки неактивных пользователей.");

		ServerManager serverManager = _ServiceProvider.GetRequiredService<ServerManager>();

		// The run is skipped, after the start message is logged, unless the server is Operational;
		// ServerManager comes from the root provider.
		if (serverManager.ServerState is not ServerState.Operational)
			return;

		using IServiceScope scope = _ServiceProvider.CreateScope();

		ServerConfig configuration = scope.ServiceProvider.GetRequiredService<ServerConfig>();

		IRepository repository = scope.ServiceProvider.GetRequiredService<IRepository>();
		IMessageBroker messageBroker = scope.ServiceProvider.GetRequiredService<IMessageBroker>();

		// Zero disables blocking. With 30 days, the cutoff is the current UTC time minus 30 days.
		if (configuration.Security.MaximumInactivityDays is 0)
			return;

		IEnumerable<Guid> users;

		try
		{
			users = await repository.Users.UpdateAllInactive(
				DateTime.UtcNow - TimeSpan.FromDays(configuration.Security.MaximumInactivityDays),
				cancellationToken);
		}
		catch (Exception ex)
		{
			// On failure nothing is logged per user or posted; the next tick tries again.
			_Logger.LogError(ex, "Не удалось заблокировать неактивных пользователей:");
			return;
		}

		foreach (var user in users)
		{
			// This is read before the new entry is written, so it becomes the message's
			// PrevTimestamp.
			long? prevTimestamp = await repository.GetTimestamp(cancellationToken);

			ActionsLogEntry logEntry = new()
			{
				Timestamp = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds(),
				Action = ActionType.AutoBlockInactiveUser,
				IsSucceed = true,
				UserId = user
			};

			try
			{
				// CancellationToken.None keeps a stop request from cancelling the write; if the
				// write fails, this user gets no synchronization message.
				await repository.ActionsLog.CreateAsync(logEntry, CancellationToken.None);
			}
			catch (Exception ex)
			{
				_Logger.LogError(ex, "Не удалось записать данные в журнал действий:");
				continue;
			}

			if (configuration.Synchronization.IsEnabled)
			{
				var block = new JsonObject()
				{
					{ "id", user },
					{ "status", (int)UserStatus.Blocked } // 1 - Блокировка пользователя
				};

				string data = JsonSerializer.Serialize(block, Globals.DefaultJsonSerializerOptions);

				MessageDto cmd = new()
				{
					PrevTimestamp = prevTimestamp.HasValue ? DateTimeOffset.FromUnixTimeMilliseconds(prevTimestamp.Value).UtcDateTime : null,
					Timestamp = DateTimeOffset.FromUnixTimeMilliseconds(logEntry.Timestamp).UtcDateTime,
					Type = ActionType.UpdateUserStatus,
					Data = data
				};

				messageBroker.PostSynchronizationMessage(cmd);
			}
		}
	}
}
