/*
 * Code-behind for a Blazor component that lets the user pick the source of a Linux script: a file
 * from the server repository (found through an autocomplete), a file uploaded from the browser, or
 * text typed into an editor. All choices are written straight into the parent-supplied
 * RunScriptParameter `script`, which is changed in place rather than replaced. After most changes
 * the component calls Refresh and raises OnParameterChanged so the parent sees the new values.
 * Each time parameters arrive, a stored ScriptAddress is parsed back into a repository lookup to
 * restore the displayed file and to flag a missing file through script.NotFound.
 */
using Welletec.GARVANEX.Common;
using Welletec.GARVANEX.Common.FileRepo;
using Welletec.GARVANEX.Console.Data;
using Welletec.GARVANEX.Grpc;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;
using MudBlazor;
using Proto;
using System.Timers;
using static Grpc.Core.Metadata;
using static System.Runtime.InteropServices.JavaScript.JSType;
using static System.Text.Json.JsonElement;

namespace Welletec.GARVANEX.Console.Components
{
    public partial class LinuxScript
    {
        private MudAutocomplete<FileRepoElement> autocomplete;

        /// <summary>
        /// Repository element currently chosen; null when the source is not a repository file or
        /// nothing has been picked yet.
        /// </summary>
        private FileRepoElement repoFile { get; set; } = null;
        /// <summary>
        /// Text shown to the user describing the chosen script, rebuilt from the address or the
        /// repository element.
        /// </summary>
        private string fileInfo { get; set; } = "";
        /// <summary>
        /// Starts at 30; HotMaxItemsReload sets it to null.
        /// </summary>
        private int? MaxAutocompleteItems { get; set; } = 30;
        /// <summary>
        /// Set to true when an autocomplete choice is made and reset to false by EnableTextChanged
        /// through a SimpleTimer.
        /// </summary>
        private bool NoTextChange { get; set; } = false;
        private string noFoundInfo { get; set; } = "";

        [Parameter]
        public RunScriptParameter script { get; set; }
        [Parameter]
        public bool? scriptReadonly { get; set; }

        [Parameter]
        public EventCallback OnParameterChanged { get; set; }

        [Inject]
        private IJSRuntime JS { get; set; } = null;
        [Inject]
        private NavigationManager navigator { get; set; } = null;
        [Inject]
        private ConsoleFileRepoService fileRepoSrv { get; set; } = null;
        [Inject]
        private IDialogService DialogService { get; set; } = null;
        /// <summary>
        /// NavigationManager.BaseUri ends with a slash, so the result is the application root
        /// followed by api/files/.
        /// </summary>
        private string RepoAddress()
        { return navigator.BaseUri + "api/files/"; }
        private bool RepoIsOpen { get; set; }

        /// <summary>
        /// Runs on every parameter update, before OnParametersSetAsync below.
        /// </summary>
        protected override void OnParametersSet()
        {
            var scriptState = scriptReadonly;
            Refresh();
        }
        /// <summary>
        /// Получить источник скрипта - файл(по явно заданному адресу), репозиторий или встроенный редактор
        /// </summary>
        /// <returns></returns>
        private SCRIPT_SOURCE GetSource()
        {
            if (script != null)
                return script.Source;
            return SCRIPT_SOURCE.Editor;
        }
        /// <summary>
        /// Switching to a different source wipes name and address so values from the old source
        /// cannot leak into the new one; picking the current source again changes nothing in
        /// `script`.
        /// </summary>
        private void SelectSource(SCRIPT_SOURCE source)
        {
            if (script != null)
            {
                if (script.Source != source)
                {
                    script.Source = source;
                    script.ScriptName = string.Empty;
                    script.ScriptAddress = string.Empty;
                    // A file source drops editor text, while any other source drops the repository
                    // choice and its repo name.
                    if (source == SCRIPT_SOURCE.File)
                    {
                        script.ScriptContent = string.Empty;
                    }
                    else
                    {
                        repoFile = null;
                        script.RepoName = string.Empty;
                    }
                    //Если режим "Ручной ввод" - предлагаем в нем имя нового скрипта
                    if (source == SCRIPT_SOURCE.Editor)
                    {
                        // Path.GetRandomFileName yields a random eight-character name with a
                        // three-character extension, used as the suggested name of the new script.
                        script.ScriptName = Path.GetRandomFileName();
                    }
                }
            }
            Refresh();
            // The parent is notified only if it bound a handler.
            if (OnParameterChanged.HasDelegate)
            {
                OnParameterChanged.InvokeAsync();
            }
        }
        /// <summary>
        /// The active source gets purple styling and the others blue, so the selected source button
        /// stands out.
        /// </summary>
        private string GetScriptSourceStyle(SCRIPT_SOURCE source)
        {
            if (GetSource() == source)
            { return "color:rebeccapurple;border-color:rebeccapurple;lighting-color:aquamarine;"; }
            else
                return "color:#1E88E5;border-color:#1E88E5;lighting-color:aquamarine;";
        }
        /// <summary>
        /// File and Unknown share the "no file selected" placeholder; Editor says the name will be
        /// generated automatically.
        /// </summary>
        private string GetScriptNamePlaceHolder()
        {
            switch (GetSource())
            {
                case SCRIPT_SOURCE.File:
                    return "Файл не выбран"; ;
                case SCRIPT_SOURCE.Unknown:
                    return "Файл не выбран";
                case SCRIPT_SOURCE.Editor:
                    return "Имя будет сформировано автоматически";
                default:
                    return "?????";
            }
        }
        /// <summary>
        /// Public so the timer callback can clear the flag set in OnScriptSelected.
        /// </summary>
        public void EnableTextChanged()
        {
            NoTextChange = false;
        }
        /// <summary>
        /// Editor text goes straight into ScriptContent; the parent is notified even when `script`
        /// is null.
        /// </summary>
        private async Task OnScriptContentChanged(string text)
        {
            if (script != null)
            {
                script.ScriptContent = text;
                Refresh();
            }
            await OnParameterChanged.InvokeAsync();
        }
        /// <summary>
        /// При выборе в автокомплите репозитория меняем данные в параметрах запуска (script) реального значения параметра в форме не происходит, поэтому дергаем делегат OnParameterChanged.InvokeAsync() - чтобы присвоить 
        /// </summary>
        /// <param name="file"></param>
        /// <returns></returns>
        private async Task OnScriptSelected(FileRepoElement file)
        {

            // The flag is raised now and scheduled to be cleared through EnableTextChanged with a
            // value of 500 passed to SimpleTimer.
            NoTextChange = true;
            (new SimpleTimer("noTextChangeTmr")).SetTimer(500, EnableTextChanged, false);
            fileInfo = "";
            repoFile = null;
            if (script != null)
            {
                if (file != null)
                {
                    repoFile = file;
                    script.ScriptName = file.Name;
                    // The address packs repo base URL, repo name, relative path and file size;
                    // OnParametersSetAsync splits it back with GetRelativePathFromAddress.
                    script.ScriptAddress = ConsoleFileRepo.GetAddress(RepoAddress(), file.RepoName, file.FullRelativePath, file.FileSize);
                    script.RepoName = file.RepoName;

                    fileInfo = "Файл " + repoFile.FullRelativePath + ", " + repoFile.RepoName;
                    //Файл скрипта выбираем из репозитория, поэтому содержимое ScriptContent должно быть очищено.
                    script.ScriptContent = string.Empty;
                    if (session.Chummy)
                    {
                        System.Console.WriteLine($"OnScriptNameChanged: " +
                                    $"Скрипт {repoFile.FullName} выбран из autocomplete \n" +
                                    $" адрес: " + script.ScriptAddress + ", \n" +
                                    $" RepoAddress(): " + RepoAddress() + ",  RepoName: " + repoFile.RepoName + ", file.FullRelativePath: " + repoFile.FullRelativePath);
                    }
                }
                else
                {

                    // A null selection means the autocomplete was cleared, so every script field
                    // and the info text are emptied.
                    repoFile = null;
                    script.ScriptName = string.Empty;
                    script.ScriptAddress = string.Empty;
                    script.ScriptContent = string.Empty;
                    script.RepoName = string.Empty;
                    fileInfo = string.Empty;
                }
                // A fresh choice or a clear resets the missing-file flag that OnParametersSetAsync
                // may have set.
                script.NotFound = false;
            }
            else
            {
                if (session.Chummy)
                {
                    System.Console.WriteLine("OnScriptSelected: Не задан параметр script");
                }
            }
            Refresh();
            await OnParameterChanged.InvokeAsync();
        }
        /// <summary>
        /// Removes the 30-item cap and redraws the open autocomplete so the full list appears.
        /// </summary>
        private async Task HotMaxItemsReload(MudAutocomplete<FileRepoElement> autocomplete)
        {
            MaxAutocompleteItems = null;

            // The menu is closed, the component re-rendered with the cap removed, then the menu
            // reopened with the longer list.
            await autocomplete.ToggleMenuAsync();
            await RefreshAsync();
            await autocomplete.ToggleMenuAsync();
            // Scrolls to item 30, where the capped list previously ended.
            await autocomplete.ScrollToListItemAsync(30);

            Refresh();
        }

        // Arguments are disabled if there is no script, the control is read-only,
        // or neither a file address nor a script content is set
        private bool ArgsDisabled()
        {
            if (script == null) return true;
            // Both null and true count as read-only; only an explicit false allows editing the
            // arguments.
            if (scriptReadonly != false) return true;
            if (script.ScriptAddress.Empty() && script.ScriptContent.Empty())
                return true;
            return false;
        }


        /// <summary>
        /// Resets local selection state and the parameter object but neither refreshes nor notifies
        /// the parent.
        /// </summary>
        private void ClearScript()
        {
            if (script != null)
            {
                repoFile = null;
                fileInfo = string.Empty;
                script.Clear();
            }
        }
        /// <summary>
        /// Loads the start of the repository file into session.area.Text, capped by ReadFirstLines
        /// with 500 and a truncation notice, and returns a URL under api/text for the current user
        /// from which that text is served.
        /// </summary>
        private string OpenScript(FileRepoElement repoFile)
        {
            string path = fileRepoSrv.GetFilePath(repoFile.FullName, repoFile.RepoName);
            string fileContent = CommonFunc.ReadFirstLines(path, 500, "!!!!!Текст скрипта показан не полностью...");
            session.area.Text = fileContent;
            return $"{navigator.BaseUri}api/text/{session.Username}/{30000}";
        }

        /// <summary>
        /// Скачать файл скрипта из репозитория
        /// </summary>
        /// <param name="repoFile"></param>
        /// <returns></returns>
        private async Task DownloadScript(FileRepoElement repoFile)
        {
            // The repository path is resolved on the server and checked before opening, so a
            // missing file gives an error message instead of an exception.
            string path = fileRepoSrv.GetFilePath(repoFile.FullName, repoFile.RepoName);
            if (File.Exists(path))
            {
                string filename = Path.GetFileName(path);
                try
                {
                    using var fileStream = File.OpenRead(path ?? "");
                    // The stream is handed to the browser-side downloadFileFromStream function;
                    // both usings dispose the stream after the JS call finishes.
                    using var streamRef = new DotNetStreamReference(stream: fileStream);
                    await JS.InvokeVoidAsyncIgnoreErrors("downloadFileFromStream", filename, streamRef);
                }
                catch (Exception ex)
                {
                    Snackbar.Add("Ошибка при загрузке файла " + path + ": " + ex.Message, Severity.Error);
                }
            }
            else
            {
                Snackbar.Add("Файл не найден или недоступен: " + path, Severity.Error);
            }
        }

        /// <summary>
        /// Results are ordered by relative path so the autocomplete list is stable.
        /// </summary>
        private async Task<IEnumerable<FileRepoElement>> SearchScript(string value, CancellationToken token)
        {
            // Null or empty input queries the service with an empty string, which lists scripts
            // without a filter.
            if (string.IsNullOrEmpty(value))
                return (await fileRepoSrv.GetLinuxScripts(""))
                .OrderBy(u => u.FullRelativePath);

            return (await fileRepoSrv.GetLinuxScripts(value)).OrderBy(u => u.FullRelativePath);
        }

        /// <summary>
        /// Upload path for the File source: the browser file's text becomes ScriptContent and its
        /// name becomes ScriptName on the RunScriptParameter passed as `parameter`.
        /// </summary>
        private async void UploadFiles(IBrowserFile file, object parameter)
        {
            // 15360 bytes is 15 × 1024; a 15360-byte file is accepted, a 15361-byte one is
            // rejected with a message.
            if (file.Size > 15360) // Максимальный разрешенный размер файла - 15 Кб
            {
                Snackbar.Add("Размер файла превышает максимально допустимое значение (15 Кб)", Severity.Error);
                return;
            }
            // The stream limit of 512000 is larger than any file that passed the size check above,
            // so reading never hits it.
            using var fs = file.OpenReadStream(512000);

            using var sr = new StreamReader(fs);

            string content = await sr.ReadToEndAsync();
            // Записываем параметры в контрол
            if (parameter is RunScriptParameter param)
            {

                param.ScriptName = file.Name;

                param.ScriptContent = content;
                Refresh();
            }
            await OnParameterChanged.InvokeAsync();
        }

        /// <summary>
        /// Creates the logger when a factory is present and then renders once.
        /// </summary>
        protected override async void OnInitialized()
        {
            logger = loggerFactory?.CreateLogger<LinuxScript>();
            await base.OnInitializedAsync();
            Refresh();
        }

        public override void Dispose()
        {
            base.Dispose();
        }

        /// <summary>
        /// Rebuilds fileInfo from the current parameters; with an address it also re-resolves the
        /// repository file so the view matches what the parent stored.
        /// </summary>
        protected override async Task OnParametersSetAsync()
        {
            base.OnParametersSet();
            fileInfo = "";
            if (script != null)
            {
                fileInfo = script.ScriptName;
                if (!string.IsNullOrEmpty(script.ScriptAddress))
                {

                    var (pureRepoName, relativePath, fileSize) = ConsoleFileRepo.GetRelativePathFromAddress(script.ScriptAddress);
                    fileInfo = "Файл " + relativePath;
                    if (!pureRepoName.Empty())
                    {
                        fileInfo += ", " + pureRepoName;
                        // A non-empty repo name in the address means the script comes from the
                        // repository, so the source is forced to File.
                        script.Source = SCRIPT_SOURCE.File;
                    }

                    if (fileRepoSrv != null)
                    {
                        var suitFiles = await fileRepoSrv.GetFile(pureRepoName, relativePath);
                        // The first match becomes the selection and supplies the display name; no
                        // match marks the script as not found.
                        if (suitFiles != null && suitFiles.Count() > 0)
                        {
                            repoFile = suitFiles.First();
                            script.ScriptName = repoFile.Name;
                        }
                        else
                            script.NotFound = true;
                    }
                }
            }
            Refresh();
        }
    }
}
