/*
 * Event handlers for the task launcher turn notifications from host lists, monitor services, the
 * database and the notificator into re-renders, snackbar messages, job reloads or per-host command
 * state updates. Many of them return at once when the component is disposed or no job is loaded.
 * Handlers that touch the job and its items take a slot from _semaphorePool with a timeout and
 * drop the event if no slot frees in time. OnHostListChanged uses its own semaphore with a zero
 * wait, so overlapping host list changes are skipped rather than queued. Database work opens a
 * connection through session.pgEngine for each event and disposes it when the using block ends.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Logging;
using MudBlazor;
using Welletec.GARVANEX.Common;
using Welletec.GARVANEX.Console.Data;
using Welletec.GARVANEX.Grpc;
using Welletec.GARVANEX.PGSQL;
using System.Text.Json;
using Welletec.GARVANEX.Common.REGULATOR;

using Welletec.GARVANEX.Console.ConsoleCommon;

namespace Welletec.GARVANEX.Console.Components
{
	public partial class TaskLauncher : ComponentPlus, IDisposable
	{
		[Parameter]
		public string? param { get; set; }

		private TaskCore? core { get; set; } = null;
		private HostInfo? hostInfo { get; set; } = null;


		// Реакции

		private async void OnAnotherUserHostBlockedByChanged(object? sender, EventArgs eArgs)
		{
			if (IsDisposed) return;
			if (session.area == null)
			{
				if (logger != null)
					CommonData.LogError(logger, "TaskLauncher.OnAnotherUserHostBlockedByChanged: session.area is null!!!!");
				return;
			}
			// Nothing happens unless a job is loaded and not locked; then the host list is
			// re-rendered and, if the change came from another user, announced.
			if (job != null && !job.Locked )
			{
				if (job.HostList == null)
				{
					if (logger != null)
						CommonData.LogErrorPlus(logger, $"TaskLauncher.OnAnotherUserHostBlockedByChanged: job.HostList is null!!!!");
				}
				else
				if (job.HostList.Count() > 0)
				{
					// Without the host list render fragment the whole component is refreshed
					// instead, and the missing fragment is logged after that refresh.
					if (HostListRender == null)
					{
						await this.RefreshAsync("");
						if (logger != null)
							CommonData.LogError(logger, $"TaskLauncher.OnAnotherUserHostBlockedByChanged: HostListRender is null!!!!");
					}
					else
						await this.RefreshRenderAsync(HostListRender, "");

					if (sender != null && eArgs is DataEventArgs deArgs)
					{
						// Only changes made by a different user produce a warning. A HostModel
						// sender gives the single host's name; otherwise an int payload gives the
						// number of hosts changed.
						if (deArgs != null && deArgs.Username != session.area.Username)
						{
							if (sender is HostModel host)
								Snackbar.Add($"{deArgs.Username} изменил блокировку хоста {host.HostName}", Severity.Warning);
							else
								if (deArgs.EventData is int cnt)
							{
								Snackbar.Add($"{deArgs.Username} изменил блокировку {cnt} хостов", Severity.Warning);
							}
						}
						else
						{
							if (deArgs == null && logger != null)
								CommonData.LogErrorPlus(logger, $"TaskLauncher.OnAnotherUserHostBlockedByChanged: deArgs is null!!!!");
						}
					}
				}
			}
		}

		private async void OnJobSend(object? sender, EventArgs eArgs)
		{
			await this.RefreshAsync("OnJobSend");
		}

		private async void OnJobSave(object? sender, EventArgs eArgs)
		{
			// The sender carries the autosave flag: the toast appears only when it is false (a
			// manual save), while autosaves and non-bool senders just refresh.
			if (sender is bool autosave && !autosave)
			{
				Snackbar.Add("Задание сохранено", Severity.Info);
			}

			await this.RefreshAsync("OnJobSave");
		}

		private async void OnRequiredParameterChanged(object? sender, EventArgs eArgs)
		{
			await RefreshAsync("");
		}

		private async void OnRepoSelectNotify(object? sender, EventArgs eArgs)
		{
			await this.RefreshAsync("OnRepoSelectNotify");
		}

		private void NoMonitorCallback(object? sender, EventArgs eArgs)
		{
			// Monitor and start failures are shown only in a development workspace and are
			// otherwise ignored.
			if (workSpace.IsDevelopment)
				Snackbar.Add("Монитор не отвечает", Severity.Error);
		}

		private void NoStarted(object? sender, EventArgs eArgs)
		{
			if (workSpace.IsDevelopment)
				Snackbar.Add("Ни один из ПК не отвечает", Severity.Warning);
		}

		private void OnMonitorStatusNotify(object? sender, EventArgs eArgs)
		{
			Refresh("OnMonitorStatusNotify");
		}

		private async void OnHostListChanged(object? sender, EventArgs eArgs)
		{
			if (IsDisposed) return;
			if (job != null)
			{
				// A zero wait returns false at once if another host list change is still being
				// processed, so this one is dropped; the Refresh at the end still runs either way.
				if (await _hostListChangedSemaphore.WaitAsync(0))
				{
					try
					{
						SelectedOS = job.OS;

						// With autosave on, the job is saved on its own connection before the
						// items are rebuilt; if no connection is obtained, NoConnect is called but
						// items are still reloaded and validated.
						if (Autosave)
						{
							using (ConnectionResult con = await session.pgEngine.GetConnectionAsync("SaveTaskOffer", null))
							{
								if (con.IsSuccess)
								{
									await JustSaveAsync(true, con, false, "OnHostListChanged");
								}
								else
									NoConnect();
							};
						}

						await GetItems();

						// Validation runs last, against selData, after any save and item reload.
						job.Validate(selData);
					}
					finally
					{
						_hostListChangedSemaphore.Release();
					}
				}
			}
			this.Refresh("OnHostListChanged");
		}

		private async void OnAutoUnlockedNotify(object? sender, EventArgs eArgs)
		{
			if (IsDisposed) return;
			int UnlockedCount;
			// An int payload gives a count message and a string payload gives the host names; any
			// other payload shows no toast but still logs for a HostList sender. Without a sender
			// or DataEventArgs a generic message is shown.
			if (sender != null && eArgs is DataEventArgs deArgs)
			{
				if (deArgs.EventData is int)
				{
					UnlockedCount = (int)deArgs.EventData;
					Snackbar.Add($"Автоматическая разблокировка {UnlockedCount} ПК", Severity.Info);
				}
				else
				if (deArgs.EventData is string UnlockedNames)
					Snackbar.Add("Автоматическая разблокировка " + UnlockedNames, Severity.Info);

				if (sender is HostList hList)
				{
					CommonData.ConsoleInfo("TaskLauncher.razor услышал сообщение HostList " + hList.Name + ": Автоматическая разблокировка", LogLevel.Information);
				}
			}
			else
			{
				Snackbar.Add("Автоматическая разблокировка нескольких ПК", Severity.Info);
				CommonData.ConsoleInfo($"TaskLauncher улышал сообщение: Автоматическая разблокировка нескольких ПК", LogLevel.Information);
			}
			// The component is refreshed in every branch.
			await RefreshAsync();
		}

		private async void OnHostStateChangeNotify(object? sender, EventArgs eArgs)
		{
			if (IsDisposed) return;
			if (job != null)
			{
				if (eArgs is DataEventArgs deargs)
				{
					// Waits at most 100 ms for a pool slot; if none frees, the state change is
					// dropped without a re-render.
					if (await _semaphorePool.TryAcquireAsync(100))
					{
						try
						{
							HostBase? hostBase = null;
							// The payload is either a host id, resolved through
							// hostMonitorService, or the HostBase itself.
							if (deargs.EventData is int HostId)
							{
								hostBase = hostMonitorService.GetHost(HostId);
							}
							else
							if (deargs.EventData is HostBase _hostBase)
							{
								hostBase = _hostBase;
							}
							if (hostBase != null)
							{
								// Re-renders only when the changed host belongs to this job's host
								// list; exceptions are swallowed so none escapes this async void
								// handler.
								HostModel host = job.HostList.GetHost(hostBase.HostId);
								if (host != null)
								{
									Refresh();
								}
							}
						}
						catch { }
						finally
						{
							_semaphorePool.Release(1);
						}
					}
				}
			}
		}

		private async void OnDBNotify(object? sender, EventArgs eargs)
		{
			if (IsDisposed) return;
			if (job != null)
			{
				// Messages without parts are ignored because Parts[0] carries the task id.
				if (sender is DBMessage dbMsg && dbMsg.Parts.Length != 0)
				{
					if (await _semaphorePool.TryAcquireAsync(1000))
					{
						try
						{
							// Only these three channels lead to work; other channels still take
							// and release a pool slot.
							if (dbMsg.Channel == "task_command_state"
								|| dbMsg.Channel == "task_composite_status"
								|| dbMsg.Channel == "task_next_step_enabled"
								)
							{
								using (ConnectionResult con = await session.pgEngine.GetConnectionAsync("TaskLauncher.DBNotify", null))
								{
									if (!con.IsSuccess)
									{
										// Returning here still disposes the connection and
										// releases the slot through the finally block.
										return;
									}

									if (dbMsg.Channel == "task_next_step_enabled")
									{
										// For example, Parts[0] "42" with job.TaskId 42 reloads
										// the job; a non-numeric part is ignored.
										if (int.TryParse(dbMsg.Parts[0], out var taskId))
											if (job.TaskId == taskId)
											{
												await ReloadJob("OnDBNotify(task_next_step_enabled)", con);
											}
									}
									else
									if (dbMsg.Channel == "task_composite_status" || dbMsg.Channel == "task_command_state")
									{
										if (int.TryParse(dbMsg.Parts[0], out var taskId))
										{
											bool myTask = false;
											// A composite job matches if any step has the task id,
											// e.g. steps 10, 11, 12 and message 11 reload it; a
											// plain job must match its own TaskId.
											if (job.Composite && job.CompositeTask != null)
												myTask = job.CompositeTask.Steps.Any(step => step.TaskId == taskId);
											else
												myTask = (job.TaskId == taskId);

											if (myTask)
											{
												await ReloadJob($"OnDBNotify({dbMsg.Channel})", con);
											}
										}
									}
								}
							}
						}
						finally
						{
							_semaphorePool.Release(1);
						}
					}
				}
			}
		}

		private void GetVisibleItems()
		{
			this.visibleHosts = this.emptyHosts;
		}

		private async void OnHostTaskResultStatusChanged(object? sender, EventArgs eArgs)
		{
			if (IsDisposed) return;
			if (job == null)
				return;
			string msg = "";
			try
			{
				if (eArgs is DataEventArgs devArgs &&
					devArgs != null && devArgs.EventData != null)
				{
					// The payload is a set of (HostId, TaskId, TaskResult); only entries for this
					// job's task are used.
					if (devArgs.EventData is HashSet<(int HostId, int TaskId, int TaskResult)> taskResultData)
					{
						if (taskResultData.Any(r => r.TaskId == job.TaskId))
						{
							if (await _semaphorePool.TryAcquireAsync(1000))
							{
								try
								{
									// Entries are grouped per host and the highest result is kept,
									// e.g. (5,42,1) and (5,42,3) give (5,42,3).
									var taskResults = taskResultData.Where(t => t.TaskId == job.TaskId).GroupBy(t => (t.TaskId, t.HostId))
										.Select(g => (HostId: g.Key.HostId, TaskId: g.Key.TaskId, TaskResul: g.Max(t => t.TaskResult)))
										.ToList();
									if (taskResults.Any())
									{
										string sTaskResults = "";
										foreach (var taskResult in taskResults)
										{
											sTaskResults += $",({taskResult.HostId},{taskResult.TaskResul})";

											HostModel? host = job.HostList.GetHost(taskResult.HostId);
											if (host != null)
											{
												int status = taskResult.TaskResul;
												msg += $" {host.HostId}:{status}";
 												// Negative results go into msg only; non-negative
 												// ones are cast to TaskCommandState and copied to
 												// the matching entry in Items so the rendered list
 												// shows the same state.
 												if (status >= 0)
												{
													host.HostTaskCommandState = (TaskCommandState)taskResult.TaskResul;
													HostModel? hostItem = Items.Find(h => h.HostId == host.HostId);
													if (hostItem != null)
													{
														hostItem.HostTaskCommandState = host.HostTaskCommandState;
													}
												}
											}
										}
										// The logged text lists each pair as (host,result), each
										// prefixed by a comma.
										CommonData.LogInfo(logger, "TaskLauncher.OnHostTaskResultStatusChanged "+ string.Join(",", sTaskResults));
									}
								}
								finally
								{
									_semaphorePool.Release(1);
								}
								// The refresh runs after the slot is released and only if one was
								// acquired.
								Refresh("HostTaskResultStatus", true);
							}
						}
					}
				}
			}
			finally
			{
			};
		}

		// Обработка сообщений от сервисов

		private void OnAutoTaskSendNotify(object? sender, EventArgs eArgs)
		{
			if (IsDisposed) return;
			if (job != null)
			{
				// Here the sender must be AutoTaskData and the payload the int task id.
				if (sender != null && sender is AutoTaskData data && eArgs is DataEventArgs e && e.EventData is int taskId)
				{
					if (job.TaskId == taskId)
					{
						// The work runs in Task.Run without being awaited, so the handler returns
						// at once; command state is loaded first, then task results are updated on
						// the same connection, then the view is refreshed.
						Task.Run(async () =>
						{
							using (ConnectionResult con = await session.pgEngine.GetConnectionAsync("OnAutoTaskSendNotify", null))
							{
								if (con.IsSuccess)
								{
									await job.GetTaskCommandStateAsync(session.pgEngine, con);
									job.UpdateTaskResults(con);
									await this.RefreshAsync("OnAutoTaskSendNotify");
								}
							}
						});
					}
				}
			}
		}

		private async void OnHostTaskResultRemoved(object? sender, EventArgs eArgs)
		{
			if (IsDisposed) return;
			if (job != null)
			{
				// In this event the sender itself is the task id, compared with job.task.TaskId.
				if (sender != null && sender is int TaskId && job.task.TaskId == TaskId)
				{
					if (await _semaphorePool.TryAcquireAsync(1000))
					{
						using (ConnectionResult con = await session.pgEngine.GetConnectionAsync("TaskLauncher.OnHostTaskResultRemoved", null))
						{
							// On a failed connection the slot is released here, because the
							// try/finally below is entered only on success.
							if (!con.IsSuccess)
							{
								_semaphorePool.Release(1);
							}
							else
							try
							{
								await job.GetTaskCommandStateAsync(session.pgEngine, con);
								job.UpdateTaskResults(con);
								// Items are rebuilt from the reloaded state; this handler triggers
								// no refresh of its own.
								await GetItems();
							}
							finally
							{
								_semaphorePool.Release(1);
							}
						}
					}
				}
			}
		}

		private async void OnValidateNotify(object? sender, EventArgs eArgs)
		{
			if (job != null)
			{
				await this.RefreshAsync("OnValidateNotify");
			}
		}

		private async void OnNotificatorNotify(object? sender, EventArgs eArgs)
		{
			if (IsDisposed) return;
			// Only FullDetalization callbacks for a positive host id in an unlocked job are
			// handled; the command is revalidated against the selected package and applicability
			// is recomputed for that one host, without a refresh.
			if (sender != null && sender is CONSOLECALLBACK c && c.Type == ConsoleCallbackType.FullDetalization)
			{
				if (await _semaphorePool.TryAcquireAsync(1000))
				{
					try
					{
						if (job != null && !job.Locked && c.HostId > 0)
						{
							HostModel? host = job.HostList.GetHost(c.HostId);
							if (host != null)
							{
								job.ValidateCommand(selData.Package.Item, host);
								job.UpdateApplicable(host);
							}
						}
					}
					finally
					{
						_semaphorePool.Release(1);
					}
				}
			}
		}
	}
}
