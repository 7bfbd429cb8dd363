/*
 * Blazor dialog component that shows a server-side log file in one of two modes. In the normal
 * mode it is given a file path: it either runs MSILogParser over the file (when the task's command
 * type ends in "_W") or reads the file's first lines, and it offers download and view buttons. In
 * the ForLogLoad mode it starts empty and lets the user upload a .log or .txt file. The upload is
 * saved under a per-user temp folder, becomes LogFilePath and is parsed right away. The render
 * tree is built by hand, and the flags and strings set by the loading methods decide what gets
 * drawn.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using System.Text;
using Welletec.GARVANEX.Common;
using Welletec.GARVANEX.Console.Data;
using Microsoft.JSInterop;
using Welletec.MSILogParser;
using MudBlazor;

namespace Welletec.GARVANEX.Console.Components
{
    public class LogFileDialog : ComponentPlus
    {
        /// <summary>
        /// Set only when a non-empty LogFilePath does not exist on disk; it stops any further
        /// reading in OnInitializedAsync.
        /// </summary>
        private bool FileNotFound { get; set; } = false;
        /// <summary>
        /// Chooses between the parser output view and the plain first-lines view, both when loading
        /// and when rendering.
        /// </summary>
        private bool WindowsLog { get; set; } = false;
        private string LogAnalytics { get; set; } = string.Empty;
        private string LogAnalyticsError { get; set; } = string.Empty;
        /// <summary>
        /// True only while the parser runs, so the content area shows a spinner in place of the
        /// text.
        /// </summary>
        private bool GetAnalyticsProcessed { get; set; } = false;
        /// <summary>
        /// Holds at most the first 100 lines of the file, filled by ReadShortContent.
        /// </summary>
        private string ShortContent { get; set; } = string.Empty;

        [Parameter]
        public string LogFilePath { get; set; } = string.Empty;


        [Parameter]
        public TaskCompleteInfo? LogTaskInfo { get; set; } = null;

        [Parameter]
        public bool ForLogLoad { get; set; } = false;

        [Inject]
        private NavigationManager navigator { get; set; } = null!;
        [Inject]
        private IJSRuntime JS { get; set; } = null!;

        protected override async Task OnInitializedAsync()
        {
            // Any null link in the chain, from a null LogTaskInfo down to the command type, makes
            // the flag false and not an exception.
            WindowsLog = LogTaskInfo?.TaskInfo?.CommandType?.ToString()?.EndsWith("_W") ?? false;
            // In upload mode no path has been given yet, so the file checks are skipped and the
            // dialog waits for UploadLog.
            if (ForLogLoad)
            {
                await base.OnInitializedAsync();
                return;
            }
            if (string.IsNullOrEmpty(LogFilePath))
            {
                // The error text is appended, not assigned. In the WindowsLog case GetLogAnalytics
                // clears it again and puts its own "not found" message in its place, because
                // File.Exists on an empty path is false.
                LogAnalyticsError += $"Диалог не получил имя файла";
            }
            else if (!File.Exists(LogFilePath))
            {
                FileNotFound = true;
                LogAnalyticsError += $"\nПроизошла ошибка при попытке сохранить полученный файл";
            }
            // An empty path leaves FileNotFound false, so this block still runs for it. The
            // non-empty check below keeps ReadShortContent from opening an empty path.
            if (!FileNotFound)
            {
                if (WindowsLog)
                {
                    await GetLogAnalytics();
                }
                else if (!string.IsNullOrEmpty(LogFilePath))
                {
                    await ReadShortContent();
                }
            }
            await base.OnInitializedAsync();
        }

        private async Task UploadLog(IBrowserFile? file)
        {
            // 153600 bytes is 150 × 1024, the 150 KB named in the message; the check happens
            // before anything is written to disk.
            if (file!.Size > 153600)
            {
                Snackbar.Add("Размер файла превышает максимально допустимое значение (150 Кб)", Severity.Error);
            }
            else
            {
                (string, string) tmpDirCreate = await CommonFunc.CreateCombinePath(CommonData.TempPath, "download");
                // If the "download" subfolder cannot be made (empty Item1), files go straight
                // under the temp root, and a per-user subfolder is still made inside it.
                string tmpFolder = tmpDirCreate.Item1.Empty() ? CommonData.TempPath : tmpDirCreate.Item1;
                (string, string) combineRes = await CommonFunc.CreateCombinePath(tmpFolder, session.Username);
                tmpFolder = combineRes.Item1;
                if (tmpFolder.Empty())
                {
                    Snackbar.Add("Не удается создать папку для временного хранения загружаемых файлов", Severity.Error);
                }
                else
                {
                    // Path.GetFileName drops any directory parts from the browser-supplied name.
                    // FileMode.Create overwrites an earlier upload with the same name in this
                    // user's folder.
                    string filePath = Path.Combine(tmpFolder, Path.GetFileName(file.Name));
                    // The 512,000-byte stream limit is above the 153,600-byte check, so any file
                    // that passed that check can be read in full.
                    using (Stream stream = file.OpenReadStream(maxAllowedSize: 512_000))
                    {
                        using (FileStream fileStream = new(filePath, FileMode.Create, FileAccess.Write))
                        {
                            await stream.CopyToAsync(fileStream);
                        }
                    }
                    // LogFilePath is replaced only after the file is confirmed on disk. The view
                    // button then targets the uploaded copy on the next render.
                    if (File.Exists(filePath))
                    {
                        LogFilePath = filePath;
                        await GetLogAnalytics();
                    }
                    // Redraws so the new LogFilePath brings up the view button; GetLogAnalytics
                    // has already refreshed once for its own state.
                    Refresh("", false);
                }
            }
        }
        public async Task GetLogAnalytics()
        {
            // Both strings are cleared first, so each run shows only this run's result or error.
            LogAnalytics = string.Empty;
            LogAnalyticsError = string.Empty;
            if (File.Exists(LogFilePath))
            {
                GetAnalyticsProcessed = true;
                // Awaited before parsing so the spinner is actually drawn while ParsingFileAsync
                // runs.
                await RefreshAsync("", false);
                try
                {
                    MSILogParser.MSILogParser logParser = new();
                    string res = await logParser.ParsingFileAsync(LogFilePath);
                    // An empty parser result is turned into a readable "no error description"
                    // message, so the text area is not left blank.
                    if (res.Empty())
                    {
                        LogAnalytics = $"Текст LOG-файла не содержит описания ошибки";
                    }
                    else
                    {
                        LogAnalytics = res;
                    }
                }
                catch (Exception e)
                {
                    // Every exception from creating the parser or parsing is caught here, so the
                    // method always goes on to reset GetAnalyticsProcessed below.
                    LogAnalyticsError = $"Не удалось создать объект MSILogParser: {e.Message}";
                }
            }
            else
            {
                LogAnalyticsError = $"Не найден LOG-файл {LogFilePath}";
            }
            // Runs on every path, including a missing file, so the spinner never stays on.
            GetAnalyticsProcessed = false;
            Refresh("", false);
        }

        public async Task DownloadFileAsync()
        {
            if (File.Exists(LogFilePath))
            {
                // Only the bare file name is sent to the browser as the download name.
                string filename = Path.GetFileName(LogFilePath);
                try
                {
                    FileStream fileStream = File.OpenRead(LogFilePath ?? "");
                    using DotNetStreamReference streamRef = new(stream: fileStream);
                    // Hands the stream to the JavaScript function "downloadFileFromStream" by
                    // reference; errors from the JS call are ignored by this extension method.
                    await JS.InvokeVoidAsyncIgnoreErrors("downloadFileFromStream", filename, streamRef);
                }
                catch (Exception e)
                {
                    // Failures opening the file are reported as a snackbar error and not rethrown.
                    Snackbar.Add($"Ошибка при загрузке файла {LogFilePath}: {e.Message}", Severity.Error);
                }
            }
            else
            {
                Snackbar.Add($"Файл не найден или недоступен: {LogFilePath}", Severity.Error);
            }
        }

        private async Task ReadShortContent()
        {
            string? line;
            ShortContent = string.Empty;
            StringBuilder sb = new StringBuilder();
            using StreamReader reader = new StreamReader(LogFilePath);
            for (int i = 0; i < 100; i++)
            {
                if ((line = await reader.ReadLineAsync()) == null)
                {
                    break;
                }
                // AppendLine adds the environment newline after each line, so the text keeps one
                // line per row inside the pre element.
                sb.AppendLine(line);
            }
            ShortContent = sb.ToString();
            Refresh("", false);
        }

        private string LogFileURL(int maxLength = 0)
        {
            // Both kinds of separator become '|' so the whole path fits in one URL segment:
            // "C:\logs\a.log" gives "C:|logs|a.log".
            string f = LogFilePath.Replace("\\", "|").Replace("/", "|");
            if (maxLength == 0)
            {
                // With maxLength 0 the URL has no length segment, e.g. BaseUri +
                // "api/logfile/C:|logs|a.log".
                return navigator.BaseUri + "api/logfile/" + f;
            }
            else
            {
                // A warning is logged only for the length-limited form, and only when the
                // inherited logger is set.
                if (logger != null)
                {
                    CommonData.LogWarning(logger, "Загрузка в браузер " + LogFilePath);
                }
                // With maxLength 30000 the example becomes BaseUri +
                // "api/logfile/C:|logs|a.log/30000".
                return $"{navigator.BaseUri}api/logfile/{f}/{maxLength}";
            }
        }

        /// <summary>
        /// Sequence numbers are fixed literals, each used once across this method and the two
        /// fragment builders. The diffing step matches frames by them, so a new frame needs a new
        /// number, not a reused one.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MudItem>(0);
            builder.AddAttribute(1, "ChildContent", (RenderFragment)(itemBuilder =>
            {
                itemBuilder.OpenComponent<MudDialog>(2);
                itemBuilder.AddComponentParameter(3, "Style", "width:100%;overflow-y:hidden;");
                itemBuilder.AddComponentParameter(4, "Class", "mud-dialog-width-lg");
                // Both dialog sections are passed as method groups cast to RenderFragment, so they
                // are rebuilt from the current field values on every render.
                itemBuilder.AddAttribute(5, "DialogContent", (RenderFragment)BuildDialogContent);
                itemBuilder.AddAttribute(32, "DialogActions", (RenderFragment)BuildDialogActions);
                itemBuilder.CloseComponent();
            }));
            builder.CloseComponent();
        }

        private void BuildDialogContent(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MudPaper>(6);
            builder.AddComponentParameter(7, "Outlined", true);
            builder.AddComponentParameter(8, "Class", "pt-1");
            builder.AddComponentParameter(9, "Style", "background-color:black;border:#a7a7a7 0.063rem solid;overflow-y:auto;overflow-x:auto;");
            builder.AddAttribute(10, "ChildContent", (RenderFragment)(paperBuilder =>
            {
                // While parsing, the spinner and "Расшифровка.." text take the place of the log
                // text completely.
                if (GetAnalyticsProcessed)
                {
                    paperBuilder.OpenComponent<MudProgressCircular>(11);
                    paperBuilder.AddComponentParameter(12, "Class", "ms-n1");
                    paperBuilder.AddComponentParameter(13, "Size", Size.Medium);
                    paperBuilder.AddComponentParameter(14, "Color", Color.Default);
                    paperBuilder.AddComponentParameter(15, "Indeterminate", true);
                    paperBuilder.CloseComponent();
                    paperBuilder.AddMarkupContent(16, "\n\t\t\t\t\t");
                    paperBuilder.OpenComponent<MudText>(17);
                    paperBuilder.AddComponentParameter(18, "Class", "pl-2");
                    paperBuilder.AddComponentParameter(19, "Typo", Typo.body2);
                    paperBuilder.AddAttribute(20, "ChildContent", (RenderFragment)(textBuilder =>
                    {
                        textBuilder.AddMarkupContent(21, "Расшифровка..");
                    }));
                    paperBuilder.CloseComponent();
                }
                else
                {
                    paperBuilder.OpenElement(22, "pre");
                    paperBuilder.AddAttribute(23, "class", "ma-0");
                    paperBuilder.AddAttribute(24, "style", "height:400px;width:100%;word-break:break-all;overflow-wrap:break-word; font-size:medium; box-sizing:inherit;color:aqua; background-color:black;");
                    // Parser output and its red bold error line appear only in WindowsLog mode.
                    // Otherwise only ShortContent is shown, and any text in LogAnalyticsError is
                    // not rendered.
                    if (WindowsLog)
                    {
                        paperBuilder.AddContent(25, LogAnalytics);
                        // The error span comes after LogAnalytics inside the same pre, so a
                        // partial result and an error can both be seen.
                        if (!LogAnalyticsError.Empty())
                        {
                            paperBuilder.OpenElement(26, "span");
                            paperBuilder.AddAttribute(27, "style", "color:red");
                            paperBuilder.AddAttribute(28, "class", "pt-0 pb-0");
                            paperBuilder.OpenElement(29, "b");
                            paperBuilder.AddContent(30, LogAnalyticsError);
                            paperBuilder.CloseElement();
                            paperBuilder.CloseElement();
                        }
                    }
                    else
                    {
                        paperBuilder.AddContent(31, ShortContent);
                    }
                    paperBuilder.CloseElement();
                }
            }));
            builder.CloseComponent();
        }

        private void BuildDialogActions(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MudItem>(33);
            builder.AddComponentParameter(34, "xs", 12);
            builder.AddComponentParameter(35, "Class", "pb-3 d-flex justify-content-evenly");
            builder.AddAttribute(36, "ChildContent", (RenderFragment)(itemBuilder =>
            {
                itemBuilder.OpenComponent<MudStack>(37);
                itemBuilder.AddComponentParameter(38, "Row", true);
                itemBuilder.AddAttribute(39, "ChildContent", (RenderFragment)(stackBuilder =>
                {
                    // Upload mode gets a file picker limited to .log and .txt; normal mode gets a
                    // button that calls DownloadFileAsync.
                    if (ForLogLoad)
                    {
                        stackBuilder.OpenComponent<MudFileUpload<IBrowserFile>>(40);
                        // The callback passes the picked file to UploadLog, which does the size
                        // check and saving.
                        stackBuilder.AddComponentParameter(41, "FilesChanged", EventCallback.Factory.Create<IBrowserFile>(this, file => UploadLog(file)));
                        stackBuilder.AddComponentParameter(42, "Accept", ".log, .txt");
                        stackBuilder.AddAttribute(43, "ActivatorContent", (RenderFragment)(activatorBuilder =>
                        {
                            activatorBuilder.OpenComponent<MudButton>(44);
                            activatorBuilder.AddComponentParameter(45, "StartIcon", "i-xs i-document-download");
                            activatorBuilder.AddComponentParameter(46, "Variant", Variant.Outlined);
                            activatorBuilder.AddComponentParameter(47, "Color", Color.Info);
                            activatorBuilder.AddComponentParameter(48, "Style", "text-transform:none;");
                            activatorBuilder.AddComponentParameter(49, "DropShadow", false);
                            activatorBuilder.AddAttribute(50, "ChildContent", (RenderFragment)(buttonBuilder =>
                            {
                                buttonBuilder.AddMarkupContent(51, "Загрузить LOG-файл");
                            }));
                            activatorBuilder.CloseComponent();
                        }));
                        stackBuilder.CloseComponent();
                    }
                    else
                    {
                        stackBuilder.OpenComponent<MudButton>(52);
                        stackBuilder.AddComponentParameter(53, "StartIcon", "i-xs i-document-download");
                        stackBuilder.AddComponentParameter(54, "Variant", Variant.Outlined);
                        stackBuilder.AddComponentParameter(55, "Color", Color.Info);
                        stackBuilder.AddComponentParameter(56, "Style", "text-transform:none;");
                        stackBuilder.AddComponentParameter(57, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, DownloadFileAsync));
                        stackBuilder.AddComponentParameter(58, "DropShadow", false);
                        stackBuilder.AddAttribute(59, "ChildContent", (RenderFragment)(buttonBuilder =>
                        {
                            buttonBuilder.AddMarkupContent(60, "Скачать LOG-файл");
                        }));
                        stackBuilder.CloseComponent();
                    }
                    // The view button appears only once a path is known. In upload mode that is
                    // after a successful UploadLog.
                    if (!string.IsNullOrEmpty(LogFilePath))
                    {
                        stackBuilder.OpenComponent<MudButton>(61);
                        // The StartIcon value is raw SVG path markup given directly to MudButton,
                        // in place of the CSS icon class names used by the other buttons.
                        stackBuilder.AddComponentParameter(62, "StartIcon", "<path d=\"M0 0h24v24H0V0z\" fill=\"none\"/><path d=\"M18 19H6c-.55 0-1-.45-1-1V6c0-.55.45-1 1-1h5c.55 0 1-.45 1-1s-.45-1-1-1H5c-1.11 0-2 .9-2 2v14c0 1.1.9 2 2 2h14c1.1 0 2-.9 2-2v-6c0-.55-.45-1-1-1s-1 .45-1 1v5c0 .55-.45 1-1 1zM14 4c0 .55.45 1 1 1h2.59l-9.13 9.13c-.39.39-.39 1.02 0 1.41.39.39 1.02.39 1.41 0L19 6.41V9c0 .55.45 1 1 1s1-.45 1-1V4c0-.55-.45-1-1-1h-5c-.55 0-1 .45-1 1z\"/>");
                        // Opens the length-limited URL (30000) in a new browser tab through the
                        // api/logfile route.
                        stackBuilder.AddComponentParameter(63, "Href", LogFileURL(30000));
                        stackBuilder.AddComponentParameter(64, "Target", "_blank");
                        stackBuilder.AddComponentParameter(65, "Variant", Variant.Outlined);
                        stackBuilder.AddComponentParameter(66, "Color", Color.Info);
                        stackBuilder.AddComponentParameter(67, "DropShadow", false);
                        stackBuilder.AddComponentParameter(68, "Style", "text-transform:none;");
                        stackBuilder.AddAttribute(69, "ChildContent", (RenderFragment)(buttonBuilder =>
                        {
                            buttonBuilder.AddMarkupContent(70, "Просмотр");
                        }));
                        stackBuilder.CloseComponent();
                    }
                }));
                itemBuilder.CloseComponent();
            }));
            builder.CloseComponent();
        }

    }
}
