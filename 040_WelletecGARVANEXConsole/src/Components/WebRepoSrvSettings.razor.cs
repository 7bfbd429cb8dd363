/*
 * Code-behind for a Blazor component that edits the settings of a web-service repository. On start
 * it builds two instances from the bound settings: sourceSettings, which is the baseline, and buf,
 * the editable working copy flagged Buf. It also builds a WebRepository over buf. UI handlers
 * change buf, mark it updated and push it to winRepo without path checks. Save validates buf,
 * checks reachability when Use is set and writes to the database through session.pgEngine. It then
 * updates or adds the entry in repoService and winRepoSrv, notifies the workspace and logs the
 * differences from the baseline.
 */
using System;
using System.Net;
using System.Net.Http;
using System.Text.Json;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;
using MudBlazor;
using Welletec.GARVANEX.Common;
using Welletec.GARVANEX.Console.Data;
using Welletec.GARVANEX.LinRepo;
using System.Collections.Generic;
using Welletec.GARVANEX.RepoSettings;
using Microsoft.Extensions.Logging;
using System.Text.Json.Serialization;
using Welletec.GARVANEX.WinRepo;
using System.IO;
using Microsoft.AspNetCore.Http;
using Blazored.LocalStorage;
using static System.Net.WebRequestMethods;
using Microsoft.AspNetCore.Components.Web;
using Welletec.GARVANEX.Grpc;

namespace Welletec.GARVANEX.Console.Components
{
    public partial class WebRepoServiceSettings
    {
        #region parameters

        /// <summary>
        /// Bound wrapper whose repoSettings must be a WinRepositoryWebServiceSettings; any other
        /// type makes the cast in OnInitializedAsync throw InvalidCastException.
        /// </summary>
        [Parameter] public Data.RepositorySettingsBuf Source { get; set; }

        /// <summary>
        /// Baseline that Save compares against to build the change log; it is replaced only after a
        /// logged change.
        /// </summary>
        private WinRepositoryWebServiceSettings sourceSettings { get; set; } = null;
        private WinRepositoryWebServiceSettings buf { get; set; } = null;
        /// <summary>
        /// Set while Save runs so that SaveEnabled returns false, blocking a second save.
        /// </summary>
        private bool SaveProcessing { get; set; } = false;

        /// <summary>
        /// Built over buf during initialization; used for reachability checks, the sub-repository
        /// list and the selected SubRepo.
        /// </summary>
        private WebRepository winRepo { get; set; }

        #endregion parameters

        #region fields

        private bool dense = true;
        private bool hover = true;
        private bool striped = false;
        private bool bordered = false;
        private bool fixed_footer = true;
        private bool fixed_header = true;

        #endregion fields

        #region lifecicle methods

        [Inject] private WinRepositoryService winRepoSrv { get; set; } = null;
        [Inject] private RepositorySettingsService repoService { get; set; } = null;
        [Inject] private IHttpClientFactory clientFactory { get; set; } = null;
        [Inject] private IJSRuntime js { get; set; } = null;
        [Inject] private IDialogService DialogService { get; set; } = null;

        protected override async Task OnInitializedAsync()
        {
            logger = loggerFactory?.CreateLogger<LinDebianRepoSettings>();
            // Registers this component on Source so code holding Source can reach it.
            Source.SettingsComponent = this;

            // Edits go to buf, so Source.repoSettings is not assigned anywhere here and
            // sourceSettings remains the reference for Save's diff.
            sourceSettings = new WinRepositoryWebServiceSettings((WinRepositoryWebServiceSettings)Source.repoSettings);
            buf = new WinRepositoryWebServiceSettings(sourceSettings);
            buf.Buf = true;

            winRepo = new WebRepository(buf, loggerFactory);


            // Renders once before the network checks, then again after them, so the form appears
            // before GetEnabled and GetAllRepositories finish.
            await RefreshAsync("", false);

            await buf.GetEnabled("OnInitializedAsync");
            // Passing buf.URL makes the URL comparison in OnUrlUpdate equal, so UpdateSettings is
            // skipped and only the reachability check and sub-repository reload run.
            await OnUrlUpdate(buf.URL);

            await RefreshAsync("", false);
            
            // Any exception from the tooltip script is swallowed so that initialization still
            // reaches the base call.
            try
            {
                await js.InvokeVoidAsyncIgnoreErrors("SetAdornmentTooltip", new object[2] { "repoaddress", "Проверить адрес" });                
            }
            catch
            {

            }
            await base.OnInitializedAsync();
        }

        public override void Dispose()
        {
            base.Dispose();
        }

        #endregion lifecicle methods

        #region methods

        protected override async Task OnAfterRenderAsync(bool firstRender)
        {
            if (firstRender)
            {
            }
        }

        /// <summary>
        /// Marks both buf and Source, so the owner of Source sees the same unsaved state; Save
        /// passes false to clear it.
        /// </summary>
        private void SetUpdated(bool upd = true)
        {
            buf.Updated = upd;
            if (Source != null)
            {
                Source.Updated = upd;
            }
            Refresh("", false);
        }


        private void OnUseChanged(bool use)
        {
            buf.Use = use;
            SetUpdated(true);
        }

        private bool CreateProcessed { get; set; }

        /// <summary>
        /// Settings are editable only for users with Ruler while CreateProcessed is false.
        /// </summary>
        private bool RepoSettingsChangeEnabled()
        {
            return session.user.Ruler && !CreateProcessed;
        }

        /// <summary>
        /// Reports the reachability result in a snackbar, then reloads the sub-repositories
        /// whatever the result.
        /// </summary>
        private async Task CheckupURL(string url)
        {
            await buf.GetEnabled("CheckupURL");
            if (buf.Enabled == true)
            {
                Snackbar.Add($"Адрес действителен {url} ", Severity.Success);
            }
            else
            {
                Snackbar.Add($"Не удается подключиться к {url}: {buf.DisabledMessage}", Severity.Error);
            }

            await winRepo.GetAllRepositories(); ;
            Refresh("", false);
            
        }

        /// <summary>
        /// Pushes buf to winRepo only when the URL actually changed, but always re-checks
        /// reachability and reloads sub-repositories; when buf is null it only re-renders.
        /// </summary>
        private async Task OnUrlUpdate(string url)
        {
            if (buf != null)
            {
                if (buf.URL != url)
                {
                    buf.URL = url;
                    buf.Updated = true;
                    
                    await winRepo.UpdateSettings(buf, checkPath:false);
                }

                await buf.GetEnabled("URL updated");
                await winRepo.GetAllRepositories();
            }
            Refresh("", false);

        }

        /// <summary>
        /// Copies the sub-repository's id, name and UNC path into buf. winRepo.SubRepo is assigned
        /// again after the null check, so it is set even when buf is null.
        /// </summary>
        private async Task OnSubRepoSelect(WinRepo.SubRepo repo)
        {
            if (buf != null)
            {
                buf.SubRepoID = repo.Id;
                buf.SubRepoName = repo.Name;
                buf.SubrepoUNC = repo.UNC;
                buf.Updated = true;

                winRepo.SubRepo = repo;
                await RefreshAsync("", false);
                await winRepo.UpdateSettings(buf, checkPath:false);
            }
            winRepo.SubRepo = repo;
            Refresh("", false);
        }

        private bool IsSubRepoError()
        {
            if (winRepo?.SubRepo != null)
            {
                // NotFound is compared with true, so a null value counts as found; only
                // IsAvailable can then flag an error.
                if (winRepo.SubRepo.NotFound == true || 
                    !winRepo.SubRepo.IsAvailable) return true;
            }
            return false;
        }

        private string GetSubRepoErrorText()
        {
            if (winRepo?.SubRepo != null)
            {
                if (winRepo.SubRepo.NotFound == true) return "Репозиторий не найден";
                if (!winRepo.SubRepo.IsAvailable) return "Репозиторий недоступен";
            }
            return "";
        }

        /// <summary>
        /// Saving needs all of the following: unsaved edits, no save in progress, SubRepoID above
        /// 0, and a selected SubRepo not marked NotFound. For example, an updated buf with
        /// SubRepoID 0 returns false, while an unavailable but found sub-repository still returns
        /// true.
        /// </summary>
        private bool SaveEnabled()
        {
            if (buf.Updated && !SaveProcessing)
            {
                if (buf.SubRepoID > 0)
                {
                    if (winRepo?.SubRepo != null && winRepo.SubRepo.NotFound != true) return true;
                }
            }
            return false;
        }

        public async Task Save()
        {
            if (sourceSettings != null && winRepo != null)
            {
                // These validation returns happen before SaveProcessing is set, so there is
                // nothing to reset.
                if (string.IsNullOrWhiteSpace(buf.Name))
                {
                    Snackbar.Add($"Не задано наименование репозитория", Severity.Error);
                    return;
                }
                if (string.IsNullOrWhiteSpace(buf.URL))
                {
                    Snackbar.Add($"Не задан адрес репозитория", Severity.Error);
                    return;
                }

                SaveProcessing = true;

                // The reachability check runs only for repositories in use; on failure it clears
                // SaveProcessing itself because it returns early.
                if (buf.Use)
                {
                    await winRepo.GetEnabled("Save", checkPath:false);

                    if (winRepo.Enabled != true)
                    {

                        Snackbar.Add($"Адрес недоступен: {winRepo.Path}", Severity.Error);
                        SaveProcessing = false;
                        await RefreshAsync("", false);
                        return;
                    }
                }

                // Captured before the database write; it decides between the update path and the
                // add path below.
                bool newRepo = !buf.Saved;

                // An id above 0 means success; otherwise the engine's PostgresExceptionMessage is
                // shown and nothing else changes.
                int id = session.pgEngine.SaveRepositorySettings(buf, session.Username);
                if (id > 0)
                {
                    buf.Id = id;

                    
                    Snackbar.Add($"Настройки сохранены", Severity.Success);

                    // The services receive a fresh instance built from buf rather than buf itself.
                    var newSettings = new WinRepositoryWebServiceSettings(buf);

                    if (!newRepo)
                    {
                        repoService.UpdateSettings(id, newSettings); 
                        await winRepoSrv.UpdateRepo(newSettings);
                        workSpace.NotifyPlease(repoService, new ConsoleCommon.DataEventArgs(ConsoleCommon.INTERNAL_EVENT.REPO_UPDATED, id, session.Username));
                    }
                    else
                    {
                        // TryAdd keeps any entry already stored under this id and raises no error.
                        repoService.ReposSettings.TryAdd(id, newSettings);
                        await winRepoSrv.Add(newSettings);
                        workSpace.NotifyPlease(repoService, new ConsoleCommon.DataEventArgs(ConsoleCommon.INTERNAL_EVENT.REPO_ADD, id, session.Username));
                    }                        
                    SetUpdated(false);

                    // Builds the log text line by line; for example, switching Use from off to on
                    // adds "Use false => true", and differing parameter strings add both versions.
                    string changes = "";
                    string oldParams = sourceSettings.GetParameters();
                    string newParams = buf.GetParameters();

                    if (sourceSettings.Use != buf.Use) 
                        changes += $"Use {(sourceSettings.Use ? "true" : "false")} => {(buf.Use ? "true" : "false")}\n";
                    if (oldParams != newParams)  
                        changes += $"Parameters {oldParams}\n => {newParams}\n";
                    if (!changes.Empty())
                    {
                        workSpace?.Log(
                            ConsoleCommon.CONSOLE_EVENT.UpdateRepoSettings,                             
                            $"Изменение настроек репозитория {buf.Name}",
                            changes,
                            session.Username);

                        // The baseline is refreshed only when a change was logged, so the next
                        // save diffs against what was last recorded.
                        sourceSettings = new WinRepositoryWebServiceSettings(buf);
                    }
                }
                else
                {
                    Snackbar.Add($"Настройки НЕ сохранены, {session.pgEngine.PostgresExceptionMessage}", Severity.Error);
                }

            }
            // Also reached when sourceSettings or winRepo is null, and after a failed database
            // write.
            SaveProcessing = false;
            Refresh("", false);
        }

        #endregion methods
    }
}
