/*
 * Lets a user pick a Windows script from a repository, enter its run arguments, and view or
 * download the chosen script file, all built by hand in BuildRenderTree instead of Razor markup.
 * The shared LauncherPackage (selData) holds the selected repository and script item, while
 * RunScriptParameter (script) receives the chosen script path and arguments. Autocomplete searches
 * go to WinRepositoryService, and a selection flows through OnScriptSelect into both objects
 * before the parent is told through OnParameterChanged. Repository and package change events
 * raised by selData, and the child WinRepoSelect, can clear the selection. Open and download fetch
 * the file from a WindowsRepo, with a flag that swaps each button for a spinner while the fetch
 * runs.
 */
using Welletec.GARVANEX.Common;
using Welletec.GARVANEX.Console.Data;
using Welletec.GARVANEX.Grpc;
using Welletec.GARVANEX.WinRepo;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;
using MudBlazor;
using MudBlazor.Utilities;
using System.Threading;
using Welletec.GARVANEX.Console.ConsoleCommon;

namespace Welletec.GARVANEX.Console.Components
{
    public class WindowsScript : ComponentPlus, IDisposable
    {
        /// <summary>
        /// Reference to the rendered autocomplete, captured in RenderScriptInputs, so that
        /// HotMaxItemsReload can close, reopen and scroll its menu.
        /// </summary>
        MudAutocomplete<StorageItem> autocomplete;

        /// <summary>
        /// Child repository selector, captured while rendering, so that Refresh and RefreshAsync
        /// can pass refreshes down to it; it stays null when the selector is not rendered.
        /// </summary>
        WinRepoSelect winRepoSelect;

        [Parameter]
        public LauncherPackage selData { get; set; }

        [Parameter]
        public RunScriptParameter script { get; set; }

        [Parameter]
        public bool? scriptReadonly { get; set; }

        [Parameter]
        public EventCallback OnParameterChanged { get; set; }

        /// <summary>
        /// Flipped by ParseArgs and set back to false by ConnectArgs and CancelArgs.
        /// </summary>
        private bool scriptBeforeArgsExpanded = false;

        [Parameter]
        public string componentDesc { get; set; } = "";

        [Parameter]
        public bool? before { get; set; } = true;

        /// <summary>
        /// Item limit passed to the autocomplete's MaxItems. It starts at 30, and HotMaxItemsReload
        /// sets it to null so that every match is listed.
        /// </summary>
        private int? MaxAutocompleteItems { get; set; } = 30;

        /// <summary>
        /// Skips the refresh when Overwhelmed is set, unless the caller forces it with required,
        /// and then repeats the same refresh on the child repository selector if one has been
        /// captured.
        /// </summary>
        public override void Refresh(string source = "", bool required = false)
        {
            if (Overwhelmed && !required) return;
            base.Refresh(source, required);
            if (winRepoSelect != null)
                winRepoSelect.Refresh(source, required);
        }

        /// <summary>
        /// Async form of Refresh with the same Overwhelmed and required rule; the child selector is
        /// refreshed only after the base refresh has finished.
        /// </summary>
        public override async Task RefreshAsync(string source = "", bool required = false)
        {
            if (Overwhelmed && !required) return;
            await base.RefreshAsync(source, required);
            if (winRepoSelect != null)
                await winRepoSelect.RefreshAsync(source, required);
        }

        /// <summary>
        /// Creates the logger, runs the base initialisation, and subscribes to selData's repository
        /// and package notifications so that outside changes can clear or recheck the selected
        /// script. With no selData, nothing is subscribed.
        /// </summary>
        protected override async void OnInitialized()
        {
            logger = loggerFactory?.CreateLogger<WindowsScript>();
            await base.OnInitializedAsync();
            if (selData != null)
            {
                selData.RepoSelectNotify += OnRepoSelect;
                selData.PackageSelectNotify += OnPackageSelect;
            }
            Refresh();
        }

        /// <summary>
        /// The notification handlers are removed only when session.area reports IsRunning and
        /// selData is set; otherwise the subscriptions made in OnInitialized are left as they are.
        /// </summary>
        public override void Dispose()
        {
            base.Dispose();
            if (session?.area?.IsRunning == true)
            {
                if (selData != null)
                {
                    selData.RepoSelectNotify -= OnRepoSelect;
                    selData.PackageSelectNotify -= OnPackageSelect;
                }
            }
        }

        /// <summary>
        /// Whenever parameters arrive, an empty Description is filled from ScriptName, because the
        /// placeholder built in RenderScriptInputs reads Description. A forced refresh follows
        /// whenever selData is present, even while Overwhelmed.
        /// </summary>
        protected override void OnParametersSet()
        {
            base.OnParametersSet();

            if (script != null)
            {
                if (script.Description.Empty())
                    script.Description = script.ScriptName;
            }

            if (selData != null)
                Refresh("OnParametersSet", required: true);
        }

        /// <summary>
        /// Queries the service with repository id 0 and an empty filter for scripts under the given
        /// parent.
        /// </summary>
        private HashSet<StorageItem> GetScripts(StorageItem Parent)
        {
            return winRepoSrv.GetScripts(Parent, 0, "");
        }
        /// <summary>
        /// Search function for the autocomplete; it returns null while there is no script
        /// parameter. The 5 ms delay runs with the search token, so a token cancelled during that
        /// delay ends the search before the service is queried. The repository id comes from
        /// selData.winRepo, or is 0 when no repository is chosen.
        /// </summary>
        private async Task<IEnumerable<StorageItem>> SearchScripts(StorageItem Parent, string value, CancellationToken token)
        {
            if (script == null)
                return null;
            await Task.Delay(5, token);
            return winRepoSrv?.GetScripts(Parent, selData?.winRepo?.Id ?? 0, value);
        }

        /// <summary>
        /// Arguments can be edited only when scriptReadonly is exactly false and a script item is
        /// selected. For example, scriptReadonly null with an item gives true (disabled), and false
        /// with no item also gives true.
        /// </summary>
        private bool ArgsDisabled()
        {
            if (scriptReadonly != false)
                return true;
            if (selData?.Item == null)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Handler for the "show all" button: it clears the item limit, closes the menu, refreshes
        /// so the autocomplete gets the new MaxItems, reopens the menu so the longer list is drawn,
        /// and scrolls to index 30, which is the first entry past the former limit.
        /// </summary>
        private async Task HotMaxItemsReload(MudAutocomplete<StorageItem> autocomplete)
        {
            MaxAutocompleteItems = null;
            await autocomplete.ToggleMenuAsync();
            await RefreshAsync();
            await autocomplete.ToggleMenuAsync();
            await autocomplete.ScrollToListItemAsync(30);
            Refresh();
        }

        /// <summary>
        /// Toggles the before-arguments flag and redraws.
        /// </summary>
        private void ParseArgs()
        {
            scriptBeforeArgsExpanded = !scriptBeforeArgsExpanded;
            Refresh();
        }

        private void ConnectArgs(string s) { scriptBeforeArgsExpanded = false; }
        private void CancelArgs() { scriptBeforeArgsExpanded = false; }

        /// <summary>
        /// Parameterless handler passed as OnSelectRepo to WinRepoSelect: picking a repository
        /// drops the current script item, since it may belong to another repository. When no item
        /// is selected, nothing changes and no refresh is made.
        /// </summary>
        public void OnRepoSelect()
        {
            if (selData != null && selData.Item != null)
            {
                selData.Item = null;
                Refresh();
            }
        }

        /// <summary>
        /// Value-changed and clear handler of the autocomplete. A non-null item becomes
        /// selData.Item and its ShareFilePath becomes the script name. Null clears both the name
        /// and the arguments. The not-found state is reset in both cases, the component redraws,
        /// and only then is the parent told through OnParameterChanged.
        /// </summary>
        private async Task OnScriptSelect(StorageItem package)
        {
            if (selData != null)
            {
                selData.Item = package;
            }

            if (script != null)
            {
                if (package != null)
                {
                    script.ScriptName = package.ShareFilePath;
                }
                else
                {
                    script.ScriptName = string.Empty;
                    script.ScriptArguments = string.Empty;
                }
                script.ResetNotFound();
            }

            Refresh();
            await OnParameterChanged.InvokeAsync();
        }

        [Inject]
        private IJSRuntime JS { get; set; } = null;
        [Inject]
        private NavigationManager navigator { get; set; } = null;
        [Inject]
        private IDialogService DialogService { get; set; } = null;
        [Inject]
        private WinRepositoryService winRepoSrv { get; set; } = null;

        /// <summary>
        /// While true, RenderScriptButtons shows a spinner instead of the view button.
        /// </summary>
        private bool OpenScriptProcessing
        {
            get; set;
        }
        /// <summary>
        /// While true, RenderScriptButtons shows a spinner instead of the download button.
        /// </summary>
        private bool DownloadScriptProcessing
        {
            get; set;
        }

        /// <summary>
        /// Views the selected script. The repository is taken from selData.winRepo, or looked up by
        /// the item's RepoID. GetScriptText returns a tuple of success flag, text and error
        /// message. On success, the text is stored in session.area.Text and handed to the
        /// JavaScript function showTextInNewTab; on failure, the message is shown in a snackbar.
        /// </summary>
        private async Task OpenScript()
        {
            if (selData != null && selData.Item != null)
            {
                var path = selData.Item.FilePath;
                CommonData.LogWarning($"Запрошен файл скрипта {path}");

                var repo = selData.winRepo;
                if (repo == null)
                { 
                    repo = winRepoSrv.GetRepo(selData.Item.RepoID);
                }
                    
                if (repo != null)
                {
                    // The flag is raised and the view redrawn before the fetch, so the spinner is
                    // visible while the text loads.
                    OpenScriptProcessing = true;
                    await RefreshAsync();

                    // Sub-repository id 0 is passed, unlike the overload that takes it as an
                    // argument.
                    var result = Task.Run(async () => await repo.GetScriptText(path, session.Username, 0)).Result;
                    if (result.Item1)
                    {
                        session.area.Text = result.Item2;
                        await JS.InvokeVoidAsync("showTextInNewTab", result.Item2);
                    }
                    else
                    {
                        Snackbar.Add($"Ошибка при загрузке файла {result.Item3}", Severity.Error);
                    }
                }
            }
            // Reached on every path, including when no item or repository was found, so the button
            // always comes back.
            OpenScriptProcessing = false;
            Refresh();
        }
        /// <summary>
        /// Downloads the selected script. The repository is resolved the same way as in OpenScript,
        /// and GetFileStream returns success flag, stream and error message. The stream is sent to
        /// the browser through the downloadFileFromStream JavaScript function under the file's own
        /// name, taken from the last segment of FilePath.
        /// </summary>
        private async Task DownloadScript()
        {
            if (selData != null && selData.Item != null)
            {
                var path = selData.Item.FilePath;
                CommonData.LogWarning($"Запрошен файл скрипта {path}");

                var repo = selData.winRepo;
                if (repo == null)
                { 
                    repo = winRepoSrv.GetRepo(selData.Item.RepoID);
                }

                if (repo != null)
                {
                    DownloadScriptProcessing = true;
                    await RefreshAsync();

                    var filename = Path.GetFileName(path);
                    var result = await repo.GetFileStream(path, 0);
                    if (result.Item1 && result.Item2 != null)
                    {
                        try
                        {
                            // The stream reference is disposed as soon as the JavaScript call
                            // returns; any exception raised here is shown in a snackbar with the
                            // path.
                            using var streamRef = new DotNetStreamReference(result.Item2);
                            await JS.InvokeVoidAsyncIgnoreErrors("downloadFileFromStream", filename, streamRef);
                        }
                        catch (Exception e)
                        {
                            Snackbar.Add($"Ошибка при загрузке файла {path}: {e.Message}", Severity.Error);
                        }
                    }
                    else
                    {
                        // Runs when the fetch fails or returns no stream, and shows the
                        // repository's error message.
                        Snackbar.Add($"Ошибка при загрузке файла {path}: {result.Item3}", Severity.Error);
                    }
                }
            }
            // Reset on every path so that the download button reappears.
            DownloadScriptProcessing = false;
            Refresh();
        }

        /// <summary>
        /// Variant of OpenScript for a caller that already has the path, the repository and a
        /// sub-repository id, without using selData. Nothing is fetched when repo is null, but the
        /// warning is still logged and the flag is still reset.
        /// </summary>
        private async Task OpenScript(string path, WindowsRepo repo, int subRepoId = 0)
        {
            CommonData.LogWarning($"Запрошен файл скрипта {path}");

            if (repo != null)
            {
                OpenScriptProcessing = true;
                await RefreshAsync();

                var result = Task.Run(async () => await repo.GetScriptText(path, session.Username, subRepoId)).Result;
                if (result.Item1)
                {
                    session.area.Text = result.Item2;
                    await JS.InvokeVoidAsync("showTextInNewTab", result.Item2);
                }
                else
                {
                    Snackbar.Add($"Ошибка при загрузке файла {result.Item3}", Severity.Error);
                }

            }
            OpenScriptProcessing = false;
            Refresh();
        }
        /// <summary>
        /// Variant of DownloadScript with an explicit path, repository and sub-repository id. It
        /// does the same stream hand-off and error reporting, and with a null repo only resets the
        /// flag and redraws.
        /// </summary>
        private async Task DownloadScript(string path, WindowsRepo repo, int subRepoId = 0)
        {
            if (repo != null)
            {
                DownloadScriptProcessing = true;
                await RefreshAsync();

                var filename = Path.GetFileName(path);
                var result = await repo.GetFileStream(path, subRepoId);
                if (result.Item1 && result.Item2 != null)
                {
                    try
                    {
                        using var streamRef = new DotNetStreamReference(result.Item2);
                        await JS.InvokeVoidAsyncIgnoreErrors("downloadFileFromStream", filename, streamRef);
                    }
                    catch (Exception e)
                    {
                        Snackbar.Add($"Ошибка при загрузке файла {path}: {e.Message}", Severity.Error);
                    }
                }
                else
                {
                    Snackbar.Add($"Ошибка при загрузке файла {path}: {result.Item3}", Severity.Error);
                }
            }
            DownloadScriptProcessing = false;
            Refresh();
        }

        /// <summary>
        /// Event form of the repository handler: when the shared package has no selected item, the
        /// script's not-found state is reset so no stale "file not found" line stays shown, and the
        /// view is redrawn in any case.
        /// </summary>
        private void OnRepoSelect(object sender, EventArgs eArgs)
        {
            if (selData != null)
            {
                if (selData.Item == null)
                {
                    script.ResetNotFound();
                }
            }
            Refresh();
        }

        /// <summary>
        /// When a package selection is raised by a LauncherPackage other than one named
        /// "MainPackage", the service is asked for scripts under that package's item, filtered by
        /// the current item's repository id and name. No match means the current script is not
        /// available there, so the selection is cleared and the not-found state is reset.
        /// </summary>
        private void OnPackageSelect(object sender, EventArgs eArgs)
        {
            if (sender != null && sender is LauncherPackage package)
            {
                if (selData != null && selData.Item != null && selData.Name != "MainPackage")
                    if (winRepoSrv.GetScripts(package.Item, selData.Item.RepoID, selData.Item.Name).Count() == 0)
                    {
                        selData.Item = null;
                        script.ResetNotFound();
                    }
            }
        }

        /// <summary>
        /// SVG markup passed as the Icon of the view and download icon buttons.
        /// </summary>
        private const string OpenScriptIcon = "<path d=\"M0 0h24v24H0V0z\" fill=\"none\"/><path d=\"M19 4H5c-1.11 0-2 .9-2 2v12c0 1.1.89 2 2 2h4v-2H5V8h14v10h-4v2h4c1.1 0 2-.9 2-2V6c0-1.1-.89-2-2-2zm-7 6l-4 4h3v6h2v-6h3l-4-4z\"/>";
        private const string DownloadScriptIcon = "<g><rect fill=\"none\" height=\"24\" width=\"24\"/></g><g><path d=\"M18,15v3H6v-3H4v3c0,1.1,0.9,2,2,2h12c1.1,0,2-0.9,2-2v-3H18z M17,11l-1.41-1.41L13,12.17V4h-2v8.17L8.41,9.59L7,11l5,5 L17,11z\"/></g>";

        /// <summary>
        /// The whole component sits inside a single MudItem. The integer sequence numbers here and
        /// in the render methods below must stay fixed for each source position, because Blazor's
        /// diffing matches frames by them.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MudItem>(0);
            builder.AddAttribute(1, "ChildContent", (RenderFragment)RenderContent);
            builder.CloseComponent();
        }

        /// <summary>
        /// Draws nothing inside the item while there is no selData.
        /// </summary>
        private void RenderContent(RenderTreeBuilder builder)
        {
            if (selData == null)
                return;

            builder.OpenComponent<MudStack>(2);
            builder.AddComponentParameter(3, "Row", false);
            builder.AddAttribute(4, "ChildContent", (RenderFragment)RenderScriptPanel);
            builder.CloseComponent();
        }

        private void RenderScriptPanel(RenderTreeBuilder builder)
        {
            if (selData == null)
                return;

            // The repository selector is hidden only when the field is not editable
            // (scriptReadonly true or null) and no repository is chosen, except in development.
            // For example, scriptReadonly null, winRepo null and not development hides it, while
            // scriptReadonly false always shows it.
            if (!(scriptReadonly != false && selData.winRepo == null) || workSpace.IsDevelopment)
            {
                builder.OpenComponent<MudItem>(5);
                builder.AddComponentParameter(6, "Style", "width:50%;");
                builder.AddAttribute(7, "ChildContent", (RenderFragment)(repoBuilder =>
                {
                    repoBuilder.OpenComponent<WinRepoSelect>(8);
                    repoBuilder.AddComponentParameter(9, "selData", selData);
                    repoBuilder.AddComponentParameter(10, "RepoReadOnly", scriptReadonly);
                    repoBuilder.AddComponentParameter(11, "OnSelectRepo", EventCallback.Factory.Create(this, new Action(OnRepoSelect)));
                    // Capturing the child lets Refresh and RefreshAsync reach it.
                    repoBuilder.AddComponentReferenceCapture(12, value => winRepoSelect = (WinRepoSelect)value);
                    repoBuilder.CloseComponent();
                }));
                builder.CloseComponent();
            }

            builder.OpenComponent<MudStack>(13);
            builder.AddComponentParameter(14, "Row", true);
            builder.AddComponentParameter(15, "Class", "gap-4");
            builder.AddAttribute(16, "ChildContent", (RenderFragment)RenderScriptInputs);
            builder.CloseComponent();

            // Below the inputs, a red "not found" line with the missing path takes priority, but
            // only while the field is editable. Otherwise, the view and download buttons are shown
            // once a script item is selected.
            if (script != null)
            {
                if (script.NotFound && scriptReadonly == false)
                {
                    builder.OpenComponent<MudItem>(75);
                    builder.AddComponentParameter(76, "Class", "mt-n3");
                    builder.AddAttribute(77, "ChildContent", (RenderFragment)(itemBuilder =>
                    {
                        itemBuilder.OpenComponent<MudText>(78);
                        itemBuilder.AddComponentParameter(79, "Style", "height:20px; color:#FF5252;");
                        itemBuilder.AddAttribute(80, "ChildContent", (RenderFragment)(textBuilder =>
                        {
                            textBuilder.AddMarkupContent(81, "Файл не найден: ");
                            textBuilder.AddContent(82, script.NotFoundFilePath);
                        }));
                        itemBuilder.CloseComponent();
                    }));
                    builder.CloseComponent();
                }
                else if (selData.Item != null)
                {
                    builder.OpenComponent<MudItem>(83);
                    builder.AddComponentParameter(84, "Class", "mt-n4");
                    builder.AddAttribute(85, "ChildContent", (RenderFragment)(itemBuilder =>
                    {
                        itemBuilder.OpenComponent<MudStack>(86);
                        itemBuilder.AddComponentParameter(87, "Row", true);
                        itemBuilder.AddAttribute(88, "ChildContent", (RenderFragment)RenderScriptButtons);
                        itemBuilder.CloseComponent();
                    }));
                    builder.CloseComponent();
                }
            }
        }

        /// <summary>
        /// Builds the script autocomplete and the arguments field. The autocomplete's value is
        /// selData.Item, picking or clearing goes through OnScriptSelect, and each search calls
        /// SearchScripts with the current item as parent. It is read-only and disabled unless
        /// scriptReadonly is exactly false, and the clear button is offered only in that case.
        /// </summary>
        private void RenderScriptInputs(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MudAutocomplete<StorageItem>>(17);
            builder.AddComponentParameter(18, "Placeholder", ConsoleUtils.GetPlaceholder(scriptReadonly, "Выберите cкрипт из списка", script.Description, ""));
            builder.AddComponentParameter(19, "Clearable", scriptReadonly == false);
            builder.AddComponentParameter(20, "MaxItems", MaxAutocompleteItems);
            builder.AddComponentParameter(21, "AnchorOrigin", Origin.BottomCenter);
            builder.AddComponentParameter(22, "Variant", Variant.Outlined);
            builder.AddComponentParameter(23, "Value", selData.Item);
            builder.AddComponentParameter(24, "ValueChanged", EventCallback.Factory.Create<StorageItem>(this, OnScriptSelect));
            builder.AddComponentParameter(25, "OnClearButtonClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => OnScriptSelect(null)));
            builder.AddComponentParameter(26, "SearchFunc", new Func<string, CancellationToken, Task<IEnumerable<StorageItem>>>((text, token) => SearchScripts(selData.Item, text, token)));
            builder.AddComponentParameter(27, "Margin", Margin.Dense);
            builder.AddComponentParameter(28, "Dense", true);
            // Items show their Name, with an empty string when Name is null; a null item gives
            // null text.
            builder.AddComponentParameter(29, "ToStringFunc", new Func<StorageItem, string>(item => item != null ? item.Name ?? "" : null));
            builder.AddComponentParameter(30, "ReadOnly", scriptReadonly != false);
            builder.AddComponentParameter(31, "Disabled", scriptReadonly != false);
            builder.AddAttribute(32, "BeforeItemsTemplate", (RenderFragment)(beforeBuilder =>
            {
                beforeBuilder.OpenComponent<MudText>(33);
                beforeBuilder.AddComponentParameter(34, "Color", Color.Default);
                beforeBuilder.AddComponentParameter(35, "Style", "text-align:center;color:#90A4AE;");
                beforeBuilder.AddComponentParameter(36, "Class", "px-4 py-1");
                beforeBuilder.AddAttribute(37, "ChildContent", (RenderFragment)(textBuilder =>
                {
                    textBuilder.AddMarkupContent(38, "<span class=\"i-asconcsc-xs i-asconcsc-search-comp\"></span> Начните вводить название");
                }));
                beforeBuilder.CloseComponent();
            }));
            // Each list row shows the script name in 70% of the width and its repository name
            // after it.
            builder.AddAttribute(39, "ItemTemplate", (RenderFragment<StorageItem>)(item => itemBuilder =>
            {
                itemBuilder.OpenComponent<MudStack>(40);
                itemBuilder.AddComponentParameter(41, "Row", true);
                itemBuilder.AddAttribute(42, "ChildContent", (RenderFragment)(rowBuilder =>
                {
                    rowBuilder.OpenComponent<MudText>(43);
                    rowBuilder.AddComponentParameter(44, "Style", "width: 70%");
                    rowBuilder.AddAttribute(45, "ChildContent", (RenderFragment)(textBuilder =>
                    {
                        textBuilder.AddContent(46, item?.Name);
                    }));
                    rowBuilder.CloseComponent();
                    rowBuilder.OpenComponent<MudText>(48);
                    rowBuilder.AddAttribute(49, "ChildContent", (RenderFragment)(textBuilder =>
                    {
                        textBuilder.AddContent(50, item?.RepoName);
                    }));
                    rowBuilder.CloseComponent();
                }));
                itemBuilder.CloseComponent();
            }));
            builder.AddAttribute(51, "NoItemsTemplate", (RenderFragment)(emptyBuilder =>
            {
                emptyBuilder.OpenComponent<MudText>(52);
                emptyBuilder.AddComponentParameter(53, "Align", Align.Center);
                emptyBuilder.AddComponentParameter(54, "Class", "px-4 py-1");
                emptyBuilder.AddAttribute(55, "ChildContent", (RenderFragment)(textBuilder =>
                {
                    textBuilder.AddMarkupContent(56, "Результатов по запросу не найдено");
                }));
                emptyBuilder.CloseComponent();
            }));
            // Shown when more matches exist than MaxItems; its button lifts the limit through
            // HotMaxItemsReload, using the captured autocomplete reference.
            builder.AddAttribute(57, "MoreItemsTemplate", (RenderFragment)(moreBuilder =>
            {
                moreBuilder.OpenComponent<MudItem>(58);
                moreBuilder.AddAttribute(59, "ChildContent", (RenderFragment)(itemBuilder =>
                {
                    itemBuilder.OpenComponent<MudButton>(60);
                    itemBuilder.AddComponentParameter(61, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => HotMaxItemsReload(autocomplete)));
                    itemBuilder.AddAttribute(62, "ChildContent", (RenderFragment)(textBuilder =>
                    {
                        textBuilder.AddMarkupContent(63, "Показать все");
                    }));
                    itemBuilder.CloseComponent();
                }));
                moreBuilder.CloseComponent();
            }));
            builder.AddComponentReferenceCapture(64, value => autocomplete = (MudAutocomplete<StorageItem>)value);
            builder.CloseComponent();

            builder.OpenComponent<MudTextField<string>>(66);
            builder.AddComponentParameter(67, "Margin", Margin.Dense);
            builder.AddComponentParameter(68, "Value", script.ScriptArguments);
            // Arguments are written straight into the script parameter on each change, without
            // notifying the parent through OnParameterChanged.
            builder.AddComponentParameter(69, "ValueChanged", EventCallback.Factory.Create<string>(this, value =>
            {
                script.ScriptArguments = value;
                Refresh();
            }));
            builder.AddComponentParameter(70, "Adornment", Adornment.Start);
            builder.AddComponentParameter(71, "Placeholder", "Не забудьте указать аргументы выполнения скрипта");
            builder.AddComponentParameter(72, "Label", "Аргументы выполнения скрипта");
            builder.AddComponentParameter(73, "Variant", Variant.Outlined);
            builder.AddComponentParameter(74, "Disabled", ArgsDisabled());
            builder.CloseComponent();
        }

        /// <summary>
        /// Two tooltip-wrapped controls, view and download, each replaced by an indeterminate
        /// spinner while its processing flag is set. Both buttons act on selData.Item through the
        /// parameterless OpenScript and DownloadScript.
        /// </summary>
        private void RenderScriptButtons(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MudTooltip>(89);
            builder.AddComponentParameter(90, "Text", "Просмотр скрипта");
            builder.AddAttribute(91, "ChildContent", (RenderFragment)(tipBuilder =>
            {
                if (!OpenScriptProcessing)
                {
                    tipBuilder.OpenComponent<MudIconButton>(92);
                    tipBuilder.AddComponentParameter(93, "Icon", OpenScriptIcon);
                    tipBuilder.AddComponentParameter(94, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => OpenScript()));
                    tipBuilder.AddComponentParameter(95, "Size", Size.Small);
                    tipBuilder.AddComponentParameter(96, "Variant", Variant.Text);
                    tipBuilder.AddComponentParameter(97, "Target", "_blank");
                    tipBuilder.AddComponentParameter(98, "Style", "width:18px;height:18px;color:#82B1FF");
                    tipBuilder.AddComponentParameter(99, "Class", "mt-1 pa-0");
                    tipBuilder.CloseComponent();
                }
                else
                {
                    tipBuilder.OpenComponent<MudProgressCircular>(100);
                    tipBuilder.AddComponentParameter(101, "Size", Size.Small);
                    tipBuilder.AddComponentParameter(102, "Style", "color: #82B1FF;width:17px;height:17px;");
                    tipBuilder.AddComponentParameter(103, "Indeterminate", true);
                    tipBuilder.AddComponentParameter(104, "Class", "mt-1 pa-0");
                    tipBuilder.CloseComponent();
                }
            }));
            builder.CloseComponent();

            builder.OpenComponent<MudTooltip>(106);
            builder.AddComponentParameter(107, "Text", "Скачать");
            builder.AddAttribute(108, "ChildContent", (RenderFragment)(tipBuilder =>
            {
                if (!DownloadScriptProcessing)
                {
                    tipBuilder.OpenComponent<MudIconButton>(109);
                    tipBuilder.AddComponentParameter(110, "Icon", DownloadScriptIcon);
                    tipBuilder.AddComponentParameter(111, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => DownloadScript()));
                    tipBuilder.AddComponentParameter(112, "Size", Size.Small);
                    tipBuilder.AddComponentParameter(113, "Variant", Variant.Text);
                    tipBuilder.AddComponentParameter(114, "Style", "width:18px;height:18px;color:#82B1FF");
                    tipBuilder.AddComponentParameter(115, "Class", "mt-1 ml-n2 pa-0");
                    tipBuilder.CloseComponent();
                }
                else
                {
                    tipBuilder.OpenComponent<MudProgressCircular>(116);
                    tipBuilder.AddComponentParameter(117, "Size", Size.Small);
                    tipBuilder.AddComponentParameter(118, "Style", "color: #82B1FF;width:17px;height:17px;");
                    tipBuilder.AddComponentParameter(119, "Indeterminate", true);
                    tipBuilder.AddComponentParameter(120, "Class", "mt-1 pa-0");
                    tipBuilder.CloseComponent();
                }
            }));
            builder.CloseComponent();
        }
    }
}
