/*
 * Renders a Blazor form for editing one web-service repository's settings: its name, its URL and
 * whether it is in use. It checks that the URL can be reached, lists the sub-repositories found
 * there, and saves the result. Three objects take part. sourceSettings is the baseline built from
 * the parent's Source, buf is the working object the form edits, and winRepo is built on buf to
 * run the checks and load sub-repositories. Saving writes buf to the database, passes it to the
 * repository services, sends a workspace notification, and logs how buf differs from the baseline.
 * OnInitializedAsync must run first, because every render and handler uses buf.
 */
using Welletec.GARVANEX.Common;
using Welletec.GARVANEX.Console.ConsoleCommon;
using Welletec.GARVANEX.Console.Data;
using Welletec.GARVANEX.RepoSettings;
using Welletec.GARVANEX.WinRepo;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;
using MudBlazor;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;

namespace Welletec.GARVANEX.Console.Components.RepoSettingsComponents
{
    public class WebRepoServiceSettings : Data.ComponentPlus
    {
        /// <summary>
        /// SVG path markup passed as the icon of the URL field's adornment button.
        /// </summary>
        private const string UrlCheckIcon = "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M20.94 11c-.46-4.17-3.77-7.48-7.94-7.94V1h-2v2.06C6.83 3.52 3.52 6.83 3.06 11H1v2h2.06c.46 4.17 3.77 7.48 7.94 7.94V23h2v-2.06c4.17-.46 7.48-3.77 7.94-7.94H23v-2h-2.06zM12 19c-3.87 0-7-3.13-7-7s3.13-7 7-7 7 3.13 7 7-3.13 7-7 7z\"/>";
        /// <summary>
        /// SVG path markup for the icon shown in a sub-repository row whose NotFound is true.
        /// </summary>
        private const string NotFoundIcon = "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M19 6.41L17.59 5 12 10.59 6.41 5 5 6.41 10.59 12 5 17.59 6.41 19 12 13.41 17.59 19 19 17.59 13.41 12z\"/>";
        /// <summary>
        /// SVG path markup used as the start icon of the save button.
        /// </summary>
        private const string SaveIcon = "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M17 3H5c-1.11 0-2 .9-2 2v14c0 1.1.89 2 2 2h14c1.1 0 2-.9 2-2V7l-4-4zm-5 16c-1.66 0-3-1.34-3-3s1.34-3 3-3 3 1.34 3 3-1.34 3-3 3zm3-10H5V5h10v4z\"/>";

        [Inject] private WinRepositoryService winRepoSrv { get; set; } = null;
        [Inject] private RepositorySettingsService repoService { get; set; } = null;
        [Inject] private IHttpClientFactory clientFactory { get; set; } = null;
        [Inject] private IJSRuntime js { get; set; } = null;
        [Inject] IDialogService DialogService { get; set; } = null!;

        [Parameter] public RepositorySettingsBuf Source { get; set; }
        private WinRepositoryWebServiceSettings sourceSettings { get; set; } = null;
        private WinRepositoryWebServiceSettings buf { get; set; } = null;
        private WebRepository winRepo { get; set; }
        private bool GetRepositoriesProcessed { get; set; } = false;
        /// <summary>
        /// Belongs to the URL check in progress; CheckupURL cancels it and replaces it before each
        /// new check, and Dispose cancels it.
        /// </summary>
        private System.Threading.CancellationTokenSource _repoEnabledCts = new();
        /// <summary>
        /// Re-entry guard, so a second click or a debounced text change while a check is running is
        /// ignored.
        /// </summary>
        private bool _isCheckingUrl = false;
        /// <summary>
        /// Joins the sub-repository names with ", ". For names A and B the loop builds ", A, B" and
        /// Substring(2) drops the leading separator, giving "A, B". With no winRepo or no
        /// sub-repositories the result is "".
        /// </summary>
        private string SubRepoList
        {
            get
            {
                string ret = "";
                if(winRepo != null && winRepo.SubRepos.Count() > 0)
                {
                    foreach (var repo in winRepo.SubRepos)
                    {
                        ret += ", " + repo.Name;
                    }
                    ret = ret.Substring(2);
                }

                return ret;
            }
        }

        /// <summary>
        /// Startup order matters: buf and winRepo must exist before RenderBody draws anything and
        /// before the URL check runs.
        /// </summary>
        protected override async Task OnInitializedAsync()
        {
            logger = loggerFactory?.CreateLogger<LinDebianRepoSettings>();
            // Registers this component on the parent's buffer object.
            Source.SettingsComponent = this;

            // The cast throws if Source.repoSettings is not a WinRepositoryWebServiceSettings; the
            // object built here stays the baseline that Save compares against.
            sourceSettings = new((WinRepositoryWebServiceSettings)Source.repoSettings);
            // buf is built from the baseline and is the only object the form edits until Save.
            buf = new(sourceSettings);

            buf.Buf = true;
            // winRepo works on buf, so its URL checks and sub-repository list follow the edited
            // values.
            winRepo = new(buf, loggerFactory);
            await RefreshAsync();

            // buf.URL is passed unchanged, so OnUrlUpdate skips UpdateSettings and only runs
            // CheckupURL, which fills the sub-repository list when the form opens.
            await OnUrlUpdate(buf.URL);

            await RefreshAsync();

            try
            {
                // Sets the tooltip of the adornment on the field whose id is "repoaddress" in
                // RenderUrlField; any JS failure is swallowed so initialization still completes.
                await js.InvokeVoidAsyncIgnoreErrors("SetAdornmentTooltip", "repoaddress", "Проверить адрес");
            }
            catch { }

            await base.OnInitializedAsync();
        }
        /// <summary>
        /// All exceptions are swallowed, so a failure in buf.Dispose also skips base.Dispose and
        /// the cancellation of a running URL check.
        /// </summary>
        public override void Dispose()
        {
            try
            {
                buf.Dispose();
                base.Dispose();

                _repoEnabledCts?.Cancel();
                _repoEnabledCts?.Dispose();
            }
            catch { }
        }

        /// <summary>
        /// Marks both buf and the parent's Source as changed (or unchanged when upd is false), so
        /// the parent sees unsaved edits, then re-renders.
        /// </summary>
        void SetUpdated(bool upd = true)
        {
            buf.Updated = upd;
            if (Source != null)
            {
                Source.Updated = upd;
            }
            Refresh();
        }

        private void OnUseChanged(bool use)
        {
            buf.Use = use;
            SetUpdated();
        }
        private bool CreateProcessed { get; set; }
        /// <summary>
        /// Fields and the Use checkbox are editable only when the session user has Ruler set and
        /// CreateProcessed is false.
        /// </summary>
        private bool RepoSettingsChangeEnabled() { return session.user.Ruler && !CreateProcessed; }

        /// <summary>
        /// Runs the reachability check on buf and, on success, reloads the sub-repository list.
        /// OnUrlUpdate, the adornment button and Save all call it.
        /// </summary>
        private async Task CheckupURL()
        {
            if (_isCheckingUrl)
                return;

            // Cancels any earlier check's token and starts a new source, so only the newest check
            // keeps a live token.
            _repoEnabledCts?.Cancel();
            _repoEnabledCts = new System.Threading.CancellationTokenSource();

            _isCheckingUrl = true;
            // Re-renders while _isCheckingUrl is true.
            await RefreshAsync();
            try
            {
                // Ждем минимум 700мс
                await CommonFunc.WithMinimumDelayAsync(
                    async (token) => await buf.GetEnabled("CheckupURL", true, _repoEnabledCts.Token),
                    700,
                    _repoEnabledCts.Token
                );
            }
            catch
            {
                // Игнорируем исключения из-за отмены/таймаута, т.к. финальное состояние
                // корректно выставится внутри GetEnabled.
            }
            _isCheckingUrl = false;

            await RefreshAsync();

            // Enabled is compared to true explicitly, so only a true value counts as reachable.
            if (buf.Enabled == true)
            {
                Snackbar.Add("Адрес действителен " + buf.URL + " ", Severity.Success);

                // This flag shows the loading spinner in RenderSubRepos for as long as
                // GetAllRepositories runs.
                GetRepositoriesProcessed = true;
                await RefreshAsync();
                await winRepo.GetAllRepositories();
            }
            else
                Snackbar.Add("Не удается подключиться к " + buf.URL + ": " + buf.DisabledMessage, Severity.Error);

            // Reached on both paths, so the spinner is always cleared once the check ends.
            GetRepositoriesProcessed = false;
            await RefreshAsync();
            Refresh();
        }

        /// <summary>
        /// Called by the URL field after a 1000 ms debounce. winRepo's settings are updated only
        /// when the text really changed, but the URL is checked again every time.
        /// </summary>
        private async System.Threading.Tasks.Task OnUrlUpdate(string url)
        {
            if (buf != null)
            {
                if (buf.URL != url)
                {
                    buf.URL = url;
                    // Marking buf updated is needed for SaveEnabled to allow saving the new
                    // address.
                    buf.Updated = true;

                    await winRepo.UpdateSettings(buf, "WebRepoServiceSettings.razor.OnUrlUpdate", false);
                }

                await CheckupURL();
            }
        }

        /// <summary>
        /// Saving is allowed only when buf has unsaved changes, no save is running, and at least
        /// one sub-repository has NotFound equal to false. For example, a list of [NotFound true,
        /// NotFound false] enables the button, while an empty list or all-true entries disables it.
        /// </summary>
        private bool SaveEnabled()
        {
            if (buf.Updated && !SaveProcessing)
            {
                if (winRepo?.SubRepos != null && winRepo.SubRepos.Count > 0)
                {
                    // доступен хотя бы одна
                    if (winRepo.SubRepos.Any(repo => repo.NotFound == false))
                        return true;
                }
            }
            return false;
        }

        private bool SaveProcessing { get; set; } = false;
        /// <summary>
        /// Validates the form, rechecks the URL for a repository in use, stores buf, and then
        /// updates or adds the repository in both services before notifying the workspace.
        /// </summary>
        public async System.Threading.Tasks.Task Save()
        {
            // Without a baseline or winRepo nothing is saved; SaveProcessing is reset and the form
            // re-renders.
            if (sourceSettings != null && winRepo != null)
            {
                if (string.IsNullOrWhiteSpace(buf.Name))
                {
                    Snackbar.Add("Не задано наименование репозитория", Severity.Error);
                    return;
                }
                if (string.IsNullOrWhiteSpace(buf.URL))
                {
                    Snackbar.Add("Не задан адрес репозитория", Severity.Error);
                    return;
                }

                // Set only after the name and URL checks, so those early returns leave it false.
                // The later unreachable-URL return resets it explicitly.
                SaveProcessing = true;
                if (buf.Use)
                {
                    // Repositories switched off with Use skip the reachability check, so they can
                    // be saved while the address is down.
                    await CheckupURL();

                    if (buf.Enabled != true)
                    {
                        Snackbar.Add("Адрес недоступен: " + buf.URL, Severity.Error);
                        SaveProcessing = false;
                        await RefreshAsync();
                        return;
                    }
                }

                // Read before saving, because the branch below depends on whether the repository
                // existed before this save.
                bool newRepo = !buf.Saved;

                // A positive id means the database save succeeded; anything else shows the
                // engine's last Postgres error.
                int id = session.pgEngine.SaveRepositorySettings(buf, session.Username);
                if (id > 0)
                {
                    buf.Id = id;
                    Snackbar.Add("Настройки сохранены", Severity.Success);

                    // The services receive this object built from buf, not buf itself.
                    WinRepositoryWebServiceSettings newSettings = new(buf);
                    if (!newRepo)
                    {
                        // An existing repository is updated in place in both services, and the
                        // workspace is told with REPO_UPDATED.
                        repoService.UpdateSettings(id, newSettings);
                        await winRepoSrv.UpdateRepo(newSettings);

                        workSpace.NotifyPlease(repoService, new DataEventArgs(INTERNAL_EVENT.REPO_UPDATED, id, session.Username));
                    }
                    else
                    {
                        // A new repository is added under the id returned by the database, and the
                        // workspace is told with REPO_ADD.
                        repoService.ReposSettings.TryAdd(id, newSettings);
                        await winRepoSrv.Add(newSettings);

                        workSpace.NotifyPlease(repoService, new DataEventArgs(INTERNAL_EVENT.REPO_ADD, id, session.Username));
                    }

                    // Clears the updated flag on buf and Source, which also disables the save
                    // button.
                    SetUpdated(false);

                    string changes = "";

                    // Compares the baseline with the saved values. For example, turning Use from
                    // false to true adds "Use false => true" followed by a newline.
                    string oldParams = sourceSettings.GetParameters();
                    string newParams = buf.GetParameters();

                    if (sourceSettings.Use != buf.Use)
                    {
                        changes += $"Use {(sourceSettings.Use ? "true" : "false")} => {(buf.Use ? "true" : "false")}\n";
                    }
                    if (oldParams != newParams)
                    {
                        changes += $"Parameters {oldParams}\n => {newParams}\n";
                    }

                    // A log entry is written and the baseline replaced only when something
                    // differs, so the next save compares against what was just stored.
                    if (!changes.Empty())
                    {
                        workSpace?.Log(CONSOLE_EVENT.UpdateRepoSettings, "Изменение настроек репозитория " + buf.Name, changes, session.Username);
                        sourceSettings = new(buf);
                    }
                }
                else
                {
                    Snackbar.Add("Настройки НЕ сохранены, " + session.pgEngine.PostgresExceptionMessage, Severity.Error);
                }
            }
            SaveProcessing = false;
            Refresh();
        }

        bool dense = true;
        bool hover = true;
        bool striped = false;
        bool bordered = false;
        bool fixed_footer = true;
        bool fixed_header = true;

        /// <summary>
        /// Sequence numbers must be literal constants that identify each position for Blazor's
        /// diff. Each RenderFragment lambda or method has its own sequence, so the numbers can
        /// restart at 0 in each one.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MudItem>(0);
            builder.AddComponentParameter(1, "xs", 12);
            builder.AddAttribute(2, "ChildContent", (RenderFragment)(content =>
            {
                content.OpenComponent<MudStack>(3);
                content.AddComponentParameter(4, "Row", false);
                content.AddAttribute(5, "ChildContent", (RenderFragment)RenderBody);
                content.CloseComponent();
            }));
            builder.CloseComponent();
        }

        /// <summary>
        /// Draws nothing until OnInitializedAsync has created buf.
        /// </summary>
        private void RenderBody(RenderTreeBuilder builder)
        {
            if (buf == null)
                return;

            builder.OpenComponent<MudPaper>(0);
            builder.AddComponentParameter(1, "Elevation", 0);
            builder.AddComponentParameter(2, "Class", "px-3 pt-3 pb-3 ma-3");
            builder.AddComponentParameter(3, "Style", "width: 100%; overflow-y:auto;");
            builder.AddAttribute(4, "ChildContent", (RenderFragment)RenderSettings);
            builder.CloseComponent();

            builder.OpenComponent<MudItem>(5);
            builder.AddComponentParameter(6, "Style", "text-align:center;");
            builder.AddComponentParameter(7, "Class", "pb-3");
            builder.AddAttribute(8, "ChildContent", (RenderFragment)RenderSaveButton);
            builder.CloseComponent();
        }

        private void RenderSettings(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MudStack>(0);
            builder.AddComponentParameter(1, "Row", true);
            builder.AddComponentParameter(2, "Class", "align-items-center");
            builder.AddAttribute(3, "ChildContent", (RenderFragment)RenderNameRow);
            builder.CloseComponent();

            builder.OpenComponent<MudStack>(4);
            builder.AddComponentParameter(5, "Row", false);
            builder.AddComponentParameter(6, "class", "mt-2");
            builder.AddComponentParameter(7, "Style", "width:100%;");
            builder.AddAttribute(8, "ChildContent", (RenderFragment)RenderAddressBlock);
            builder.CloseComponent();
        }

        /// <summary>
        /// Builds the name text field and, for a saved repository, the Use checkbox.
        /// </summary>
        private void RenderNameRow(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MudItem>(0);
            builder.AddComponentParameter(1, "Style", "min-width: 450px;");
            builder.AddAttribute(2, "ChildContent", (RenderFragment)(item =>
            {
                item.OpenComponent<MudTextField<string>>(3);
                item.AddComponentParameter(4, "Margin", Margin.Dense);
                item.AddComponentParameter(5, "spellcheck", "false");
                item.AddComponentParameter(6, "Style", "width:450px");
                item.AddComponentParameter(7, "Adornment", Adornment.Start);
                item.AddComponentParameter(8, "Variant", Variant.Outlined);
                item.AddComponentParameter(9, "Label", "Наименование репозитория");
                item.AddComponentParameter(10, "Disabled", !RepoSettingsChangeEnabled());
                item.AddComponentParameter(11, "Value", buf.Name);
                // Immediate makes each keystroke update buf.Name and mark the form changed.
                item.AddComponentParameter(12, "ValueChanged", EventCallback.Factory.Create<string>(this, name =>
                {
                    buf.Name = name;
                    SetUpdated();
                }));
                item.AddComponentParameter(13, "Immediate", true);
                item.CloseComponent();
            }));
            builder.CloseComponent();

            builder.OpenComponent<MudItem>(14);
            builder.AddComponentParameter(15, "xs", 2);
            builder.AddComponentParameter(16, "Style", "min-width:127px;");
            builder.AddComponentParameter(17, "Class", "d-flex align-content-lg-start");
            builder.AddAttribute(18, "ChildContent", (RenderFragment)(item =>
            {
                // The Use checkbox appears only for repositories already saved; new ones keep
                // their initial Use value.
                if (buf.Saved)
                {
                    item.OpenComponent<MudTooltip>(19);
                    item.AddComponentParameter(20, "Text", "Репозиторий можно временно отключить. Внимание! Применится для всех пользователей!");
                    item.AddAttribute(21, "ChildContent", (RenderFragment)(tooltip =>
                    {
                        tooltip.OpenComponent<MudCheckBox<bool>>(22);
                        tooltip.AddComponentParameter(23, "Value", buf.Use);
                        tooltip.AddComponentParameter(24, "ValueChanged", EventCallback.Factory.Create<bool>(this, OnUseChanged));
                        tooltip.AddComponentParameter(25, "Label", "Используется");
                        tooltip.AddComponentParameter(26, "Disabled", !RepoSettingsChangeEnabled());
                        tooltip.CloseComponent();
                    }));
                    item.CloseComponent();
                }
            }));
            builder.CloseComponent();
        }

        private void RenderAddressBlock(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MudItem>(0);
            builder.AddAttribute(1, "ChildContent", (RenderFragment)RenderUrlField);
            builder.CloseComponent();

            builder.OpenComponent<MudItem>(2);
            builder.AddComponentParameter(3, "Class", "py-2");
            builder.AddComponentParameter(4, "Style", "width:550px;");
            builder.AddAttribute(5, "ChildContent", (RenderFragment)RenderSubRepos);
            builder.CloseComponent();
        }

        /// <summary>
        /// The address field: the adornment button runs CheckupURL directly, and typing reaches
        /// OnUrlUpdate once input pauses for 1000 ms.
        /// </summary>
        private void RenderUrlField(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MudTextField<string>>(0);
            builder.AddComponentParameter(1, "Class", "custom");
            builder.AddComponentParameter(2, "Margin", Margin.Dense);
            builder.AddComponentParameter(3, "spellcheck", "false");
            // This id is the target of the SetAdornmentTooltip JS call in OnInitializedAsync.
            builder.AddComponentParameter(4, "id", "repoaddress");
            builder.AddComponentParameter(5, "Style", "width:550px;");
            builder.AddComponentParameter(6, "Label", "URL-адрес репозитория");
            builder.AddComponentParameter(7, "Placeholder", "URL-адрес репозитория");
            builder.AddComponentParameter(8, "Variant", Variant.Outlined);
            builder.AddComponentParameter(9, "Adornment", Adornment.End);
            builder.AddComponentParameter(10, "AdornmentIcon", UrlCheckIcon);
            builder.AddComponentParameter(11, "AdornmentColor", Color.Default);
            builder.AddComponentParameter(12, "OnAdornmentClick", EventCallback.Factory.Create<MouseEventArgs>(this, CheckupURL));
            builder.AddComponentParameter(13, "Text", buf.URL);
            builder.AddComponentParameter(14, "TextChanged", EventCallback.Factory.Create<string>(this, OnUrlUpdate));
            builder.AddComponentParameter(15, "Disabled", !RepoSettingsChangeEnabled());
            builder.AddComponentParameter(16, "Immediate", true);
            builder.AddComponentParameter(17, "DebounceInterval", 1000d);
            builder.CloseComponent();
        }

        /// <summary>
        /// Shows a spinner with a loading message while GetRepositoriesProcessed is set, and always
        /// renders the sub-repository table below it.
        /// </summary>
        private void RenderSubRepos(RenderTreeBuilder builder)
        {
            if (GetRepositoriesProcessed)
            {
                builder.OpenComponent<MudStack>(0);
                builder.AddComponentParameter(1, "Row", true);
                builder.AddAttribute(2, "ChildContent", (RenderFragment)(stack =>
                {
                    stack.OpenComponent<MudProgressCircular>(3);
                    stack.AddComponentParameter(4, "Color", Color.Primary);
                    stack.AddComponentParameter(5, "Indeterminate", true);
                    stack.AddComponentParameter(6, "Style", "width:20px;height:20px");
                    stack.CloseComponent();

                    stack.OpenComponent<MudText>(7);
                    stack.AddComponentParameter(8, "Color", Color.Primary);
                    stack.AddComponentParameter(9, "Class", "pl-2");
                    stack.AddAttribute(10, "ChildContent", (RenderFragment)(text => text.AddMarkupContent(11, " Список репозиториев загружается")));
                    stack.CloseComponent();
                }));
                builder.CloseComponent();
            }

            builder.OpenComponent<MudTable<SubRepo>>(12);
            // Items is null when winRepo is null.
            builder.AddComponentParameter(13, "Items", (IEnumerable<SubRepo>)winRepo?.SubRepos);
            builder.AddComponentParameter(14, "Dense", true);
            builder.AddComponentParameter(15, "Hover", true);
            builder.AddComponentParameter(16, "Bordered", true);
            builder.AddComponentParameter(17, "Striped", false);
            builder.AddComponentParameter(18, "Breakpoint", Breakpoint.None);
            builder.AddComponentParameter(19, "FixedHeader", true);
            builder.AddComponentParameter(20, "Style", "overflow:hidden;min-width:fit-content;");
            // Sets the widths of the first two columns; the optional third cell from
            // RenderSubRepoRow has no col entry.
            builder.AddAttribute(21, "ColGroup", (RenderFragment)(cols =>
                cols.AddMarkupContent(22, "<col class=\"colgroup-none\" style=\"width:75%;\">\n<col class=\"colgroup-none-lg\" style=\"width:15%\">")));
            builder.AddAttribute(23, "HeaderContent", (RenderFragment)(header =>
            {
                header.OpenComponent<MudTh>(24);
                header.AddAttribute(25, "ChildContent", (RenderFragment)(th => th.AddMarkupContent(26, "Наименование репозитория")));
                header.CloseComponent();

                header.OpenComponent<MudTh>(27);
                header.AddAttribute(28, "ChildContent", (RenderFragment)(th => th.AddMarkupContent(29, "Статус")));
                header.CloseComponent();
            }));
            builder.AddAttribute(30, "RowTemplate", (RenderFragment<SubRepo>)RenderSubRepoRow);
            builder.CloseComponent();
        }

        /// <summary>
        /// Returns the fragment for one table row: the name, an availability label based on
        /// IsAvailable, and a third cell only when NotFound is true.
        /// </summary>
        private RenderFragment RenderSubRepoRow(SubRepo repo) => row =>
        {
            row.OpenComponent<MudTd>(0);
            row.AddAttribute(1, "ChildContent", (RenderFragment)(td => td.AddContent(2, repo.Name)));
            row.CloseComponent();

            row.OpenComponent<MudTd>(3);
            row.AddAttribute(4, "ChildContent", (RenderFragment)(td =>
            {
                if (repo.IsAvailable)
                {
                    td.OpenComponent<MudText>(5);
                    td.AddAttribute(6, "ChildContent", (RenderFragment)(text => text.AddMarkupContent(7, "Доступен")));
                    td.CloseComponent();
                }
                else
                {
                    td.OpenComponent<MudText>(8);
                    td.AddComponentParameter(9, "Style", "color:salmon ");
                    td.AddAttribute(10, "ChildContent", (RenderFragment)(text => text.AddMarkupContent(11, "Недоступен")));
                    td.CloseComponent();
                }
            }));
            row.CloseComponent();

            // NotFound is compared to true explicitly, as SaveEnabled compares it to false.
            if (repo.NotFound == true)
            {
                row.OpenComponent<MudTd>(12);
                row.AddAttribute(13, "ChildContent", (RenderFragment)(td =>
                {
                    td.OpenComponent<MudTooltip>(14);
                    td.AddComponentParameter(15, "Text", "Не найден");
                    td.AddAttribute(16, "ChildContent", (RenderFragment)(tooltip =>
                    {
                        tooltip.OpenComponent<MudIcon>(17);
                        tooltip.AddComponentParameter(18, "Icon", NotFoundIcon);
                        tooltip.AddComponentParameter(19, "Color", Color.Error);
                        tooltip.CloseComponent();
                    }));
                    td.CloseComponent();
                }));
                row.CloseComponent();
            }
        };

        /// <summary>
        /// Users without Ruler get no save button at all, not just a disabled one.
        /// </summary>
        private void RenderSaveButton(RenderTreeBuilder builder)
        {
            if (!session.user.Ruler)
                return;

            builder.OpenComponent<MudButton>(0);
            builder.AddComponentParameter(1, "Variant", Variant.Filled);
            builder.AddComponentParameter(2, "Color", Color.Info);
            builder.AddComponentParameter(3, "StartIcon", SaveIcon);
            builder.AddComponentParameter(4, "Style", "text-transform: none;");
            builder.AddComponentParameter(5, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, Save));
            // Re-evaluated on every render, so the button follows buf.Updated, SaveProcessing and
            // the sub-repository list.
            builder.AddComponentParameter(6, "Disabled", !SaveEnabled());
            builder.AddAttribute(7, "ChildContent", (RenderFragment)(button => button.AddMarkupContent(8, "Сохранить")));
            builder.CloseComponent();
        }
    }
}
