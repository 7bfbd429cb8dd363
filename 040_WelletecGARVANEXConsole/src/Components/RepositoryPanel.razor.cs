/*
 * Runs the repository list page of the console under /console/repository. It shows the settings
 * buffers held by RepositoryManager, filtered to either Linux or Windows repositories, and lets
 * the user select, expand, save, open, add and delete them. Saved buffers are pushed to the
 * matching Linux, Windows or console-file repository service, and the type-specific settings
 * component is then told to refresh or recheck its path. OnInitializedAsync loads the buffers and
 * subscribes to events from those three services, the workspace and the manager, so changes made
 * elsewhere redraw the page. Dispose detaches the same handlers.
 */
#region Using directives

using Welletec.GARVANEX.Common;
using Welletec.GARVANEX.Console.ConsoleCommon;
using Welletec.GARVANEX.Console.Data;
using Welletec.GARVANEX.PGSQL;
using Welletec.GARVANEX.RepoSettings;
using Welletec.GARVANEX.Console.Components.RepoSettingsComponents;
using Welletec.GARVANEX.WinRepo;

using Blazored.LocalStorage;

using Grpc.Core;

using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Routing;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Localization;
using Microsoft.Extensions.Options;
using Microsoft.JSInterop;
using Microsoft.VisualBasic;

using MudBlazor;
using MudBlazor.Services;

using NLog.Layouts;

using Npgsql;

using Renci.SshNet.Messages;

using System;
using System.Collections.Generic;
using System.IO.Compression;
using System.Linq.Expressions;
using System.Net.Http;
using System.Net.Sockets;
using System.Text.Json;
using System.Threading.Channels;
using System.Threading.Tasks;
using System.Xml.Linq;



#endregion

namespace Welletec.GARVANEX.Console.Components
{
	/// <summary>
	/// Обработчик панели репозиториев
	/// </summary>
	[Route("/console/repository")]
	[Route("/console/repository/{param}")]
	public partial class RepositoryPanel : ComponentPlus, IDisposable
	{
		#region Properties

		/// <summary>
		/// Route segment read once in OnInitializedAsync: "windows" and "linux" switch the list
		/// mode, and any other value leaves manager.CurrentUnix as it was.
		/// </summary>
		[Parameter] public string param { get; set; }
        #endregion

        #region Fields
        /// <summary>
        /// Breadcrumb trail: a home link followed by a disabled item for the current page.
        /// </summary>
        private List<BreadcrumbItem> _items =
        [
            new BreadcrumbItem(string.Empty, href: "#", icon: "i-xl i-home-2"),
            new BreadcrumbItem("Репозитории", href: null, disabled: true, icon: null),
        ];
        [Inject] private ConsoleFileRepoService fileRepoSrv { get; set; } = null;
        [Inject] private LinRepositoryService linRepoSrv { get; set; } = null;
        [Inject] private WinRepositoryService winRepoSrv { get; set; } = null;
        [Inject] private IHttpClientFactory clientFactory { get; set; } = null;
        [Inject] private RepositoryManager manager { get; set; } = null;
        [Inject] private NavigationManager navigator { get; set; } = null;
        /// <summary>
        /// Created from clientFactory in OnInitializedAsync and handed to
        /// RepositorySettings.NewSettings in AddRepo; stays null if no factory was injected.
        /// </summary>
        private HttpClient client = null;
        [Inject] private RepositorySettingsService repoSettingsService { get; set; } = null;
        [Inject] private IDialogService DialogService { get; set; } = null;
        #endregion

        #region Methods

        /// <summary>
        /// Rows for the table: buffers whose Unixdata equals manager.CurrentUnix, highest Num
        /// first, so Nums 3, 7, 5 list as 7, 5, 3. Yields null when the manager or its buffer
        /// dictionary is null.
        /// </summary>
        private List<RepositorySettingsBuf> GetItems() => manager?.buffers?.Values.Where(r => r.repoSettings.Unixdata == manager.CurrentUnix)
                                                                               .OrderByDescending(r => r.Num)
                                                                               .ToList();
        /// <summary>
        /// Buffers are loaded and rendered before param picks the mode, and handlers are attached
        /// last.
        /// </summary>
        protected override async Task OnInitializedAsync()
        {
            logger = loggerFactory?.CreateLogger<RepositoryPanel>();
            client = clientFactory?.CreateClient();

            await manager.UpdateBuffersList("RepositoryPanel.Open");
            await RefreshAsync(string.Empty, false);

            manager.GetEnabled("RepositoryPanel.OnInitialized");

            if (!string.IsNullOrEmpty(param))
            {
                if (param == "windows") 
                    SelectUnix(false);
                else if (param == "linux") 
                    SelectUnix(true);
            }
            // Each repository service is null-checked before subscribing, while workSpace and
            // manager are used directly and must be present.
            if (linRepoSrv != null)
            {
                linRepoSrv.RepoUpdateNotify += OnRepoUpdate;
                linRepoSrv.RepoEnabledChangedNotify += OnRepoEnabledUpdate;
                linRepoSrv.RepoEnabledDefinedNotify += OnRepoEnabledDefined;
            }

            if (winRepoSrv != null)
            {
                winRepoSrv.RepoUpdateNotify += OnRepoUpdate;
                winRepoSrv.RepoEnabledChangedNotify += OnRepoEnabledUpdate;
                winRepoSrv.RepoEnabledDefinedNotify += OnRepoEnabledDefined;
            }

            if (fileRepoSrv != null)
            {
                fileRepoSrv.RepoUpdateNotify += OnRepoUpdate;
                fileRepoSrv.RepoEnabledChangedNotify += OnRepoEnabledUpdate;
                fileRepoSrv.RepoEnabledDefinedNotify += OnRepoEnabledDefined;
            }

            // Workspace events carry changes from other sessions and full reloads, each handled
            // below.
            workSpace.RepoUpdatedNotify += OnRepoTotalUpdate;
            workSpace.RepoRemovedNotify += OnRepoRemoved;
            workSpace.RepoAddNotify += OnRepoAdd;

            manager.UpdateNotify += RefreshRequired;
            Refresh(string.Empty);
        }

        /// <summary>
        /// Detaches every handler attached in OnInitializedAsync after the base disposal, and only
        /// logs an exception from that, so Dispose does not throw.
        /// </summary>
        public override void Dispose()
		{
			base.Dispose();
			try
			{
                if (linRepoSrv != null)
                {
                    linRepoSrv.RepoUpdateNotify -= OnRepoUpdate;
                    linRepoSrv.RepoEnabledChangedNotify -= OnRepoEnabledUpdate;
                    linRepoSrv.RepoEnabledDefinedNotify -= OnRepoEnabledDefined;
                }

                if (winRepoSrv != null)
                {
                    winRepoSrv.RepoUpdateNotify -= OnRepoUpdate;
                    winRepoSrv.RepoEnabledChangedNotify -= OnRepoEnabledUpdate;
                    winRepoSrv.RepoEnabledDefinedNotify -= OnRepoEnabledDefined;
                }

                if (fileRepoSrv != null)
                {
                    fileRepoSrv.RepoUpdateNotify -= OnRepoUpdate;
                    fileRepoSrv.RepoEnabledChangedNotify -= OnRepoEnabledUpdate;
                    fileRepoSrv.RepoEnabledDefinedNotify -= OnRepoEnabledDefined;
                }

                workSpace.RepoUpdatedNotify -= OnRepoTotalUpdate;
                workSpace.RepoRemovedNotify -= OnRepoRemoved;
                workSpace.RepoAddNotify -= OnRepoAdd;

                manager.UpdateNotify -= RefreshRequired;
            }
            catch (Exception ex)
			{
				CommonData.LogError("RepositoryPanel.razor Dispose error", ex);
			}
		}

		/// <summary>
		/// Changing CurrentUnix on the manager changes which buffers GetItems returns on the next
		/// render.
		/// </summary>
		private void SelectUnix(bool unix)
		{
			manager.CurrentUnix = unix;
			Refresh(string.Empty);
		}

		/// <summary>
		/// The clicked row becomes the manager's current buffer.
		/// </summary>
		private void OnBufClick(TableRowClickEventArgs<RepositorySettingsBuf> args)
		{
			manager.currentBuf = args.Item;
			Refresh(string.Empty);
		}

		/// <summary>
		/// Sets Reconnected and renders before the service call, then clears it and renders again,
		/// so the row can show progress while the call runs. Only saved buffers are sent to a
		/// service; for an unsaved one the flag is just raised and lowered. A null buffer, which
		/// manager.Find can return, does nothing.
		/// </summary>
		private async Task Reconnect(RepositorySettingsBuf buf, string source)
		{
			if (buf != null)
			{
				buf.Reconnected = true;
				await RefreshAsync(string.Empty);
				if (buf.Saved)
				{
					// Both the REPO_TYPE value and the runtime settings class must match; when
					// they disagree, no service call is made.
					if (buf.repoSettings.Repotype == REPO_TYPE.LINUX_DEB_REPOSITORY &&
						buf.repoSettings is LinuxDebRepositorySettings settings)
					{
						await linRepoSrv.UpdateRepo(settings);

						if (buf.SettingsComponent is LinDebianRepoSettings component)
						{
							component.Refresh(string.Empty);
						}
					}
                    else if (buf.repoSettings.Repotype == REPO_TYPE.LINUX_RPM_REPOSITORY &&
                        buf.repoSettings is LinuxRpmRepositorySettings settings2) 
                    {
						await linRepoSrv.UpdateRepo(settings2);

                        if (buf.SettingsComponent is LinRpmRepoSettings component)
                        {
                            component.Refresh(string.Empty);
                        }
                    }

					else if (buf.repoSettings.Repotype == REPO_TYPE.WINDOWS &&
						buf.repoSettings is WinRepositoryFolderSettings winsettings)
					{
						await winRepoSrv.UpdateRepo(winsettings);
						if (buf.SettingsComponent is WinRepoSettings component)
						{
							await component.CheckupRepositoryPath("RepositoryPanel.Reconnect", true);
						}
					}
					else if (buf.repoSettings.Repotype == REPO_TYPE.CONSOLE_API &&
						buf.repoSettings is ConsoleFileRepositorySettings consoleFileRepoSettings)
					{
						await fileRepoSrv.UpdateRepo(consoleFileRepoSettings, "RepositoryPane.Reconnect << " + source);
                        if (buf.SettingsComponent is ConsoleFileRepoSettings component)
						{
							await component.CheckupRepositoryPath();
						}
					}
				}
				buf.Reconnected = false;
				Refresh(string.Empty);
			}
		}

		/// <summary>
		/// Returns true when there was nothing to change or the change was saved. Success is judged
		/// only by re-reading buf.Updated after the type-specific component's Save. So if the user
		/// answers "Нет", the component is missing, or Save leaves Updated set, the result is false
		/// and a warning is shown.
		/// </summary>
		private async Task<bool> SaveRequest(RepositorySettingsBuf buf)
		{
			if (buf.Updated)
			{
				bool goOn = await ConsoleUtils.Confirm(DialogService, "Данные изменены", "Сохранить изменения?", "Сохранить", "Нет", Color.Info);

				if (goOn)
				{
					// With no settings component nothing can be saved; the error is logged and the
					// check below reports the data as unsaved.
					if (buf.SettingsComponent != null)
					{
						if (buf.repoSettings.Repotype == REPO_TYPE.LINUX_DEB_REPOSITORY &&
							buf.SettingsComponent is LinDebianRepoSettings debComponent)
						{
							await debComponent.Save();
						}
                        if (buf.repoSettings.Repotype == REPO_TYPE.LINUX_RPM_REPOSITORY &&
                            buf.SettingsComponent is LinRpmRepoSettings rpmComponent)
                        {
                            await rpmComponent.Save();
                        }

						else if (buf.repoSettings.Repotype == REPO_TYPE.WINDOWS &&
							buf.SettingsComponent is WinRepoSettings component)
						{
							await component.Save();
						}
						else if (buf.repoSettings.Repotype == REPO_TYPE.CONSOLE_API &&
							buf.SettingsComponent is ConsoleFileRepoSettings consoleFileRepoSettings)
						{
							await consoleFileRepoSettings.Save();
						}
					}
					else
					{
						if (logger != null)
							CommonData.LogError(logger, "RepositoryPanel.SaveRequest error: buf.SettingsComponent IS NULL. Saving not available");
					}
				}

				// Example: the user declines the dialog, Updated is still true, and the method
				// warns and returns false.
				if (buf.Updated)
				{
					Snackbar.Add("Внесенные изменения не сохранены и не применены", Severity.Warning);
					return false;
				}
				else
				{
					Snackbar.Add("Внесенные изменения сохранены", Severity.Success);
					return true;
				}
			}
			else
			{
				return true;
			}
		}

		/// <summary>
		/// Toggles the details panel of a buffer. When the panel is closing, SaveRequest runs
		/// first, and if saving fails a second prompt lets the user keep the panel open. Closing
		/// clears Updated and drops the component reference. A buffer that was never saved is
		/// removed from the manager when its panel closes, so adding a repository and closing the
		/// form without saving discards it.
		/// </summary>
		private async Task ShowDetails(RepositorySettingsBuf buf)
		{
			buf.DetailProcessed = true;
			await RefreshAsync(string.Empty);
			// Details is still true here, so this branch handles the panel being closed.
			if (buf.Details) // ... закрытие Details панели ...
			{
				bool saved = await SaveRequest(buf);
				if (!saved)
				{
					bool goOn = await ConsoleUtils.Confirm(DialogService, "Изменения будут потеряны", "Продолжить?", "Да", "Нет", Color.Info);
					if (!goOn)
					{
						// Cancelling leaves Details unchanged, so the panel stays open with its
						// edits.
						buf.DetailProcessed = false;
                        return;
					}
				}
				buf.Updated = false;
				buf.SettingsComponent = null;
			}
			buf.Details = !buf.Details;
			buf.DetailProcessed = false;
			if (!buf.Details && !buf.Saved)
			{
				manager.buffers.TryRemove(buf.Num, out _);
			}
			Refresh(string.Empty);
		}

		/// <summary>
		/// Records the buffer as current before any prompt, asks to save pending edits, and
		/// navigates to the page for its type. Debian repositories go to the aptly page when
		/// Manageable and to linuxdeb otherwise. WINDOWS and WIN_REPO_SERVICE share the win page.
		/// For other types the flags are reset but no navigation happens.
		/// </summary>
		private async Task OpenRepoData(RepositorySettingsBuf buf)
		{
			manager.currentBuf = buf;
			bool saved = await SaveRequest(buf);
			if (!saved)
			{
				bool goOn = await ConsoleUtils.Confirm(DialogService, "Изменения будут потеряны", "Продолжить?", "Да", "Нет", Color.Info);
				if (!goOn)
				{
					return;
				}
			}
			buf.Updated = false;
			buf.Details = false;
			// The Debian case needs both the type value and a LinuxDebRepositorySettings instance
			// to read Manageable; the other cases test only the type value.
			if (buf.repoSettings.Repotype == REPO_TYPE.LINUX_DEB_REPOSITORY &&
				buf.repoSettings is LinuxDebRepositorySettings settings)
			{
				if (settings.Manageable)
					navigator.NavigateTo("/console/repository/aptly", false, false);
				else
					navigator.NavigateTo("/console/repository/linuxdeb", false, false);
			}
            else if (buf.repoSettings.Repotype == (REPO_TYPE.LINUX_RPM_REPOSITORY))
			{
                navigator.NavigateTo("/console/repository/linuxrpm", false, false);
            }
        else if (buf.repoSettings.Repotype == REPO_TYPE.WINDOWS)
			{
				navigator.NavigateTo("/console/repository/win", false, false);
			}
			else if (buf.repoSettings.Repotype == REPO_TYPE.WIN_REPO_SERVICE)
			{
				navigator.NavigateTo("/console/repository/win", false, false);
			}
			else if (buf.repoSettings.Repotype == REPO_TYPE.CONSOLE_API)
			{
				navigator.NavigateTo("/console/repository/files", false, false);
			}
		}

		/// <summary>
		/// Builds default settings for the type, registers a buffer for it and opens its details
		/// panel so the new repository can be filled in. If AddRepoBuffer returns null, nothing is
		/// expanded.
		/// </summary>
		private void AddRepo(REPO_TYPE repoType, bool welletec = false)
		{
			// The welletec flag is passed only by the SELTERIA DEB menu entry, which is shown only
			// when workSpace.NoProduction is true.
			RepositorySettings repoSettings = RepositorySettings.NewSettings(repoType, loggerFactory, client, welletec);
			RepositorySettingsBuf buf = manager.AddRepoBuffer(repoSettings);
			if (buf != null)
				buf.Details = true;
			Refresh(string.Empty);
        }

		private async Task DelRepo(RepositorySettingsBuf buf)
		{
			// ShowMessageBox gives null when dismissed, so only an explicit "Удалить" proceeds.
			bool? result = await DialogService.ShowMessageBox("Внимание!", "Удалить репозиторий " + buf.Name + "? ", yesText: "Удалить", cancelText: "Отмена");
			if (result == true)
			{
				// A saved repository is unmounted if needed, removed, marked with black_label in
				// the repos table, deleted from the settings service and announced to other
				// sessions. An unsaved buffer is only dropped from the manager.
				if (buf.Saved)
				{
					buf.DeleteProcessed = true;
					await RefreshAsync(string.Empty);
					if (buf.repoSettings.IsMounted) //пытаемся выполнить auto-umount каталога
					{
						// Starts with Repository false, so mounted repositories of types other
						// than Windows and console API go on to deletion.
						var umountResult = (Repository: (bool?)false, Mount: string.Empty);
						if (buf.repoSettings.Repotype == REPO_TYPE.WINDOWS &&
							buf.repoSettings is WinRepositoryFolderSettings winRepoSettings)
						{
							umountResult = await winRepoSettings.UmountAuto();
						}
						else if (buf.repoSettings.Repotype == REPO_TYPE.CONSOLE_API &&
							buf.repoSettings is ConsoleFileRepositorySettings consoleFileRepoSettings)
						{
							umountResult = await consoleFileRepoSettings.UmountAuto();
						}
						// A Repository value of true from UmountAuto stops the deletion here and
						// keeps the buffer, with DeleteProcessed cleared.
						if (umountResult.Repository == true)
						{
							buf.DeleteProcessed = false;
							Snackbar.Add("Не удалось выполнить автоматическое отключение сетевого каталога.\n" +
								"Пожалуйста, откройте настройку репозитория и выполните размонтирование вручную,\n" +
								"а затем повторите попытку удаления репозитория.", Severity.Error);
							return;
						}
					}
					// The id is taken before Remove so the later SQL, service and notification
					// calls all use it.
					int id = buf.repoSettings.Id;
					buf.repoSettings.Remove();

					session?.pgEngine?.ExecuteSQL(
						$"UPDATE repos SET black_label = true " +
						$"WHERE id = {id}"
						);
					repoSettingsService.DelRepoSettings(id);
					// Sending the session's user name lets other sessions show the removal while
					// this one skips it in OnRepoRemoved.
					workSpace.NotifyPlease(manager, new DataEventArgs(INTERNAL_EVENT.REPO_REMOVED, id, session.Username));
					Snackbar.Add("При следующем запуске приложения репозиторий будет исключен списка доступных репозиториев", Severity.Normal);

					buf.DeleteProcessed = false;
				}
				manager.buffers.TryRemove(buf.Num, out _);
			}
			Refresh(string.Empty);
		}

		/// <summary>
		/// Reloads the buffer list and enabled states, then redraws. The "Данные обновлены" message
		/// appears only when event args are supplied, so raising the event with null refreshes
		/// silently.
		/// </summary>
		private async void OnRepoTotalUpdate(object sender, EventArgs eArgs)
		{
			await manager.UpdateBuffersList("RepositoryPanel.OnRepoTotalUpdate");
			await manager.GetEnabled("RepositoryPanel.OnRepoTotalUpdate");
			Refresh();
			if (eArgs != null)
			{
                Snackbar.Add("Данные обновлены", Severity.Info);
            }
		}

		/// <summary>
		/// Any update event from a repository service just redraws the list.
		/// </summary>
		private void OnRepoUpdate(object sender, EventArgs eArgs)
		{
			Refresh(string.Empty);
        }

		/// <summary>
		/// Expects a DataEventArgs of kind REPO_ENABLED_CHANGED carrying a Repository. It shows the
		/// new availability when Enabled is known and reconnects the matching buffer. If no buffer
		/// has that id, Find's null makes Reconnect a no-op. Any other argument is logged with each
		/// failed check named, and the list is redrawn either way.
		/// </summary>
		private async void OnRepoEnabledUpdate(object sender, EventArgs eArgs)
		{
			if (eArgs is DataEventArgs deArgs &&
				deArgs.InternalEvent == INTERNAL_EVENT.REPO_ENABLED_CHANGED &&
				deArgs.EventData is Repository repo)
			{
				if (repo.Enabled != null)
				{
					Snackbar.Add($"Репозиторий {repo.Name} теперь {((bool)repo.Enabled ? "доступен" : "недоступен")}", Severity.Warning);
				}
				await Reconnect(manager.Find(repo.Id), nameof(OnRepoEnabledUpdate));
			}
			else
			{
				string errMsg = "RepositoryPanel.OnRepoEnabledUpdate: неправильный тип параметра:";
				if (!(eArgs is DataEventArgs))
					errMsg += " eArgs NOT DataEventArgs";
				else
				{
					if (eArgs is DataEventArgs devArgs)
					{
						if (!(devArgs.InternalEvent == INTERNAL_EVENT.REPO_ENABLED_CHANGED))
							errMsg += " eArgs.InternalEvent != REPO_ENABLED_CHANGED";
						if (!(devArgs.EventData is Repository))
							errMsg += " eArgs.EventData != Repository";
					};
				}
				if (logger != null)
					CommonData.LogError(logger, errMsg);
			}
			Refresh(string.Empty);
		}

		/// <summary>
		/// Filters on REPO_ENABLED_CHANGED like OnRepoEnabledUpdate, but shows no message and
		/// reconnects only once Enabled has a value. Other arguments are ignored without logging.
		/// </summary>
		private async void OnRepoEnabledDefined(object sender, EventArgs eArgs)
		{
			if (eArgs is DataEventArgs deArgs &&
				deArgs.InternalEvent == INTERNAL_EVENT.REPO_ENABLED_CHANGED &&
				deArgs.EventData is Repository repo)
			{
				if (repo.Enabled != null)
				{
					await Reconnect(manager.Find(repo.Id), nameof(OnRepoEnabledDefined));
					Refresh(string.Empty);
				}
			}
		}

        /// <summary>
        /// Only tells the user about a removal made by another user; the buffer list itself is
        /// rebuilt by other reload paths.
        /// </summary>
        private void OnRepoRemoved(object sender, EventArgs eArgs)
        {
			if (eArgs is DataEventArgs deArgs &&
				deArgs.InternalEvent == INTERNAL_EVENT.REPO_REMOVED &&
				deArgs.EventData is int repoId)
			{
				// Removals by this session's user are skipped because DelRepo already reported
				// them.
				if (deArgs.Username != session.Username)
				{
					RepositorySettingsBuf buf = manager.Find(repoId);
					if (buf != null)
					{
						Snackbar.Add("Удален репозиторий " + buf.Name, Severity.Normal);
					}
				}
			}
        }

        /// <summary>
        /// Announces additions made by other users, then reloads buffers and enabled states for
        /// every REPO_ADD event and for any other arguments too.
        /// </summary>
        private async void OnRepoAdd(object sender, EventArgs eArgs)
        {
            if (eArgs is DataEventArgs deArgs &&
                deArgs.InternalEvent == INTERNAL_EVENT.REPO_ADD &&
                deArgs.EventData is int repoId)
            {
                if (deArgs.Username != session.Username)
                {
                    RepositorySettings repoSettings = repoSettingsService.Find(repoId);
                    if (repoSettings != null)
                    {
                        Snackbar.Add("Добавлен новый репозиторий " + repoSettings.Name, Severity.Normal);
                    }
                }
            }
            await manager.UpdateBuffersList("RepositoryPanel.OnRepoAdd");
            await manager.GetEnabled("RepositoryPanel.OnRepoAdd");
            Refresh();
        }



        #endregion

    }

}
