/*
 * Shows the result of one task run on one host in a MudBlazor dialog whose markup is built by hand
 * in BuildRenderTree. OnParametersSet loads the task record by hostId and taskId, and the
 * composite task when there is one. It then splits the raw output into shown text, hidden
 * developer details and a remote log-file path. Clicking that path runs LoadLog, which picks a
 * local temp file and spawns a DownloadActor. The result comes back later through
 * OnDownloadNotify, which then opens LogFileDialog on the file. The download flags and the copied
 * flag are shared state that the render helpers read to disable links and swap icons.
 */
using Welletec.GARVANEX.Common;
using Welletec.GARVANEX.Console.ConsoleCommon;
using Welletec.GARVANEX.Console.Data;
using Welletec.GARVANEX.Grpc;
using Welletec.GARVANEX.PGSQL;
using Grpc.Net.Client;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Logging;
using Microsoft.JSInterop;
using MudBlazor;
using Proto;
using Proto.Remote;
using System.Text;
using System.Text.RegularExpressions;

namespace Welletec.GARVANEX.Console.Components
{
    public class TaskResultDialog : ComponentPlus, IDisposable
    {
        /// <summary>
        /// Supplied by the enclosing MudBlazor dialog host. Submit and Cancel close the dialog
        /// through it, so the component only works when opened with IDialogService.
        /// </summary>
        [CascadingParameter]
        IMudDialogInstance MudDialog { get; set; }

        /// <summary>
        /// Both hostId and taskId must be above zero, or OnParametersSet loads nothing and the
        /// dialog shows the empty default taskInfo.
        /// </summary>
        [Parameter]
        public int hostId { get; set; }

        [Parameter]
        public int taskId { get; set; }

        /// <summary>
        /// Prefix for the local file name of a downloaded log. LoadLog builds
        /// "{shortInfo}-{taskId}.log" from it.
        /// </summary>
        [Parameter]
        public string shortInfo { get; set; } = string.Empty;

        #region Inject
        [Inject]
        private IJSRuntime JS { get; set; } = null;

        [Inject]
        ClipboardService clipboard { get; set; } = null;

        [Inject]
        NavigationManager navigator { get; set; } = null;

        [Inject]
        AgentNotificator agentNotificator { get; set; } = null;

        [Inject]
        HttpClient http { get; set; } = null;

        [Inject]
        IDialogService DialogService { get; set; } = null;

        /// <summary>
        /// Subscribes the same handler to the injected agentNotificator instance and to the
        /// AgentlyNotificator event, so a download result raised on either one reaches this dialog.
        /// </summary>
        protected override void OnInitialized()
        {
            logger = loggerFactory?.CreateLogger<TaskResultDialog>();
            agentNotificator.SomeNotify += OnDownloadNotify;
            AgentlyNotificator.SomeNotify += OnDownloadNotify;
        }

        /// <summary>
        /// Removes both subscriptions that OnInitialized added. Without this, the notifiers would
        /// keep a reference to a closed dialog and keep calling Refresh on it.
        /// </summary>
        public override void Dispose()
        {
            base.Dispose();
            agentNotificator.SomeNotify -= OnDownloadNotify;
            AgentlyNotificator.SomeNotify -= OnDownloadNotify;
        }

        #endregion

        string fileAddress { get; set; } = string.Empty;
        /// <summary>
        /// Output text after the markers are removed and log lines are relabelled. The raw text
        /// stays in taskInfo.Result.Output, which the copy button and OutputURL use.
        /// </summary>
        string Output { get; set; } = string.Empty;
        /// <summary>
        /// Remote log-file path taken from the output. An empty value hides the log link and makes
        /// LoadLog refuse to download.
        /// </summary>
        string Log { get; set; } = string.Empty;
        /// <summary>
        /// Text found between the §ST§ markers. It is shown only after the developer-information
        /// link is clicked.
        /// </summary>
        string ExceptionInfo = string.Empty;

        /// <summary>
        /// Stays null unless the task belongs to a composite. BuildDialogContent shows
        /// CompositeSweepView only when it is set.
        /// </summary>
        CompositeTask CompositeTask { get; set; }
        bool ExeptionInfoVisible { get; set; } = false;

        /// <summary>
        /// True from the moment a download is requested until the finish or error notification
        /// arrives. While it is set, the log links are disabled and a spinner is shown.
        /// </summary>
        bool downloadProcessing { get; set; } = false;
        bool downloadFinish { get; set; } = false;
        /// <summary>
        /// Remote path being fetched. It is cleared again when the download ends.
        /// </summary>
        string downloadLogFilePath { get; set; } = string.Empty;
        /// <summary>
        /// Local destination chosen by LoadLog. OnDownloadNotify reads it to open the finished
        /// file.
        /// </summary>
        string downloadPath { get; set; } = string.Empty;
        string downloadError { get; set; } = string.Empty;
        long MaxBrowseSize = 102400;//100 * 1024
        long downloadSize { get; set; } = 0;
        string HostName { get; set; } = string.Empty;

        /// <summary>
        /// Switches the copy button icon to a check mark for about two seconds after a successful
        /// copy.
        /// </summary>
        bool copied { get; set; } = false;

        /// <summary>
        /// Starts as an empty object rather than null, so the render helpers can read it before or
        /// without a successful lookup. They still dereference its TaskInfo and Result members.
        /// </summary>
        TaskCompleteInfo taskInfo = new TaskCompleteInfo();

        /// <summary>
        /// Step number of this task within its composite, passed to CompositeSweepView. It is 0
        /// when no matching step is found.
        /// </summary>
        int CurrentStepNum { get; set; } = 0;

        /// <summary>
        /// Runs on every parameter set, so each time it queries the database again and re-parses
        /// the output. The host name is looked up even when no task record was found.
        /// </summary>
        protected override void OnParametersSet()
        {
            if (hostId > 0 && taskId > 0)
            {
                // Filtered by host and task id, with other filters null or empty. Only the first
                // returned record is used.
                List<TaskCompleteInfo> listDescr = new HostGetter(session.pgEngine).GetHostTaskInfo(hostId: hostId, null, "", null, taskId: taskId);
                if (listDescr != null && listDescr.Count() > 0)
                {
                    taskInfo = listDescr[0];
                    // A positive CompositeId marks the task as one step of a composite task.
                    if(taskInfo.TaskInfo.CompositeId > 0)
                    {
                        // The connection is opened only to check that the database is reachable.
                        // It is disposed by the using block right after the composite lookup.
                        using (ConnectionResult conn = session.pgEngine.GetConnection("TaskResultDialog"))
                        {
                            if (!conn.IsSuccess)
                                Snackbar.Add("Не удалось получить подключение к БД  и получить информацию о составном здании", Severity.Error);                                
                            else
                            {
                                CompositeTask = CompositeInfo.GetCompositeTask(taskId);
                                // Finds the step whose TaskId equals this task. If no step
                                // matches, or the step has no TaskInfo, the step number falls back
                                // to 0.
                                CurrentStepNum = CompositeTask.Steps.Find(step => step.TaskId == taskId)?.TaskInfo?.CompositeStepNum ?? 0;
                            }
                        }
                    }
                    Output = taskInfo.Result.Output;

                    // First pass: cut out the developer section. Example: "abc§ST§err§ST§def" has
                    // firstIndex 3 and a tag length of 4. The second tag is found at 10, so
                    // ExceptionInfo is Substring(7, 3) = "err". secondIndex becomes 14, and
                    // Remove(3, 11) leaves "abcdef".
                    string input = Output;
                    string openTag = "§ST§";
                    int tagLength = openTag.Length;
                    int firstIndex = input.IndexOf(openTag);

                    if (firstIndex >= 0)
                    {
                        // The search starts one character past the first tag so that the first tag
                        // is not found again.
                        int secondIndex = input.IndexOf(openTag, firstIndex + 1);

                        if (secondIndex >= 0)
                        {
                            ExceptionInfo = input.Substring(firstIndex + tagLength, secondIndex - (firstIndex + tagLength));
                            secondIndex += tagLength;
                            input = input.Remove(firstIndex, secondIndex - firstIndex);
                        }
                        else
                        {
                            // With no closing marker, everything after the opening marker is
                            // developer text, and it is cut from the shown output up to the end.
                            ExceptionInfo = input.Substring(firstIndex + tagLength);
                            input = input.Remove(firstIndex);
                        }
                    }

                    // Second pass, entered only when the remaining text mentions ".log" somewhere.
                    // Only the lines that contain ".log" are rewritten.
                    if (input.Contains(".log"))
                    {
                        openTag = "§LF§";
                        tagLength = openTag.Length;
                        // Splits on CRLF, CR or LF. Lines are rejoined with AppendLine, so the
                        // result uses the platform newline and ends with a trailing newline.
                        string[] lines = Regex.Split(input, "\r\n|\r|\n");
                        StringBuilder sb = new StringBuilder();
                        foreach (string line in lines)
                        {
                            string processedLine = line;
                            if (line.Contains(".log"))
                            {
                                openTag = "§LF§";
                                tagLength = openTag.Length;
                                // A log path is expected between §LF§ markers on the line. If
                                // there are none, "###" markers are tried instead.
                                firstIndex = line.IndexOf(openTag);
                                if (firstIndex < 0)
                                {
                                    openTag = "###";
                                    tagLength = openTag.Length;
                                    firstIndex = line.IndexOf(openTag);
                                }

                                if (firstIndex >= 0)
                                {
                                    int substringStart = firstIndex + tagLength;
                                    // Example: "run §LF§C:\t\a.log§LF§ ok" has the tag at 4 and
                                    // substringStart 8. The closing tag is at 18, so Log becomes
                                    // "C:\t\a.log". Without a closing tag, the rest of the line is
                                    // taken.
                                    int secondIndex = line.IndexOf(openTag, substringStart);

                                    if (secondIndex >= 0)
                                    {
                                        // Log is overwritten for each matching line, so the last
                                        // line that carries a marked path decides which file
                                        // LoadLog downloads.
                                        this.Log = line.Substring(substringStart, secondIndex - substringStart);
                                    }
                                    else
                                    {
                                        this.Log = line.Substring(substringStart);
                                    }

                                    // Every marker on the line is removed, and the "log file"
                                    // label is inserted where the first marker was. This works
                                    // because nothing before firstIndex changed.
                                    processedLine = line.Replace(openTag, "");
                                    processedLine = processedLine.Insert(firstIndex, "Лог-файл: ");
                                }
                            }
                            sb.AppendLine(processedLine);
                        }

                        input = sb.ToString();
                    }
                    Output = input;
                }
                // The host name is shown on the properties tab. It is fetched even when the task
                // lookup returned nothing.
                HostName = session.area.hostList.GetHostName(hostId);
            }
            // A refresh is requested after the load, so the fields filled in here are shown.
            Refresh();
        }

        /// <summary>
        /// Maps the numeric result type to the label shown in the output header. Example: 2 gives
        /// "Exception". Any value other than 1, 2 or 3 gives "??".
        /// </summary>
        string GetResultType(int Type)
        {
            string result;
            switch (Type)
            {
                case 1:
                    result = "Script";
                    break;
                case 2:
                    result = "Exception";
                    break;
                case 3:
                    result = "Log";
                    break;
                default:
                    result = "??";
                    break;
            }

            return result;
        }

        private Stream GetFileStream(string path)
        {
            return File.OpenRead(path ?? "");
        }

        /// <summary>
        /// Opens the log dialog with no file path and ForLogLoad set to true, leaving it to
        /// LogFileDialog to obtain a log itself.
        /// </summary>
        private async Task AnotherLog()
        {
            await OpenLogFileDialog("", true);
        }

        /// <summary>
        /// Starts an asynchronous log download. It returns once the actor is spawned, and the
        /// outcome arrives later through OnDownloadNotify.
        /// </summary>
        private async Task LoadLog()
        {
            if (taskInfo != null)
            {
                // On a Unix session a bundled test log under the web root is used. A five-second
                // wait imitates a download before the log is analysed directly, without contacting
                // any agent.
                if (session.AsUnix)
                {
                    // Для отладки получения лога в стенде Linux
                    downloadError = string.Empty;

                    string logFilePath = Path.Combine(CommonData.WebRootPath, "test", "testlog.log");

                    if (!File.Exists(logFilePath))
                    {
                        Snackbar.Add("Не найден тестовый лог-файл", Severity.Error);
                        return;
                    }

                    // The flags are set and rendered before the wait, so the spinner is visible
                    // during the delay.
                    downloadProcessing = true;
                    downloadFinish=false;
                    await RefreshAsync();

                    await Task.Delay(5000);

                    downloadProcessing = false;
                    downloadFinish = true;

                    await GetLogAnalytics(logFilePath);
                    return;
                }

                if (string.IsNullOrEmpty(Log))
                {
                    Snackbar.Add("Не удается найти путь к лог-файлу", Severity.Error);
                    return;
                }

                // The agent name identifies the actor-system target for the download. An empty
                // result means the host is unknown, and the else branch reports the missing host
                // id.
                string agentFullName = session.pgEngine.GetAgentNameByHostID(hostId);
                if (!string.IsNullOrEmpty(agentFullName))
                {
                    int versionMajor = workSpace.AppVersion.Major;

                    // The buffer folder is specific to each user:
                    // TempPath/personal/{username}/getlog. An empty combined path means it could
                    // not be created, and the download is abandoned.
                    var logDirCreate = await CommonFunc.CreateCombinePath(CommonData.TempPath, "personal", session.Username, "getlog");
                    if (logDirCreate.combined.Empty())
                    {
                        Snackbar.Add("Не удалось создать буферный каталог " + Path.Combine(CommonData.TempPath, "personal", session.Username, "getlog") + " ", Severity.Normal);
                        return;
                    }
                    string LogDir = logDirCreate.combined;

                    int idx = 0;
                    // Chooses a free destination. If "{shortInfo}-{taskId}.log" exists it is
                    // deleted. If deletion throws, for example because the file is locked, "_1",
                    // "_2" and so on are tried until a name is free or deletable. Example:
                    // "build-42.log" is locked, so "build-42_1.log" is used.
                    string localFileName = Path.Combine(LogDir, shortInfo + "-" + taskId);
                    string localFilePath = localFileName + ".log";
                    while (File.Exists(localFilePath))
                    {
                        try
                        {
                            File.Delete(localFilePath);
                        }
                        catch
                        {
                            localFilePath = $"{localFileName}_{++idx}.log";
                            continue;
                        }

                        // Reached only after a successful delete, so the loop stops on a path that
                        // no longer exists.
                        break;
                    }

                    // The state is set before spawning the actor, so a fast finish notification
                    // cannot be overwritten by these assignments.
                    downloadError = string.Empty;
                    downloadLogFilePath = Log;
                    downloadPath = localFilePath;
                    downloadProcessing = true;
                    downloadFinish = false;
                    var n = $"Запрошен у агента {agentFullName} файл {downloadLogFilePath}. Файл назначения: {downloadPath}";
                    CommonData.ConsoleInfo(n, LogLevel.Information);
                    // A short pause before Refresh gives the snackbar and disabled link a chance
                    // to render before the spawn.
                    await Task.Delay(100);
                    Refresh();

                    // Spawned on the console's actor root. The actor receives agentNotificator,
                    // which is how it reports LOG_DOWNLOAD_FINISH or LOG_DOWNLOAD_ERROR back to
                    // OnDownloadNotify.
                    Program._console.Spawn(Props.FromProducer(() => new DownloadActor(agentFullName, Log, localFilePath, agentNotificator)));
                }
                else
                {
                    Snackbar.Add($"Компьютер ID {hostId} не найден в БД", Severity.Error);
                }
            }
        }

        /// <summary>
        /// Being an event handler, it is async void, so the raising notifier does not wait for the
        /// log dialog. It reacts to any DataEventArgs with a download event from a non-null sender,
        /// whichever download raised it. Other events only trigger a Refresh.
        /// </summary>
        public async void OnDownloadNotify(object sender, EventArgs eArgs)
        {
            if (eArgs is DataEventArgs args && args != null && sender != null)
            {
                if (args.InternalEvent == INTERNAL_EVENT.LOG_DOWNLOAD_FINISH)
                {
                    // On finish, the flags are reset and the file at downloadPath, which LoadLog
                    // chose, is opened for analysis.
                    downloadProcessing = false;
                    downloadFinish = true;
                    downloadError = string.Empty;
                    downloadLogFilePath = string.Empty;
                    await GetLogAnalytics(downloadPath);

                }
                else if (args.InternalEvent == INTERNAL_EVENT.LOG_DOWNLOAD_ERROR)
                {
                    downloadProcessing = false;
                    downloadFinish = true;
                    // EventData is kept as text in downloadError. A snackbar shows it only when it
                    // is a string, and otherwise shows a generic error message.
                    downloadError = $"{args.EventData}";
                    downloadLogFilePath = string.Empty;
                    if (args.EventData is string msg)
                    {
                        Snackbar.Add(msg, Severity.Error);
                    }
                    else
                    {
                        Snackbar.Add("Неизвестная ошибка", Severity.Error);
                    }
                }
                Refresh();
            }
        }

        /// <summary>
        /// Opens the analysis dialog only when the file exists locally. Otherwise the missing path
        /// is reported. A refresh follows in both cases, so the cleared flags are rendered.
        /// </summary>
        public async Task GetLogAnalytics(string logFilePath)
        {
            if (File.Exists(logFilePath))
            {
                await OpenLogFileDialog(logFilePath);
            }
            else
            {
                Snackbar.Add($"Не найден LOG-файл " + logFilePath, Severity.Error);
            }

            Refresh();
        }

        /// <summary>
        /// Title choice: a CommandType whose name ends in "_W" gets the "log decoding" title, and
        /// any other type or a missing type gets the "task execution log" title.
        /// </summary>
        private async Task OpenLogFileDialog(string logFilePath, bool loadLog = false)
        {
            DialogParameters parameters = new DialogParameters();
            parameters.Add("LogFilePath", logFilePath);
            parameters.Add("LogTaskInfo", taskInfo);
            parameters.Add("ForLogLoad", loadLog);

            DialogOptions options = new DialogOptions { CloseButton = true };
            bool windowsLog = taskInfo?.TaskInfo?.CommandType?.ToString()?.EndsWith("_W") ?? false;
            // Wrapped in InvokeAsync because this is reached from notifier callbacks that may run
            // off the renderer's dispatcher. Showing a dialog has to happen on the component's
            // sync context.
            await InvokeAsync(() => DialogService.ShowAsync<LogFileDialog>(windowsLog ? "Расшифровка LOG-файла" : "Log-файл выполнения задания", parameters, options));
        }

        /// <summary>
        /// Has a side effect: it stores the raw output, with both marker kinds stripped, into
        /// session.area.Text. The returned URL only carries the user name and length limit, so the
        /// text API is expected to read the text from the session. Because it is called while
        /// rendering, the text is refreshed on every render.
        /// </summary>
        private string OutputURL(int maxLength = 0)
        {
            session.area.Text = taskInfo.Result.Output.Replace("§ST§", "").Replace("§LF§", "");
            return $"{navigator.BaseUri}api/text/{session.Username}/{maxLength}";
        }

        /// <summary>
        /// Copies the raw output, markers included, not the processed Output. Success is signalled
        /// by the service returning "ok" in any letter case, and anything else is shown truncated
        /// to 30 characters and logged.
        /// </summary>
        private async Task CopyToClipboard()
        {
            copied = false;
            try
            {
                string copiedText = await clipboard.WriteTextAsync(taskInfo.Result.Output);
                if (copiedText.Equals("ok", StringComparison.InvariantCultureIgnoreCase))
                {
                    copied = true;
                    await RefreshAsync();
                    // Keeps the check icon for two seconds. After that, copied is reset on every
                    // path, success, failure or exception, and the view is refreshed.
                    await Task.Delay(2000);
                }
                else
                {
                    Snackbar.Add($"Не удается скопировать текст в буфер: {copiedText.Left(30)}. См. лог-файл.", Severity.Error);
                    CommonData.LogErrorPlus($"CopyToClipboard.Error: {copiedText}");
                }
            }
            catch
            {
                Snackbar.Add("Не удается скопировать текст в буфер", Severity.Error);
            }

            copied = false;
            Refresh();
        }

        /// <summary>
        /// OK closes the dialog with a true result. No other action button is rendered.
        /// </summary>
        void Submit() => MudDialog.Close(DialogResult.Ok(true));

        void Cancel() => MudDialog.Cancel();

        /// <summary>
        /// The markup is written by hand. Sequence numbers are fixed literals, so Blazor's diff can
        /// match frames between renders. They are unique across the helpers, which is why some are
        /// out of order, for example 272 for DialogActions.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MudItem>(0);
            builder.AddAttribute(1, "ChildContent", (RenderFragment)(itemBuilder =>
            {
                itemBuilder.OpenComponent<MudDialog>(2);
                itemBuilder.AddComponentParameter(3, "Class", "pa-0");
                itemBuilder.AddComponentParameter(4, "Style", "width:800px; height:650px;");
                itemBuilder.AddAttribute(5, "DialogContent", (RenderFragment)BuildDialogContent);
                itemBuilder.AddAttribute(272, "DialogActions", (RenderFragment)BuildDialogActions);
                itemBuilder.CloseComponent();
            }));
            builder.CloseComponent();
        }

        /// <summary>
        /// The tab set is always shown. The composite step view is added below it only when
        /// OnParametersSet loaded a CompositeTask.
        /// </summary>
        private void BuildDialogContent(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MudStack>(6);
            builder.AddComponentParameter(7, "Row", false);
            builder.AddAttribute(8, "ChildContent", (RenderFragment)(stackBuilder =>
            {
                stackBuilder.OpenComponent<MudItem>(9);
                stackBuilder.AddComponentParameter(10, "xs", 12);
                stackBuilder.AddComponentParameter(11, "Class", "align-content-start pb-2");
                stackBuilder.AddAttribute(12, "ChildContent", (RenderFragment)BuildTabs);
                stackBuilder.CloseComponent();

                if (CompositeTask != null)
                {
                    stackBuilder.OpenComponent<CompositeSweepView>(268);
                    stackBuilder.AddComponentParameter(269, "CurrentStepNum", CurrentStepNum);
                    stackBuilder.AddComponentParameter(270, "HostId", hostId);
                    stackBuilder.AddComponentParameter(271, "TaskId", taskId);
                    stackBuilder.CloseComponent();
                }
            }));
            builder.CloseComponent();
        }

        /// <summary>
        /// The output and properties tabs are always present. The parameters tab, showing the raw
        /// task parameters, is added only in a development workspace.
        /// </summary>
        private void BuildTabs(RenderTreeBuilder builder)
        {
            if (taskInfo == null)
                return;

            builder.OpenComponent<MudTabs>(13);
            builder.AddComponentParameter(14, "Elevation", 1);
            builder.AddComponentParameter(15, "Rounded", true);
            builder.AddComponentParameter(16, "ApplyEffectsToContainer", true);
            builder.AddComponentParameter(17, "PanelClass", "pa-4");
            builder.AddComponentParameter(18, "Color", Color.Default);
            builder.AddAttribute(19, "ChildContent", (RenderFragment)(tabsBuilder =>
            {
                tabsBuilder.OpenComponent<MudTabPanel>(20);
                tabsBuilder.AddComponentParameter(21, "Text", "Вывод");
                tabsBuilder.AddComponentParameter(22, "Style", "text-transform:none;");
                tabsBuilder.AddAttribute(23, "ChildContent", (RenderFragment)BuildOutputTab);
                tabsBuilder.CloseComponent();

                tabsBuilder.OpenComponent<MudTabPanel>(150);
                tabsBuilder.AddComponentParameter(151, "Text", "Свойства");
                tabsBuilder.AddComponentParameter(152, "Style", "text-transform:none;");
                tabsBuilder.AddAttribute(153, "ChildContent", (RenderFragment)BuildPropertiesTab);
                tabsBuilder.CloseComponent();

                if (workSpace.IsDevelopment)
                {
                    tabsBuilder.OpenComponent<MudTabPanel>(254);
                    tabsBuilder.AddComponentParameter(255, "Text", "Параметры");
                    tabsBuilder.AddComponentParameter(256, "Style", "text-transform:none");
                    tabsBuilder.AddAttribute(257, "ChildContent", (RenderFragment)BuildParametersTab);
                    tabsBuilder.CloseComponent();
                }
            }));
            builder.CloseComponent();
        }

        /// <summary>
        /// Stacks five rows from top to bottom: status code with its text, status time, the output
        /// header with buttons, the scrollable output box, and the log links.
        /// </summary>
        private void BuildOutputTab(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MudStack>(24);
            builder.AddComponentParameter(25, "Row", false);
            builder.AddAttribute(26, "ChildContent", (RenderFragment)(outputBuilder =>
            {
                outputBuilder.OpenComponent<MudStack>(27);
                outputBuilder.AddComponentParameter(28, "Row", true);
                outputBuilder.AddAttribute(29, "ChildContent", (RenderFragment)(statusBuilder =>
                {
                    statusBuilder.OpenComponent<MudText>(30);
                    statusBuilder.AddComponentParameter(31, "Color", Color.Info);
                    statusBuilder.AddAttribute(32, "ChildContent", (RenderFragment)(textBuilder => textBuilder.AddMarkupContent(33, "Статус: ")));
                    statusBuilder.CloseComponent();

                    statusBuilder.OpenComponent<MudText>(35);
                    statusBuilder.AddAttribute(36, "ChildContent", (RenderFragment)(textBuilder =>
                    {
                        // Shows the numeric status followed by its readable form in parentheses.
                        textBuilder.AddContent(37, taskInfo.Result.Status);
                        textBuilder.AddContent(38, " (");
                        textBuilder.AddContent(39, taskInfo.GetStatusString());
                        textBuilder.AddContent(40, ") ");
                    }));
                    statusBuilder.CloseComponent();
                }));
                outputBuilder.CloseComponent();

                outputBuilder.OpenComponent<MudStack>(42);
                outputBuilder.AddComponentParameter(43, "Row", true);
                outputBuilder.AddAttribute(44, "ChildContent", (RenderFragment)BuildStatusDate);
                outputBuilder.CloseComponent();

                outputBuilder.OpenComponent<MudStack>(53);
                outputBuilder.AddComponentParameter(54, "Row", true);
                outputBuilder.AddComponentParameter(55, "Class", "justify-content-between");
                outputBuilder.AddAttribute(56, "ChildContent", (RenderFragment)BuildOutputHeader);
                outputBuilder.CloseComponent();

                outputBuilder.OpenComponent<MudPaper>(97);
                outputBuilder.AddComponentParameter(98, "Class", "d-flex pa-2");
                outputBuilder.AddComponentParameter(99, "Style", "max-height:300px; border:#a7a7a7 0.063rem solid; overflow:auto;");
                outputBuilder.AddComponentParameter(100, "Elevation", 0);
                outputBuilder.AddAttribute(101, "ChildContent", (RenderFragment)BuildOutputText);
                outputBuilder.CloseComponent();

                outputBuilder.OpenComponent<MudStack>(117);
                outputBuilder.AddComponentParameter(118, "Row", true);
                outputBuilder.AddAttribute(119, "ChildContent", (RenderFragment)BuildLogLinks);
                outputBuilder.CloseComponent();
            }));
            builder.CloseComponent();
        }

        /// <summary>
        /// The label is always shown. The time value appears only when the result has a StatusAt,
        /// formatted as "yyyy-MM-dd HH:mm".
        /// </summary>
        private void BuildStatusDate(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MudText>(45);
            builder.AddComponentParameter(46, "Color", Color.Info);
            builder.AddAttribute(47, "ChildContent", (RenderFragment)(textBuilder => textBuilder.AddMarkupContent(48, "Дата/время обновления статуса: ")));
            builder.CloseComponent();

            if (taskInfo?.Result?.StatusAt != null)
            {
                builder.OpenComponent<MudText>(49);
                builder.AddAttribute(50, "ChildContent", (RenderFragment)(textBuilder => textBuilder.AddContent(51, taskInfo.Result.StatusAt.Value.ToString("yyyy-MM-dd HH:mm"))));
                builder.CloseComponent();
            }
        }

        private void BuildOutputHeader(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MudItem>(57);
            builder.AddAttribute(58, "ChildContent", (RenderFragment)(itemBuilder =>
            {
                itemBuilder.OpenComponent<MudText>(59);
                itemBuilder.AddComponentParameter(60, "Color", Color.Info);
                itemBuilder.AddComponentParameter(61, "Style", "white-space:nowrap;");
                itemBuilder.AddAttribute(62, "ChildContent", (RenderFragment)(textBuilder =>
                {
                    textBuilder.AddMarkupContent(63, "Вывод (");
                    // The result type label comes from GetResultType, so unknown types show "??".
                    textBuilder.AddContent(64, GetResultType(taskInfo.Result.Type));
                    textBuilder.AddContent(65, "): ");
                }));
                itemBuilder.CloseComponent();
            }));
            builder.CloseComponent();

            builder.OpenComponent<MudStack>(67);
            builder.AddComponentParameter(68, "Row", true);
            builder.AddComponentParameter(69, "Class", "justify-content-end");
            builder.AddAttribute(70, "ChildContent", (RenderFragment)(buttonsBuilder =>
            {
                buttonsBuilder.OpenComponent<MudTooltip>(71);
                buttonsBuilder.AddComponentParameter(72, "Text", "Скопировать в буфер");
                buttonsBuilder.AddComponentParameter(73, "Arrow", true);
                buttonsBuilder.AddComponentParameter(74, "Placement", Placement.Right);
                buttonsBuilder.AddAttribute(75, "ChildContent", (RenderFragment)(tooltipBuilder =>
                {
                    tooltipBuilder.OpenComponent<MudIconButton>(76);
                    tooltipBuilder.AddComponentParameter(77, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, CopyToClipboard));
                    tooltipBuilder.AddComponentParameter(78, "Variant", Variant.Filled);
                    tooltipBuilder.AddComponentParameter(79, "Size", Size.Small);
                    tooltipBuilder.AddComponentParameter(80, "Color", Color.Info);
                    tooltipBuilder.AddComponentParameter(81, "DropShadow", false);
                    // The icon follows the copied flag, which CopyToClipboard sets and resets
                    // around its delay.
                    tooltipBuilder.AddComponentParameter(82, "Icon", copied ? Icons.Material.Filled.Check : Icons.Material.Filled.ContentCopy);
                    tooltipBuilder.CloseComponent();
                }));
                buttonsBuilder.CloseComponent();

                // The open-in-new-tab button appears only when there is processed output. Its link
                // calls OutputURL with a 25000-character limit.
                if (Output.Length > 0)
                {
                    buttonsBuilder.OpenComponent<MudTooltip>(83);
                    buttonsBuilder.AddComponentParameter(84, "Text", "Открыть в отдельной вкладке");
                    buttonsBuilder.AddComponentParameter(85, "Arrow", true);
                    buttonsBuilder.AddComponentParameter(86, "Placement", Placement.Right);
                    buttonsBuilder.AddAttribute(87, "ChildContent", (RenderFragment)(tooltipBuilder =>
                    {
                        tooltipBuilder.OpenComponent<MudIconButton>(88);
                        tooltipBuilder.AddComponentParameter(89, "Variant", Variant.Filled);
                        tooltipBuilder.AddComponentParameter(90, "Size", Size.Small);
                        tooltipBuilder.AddComponentParameter(91, "Color", Color.Info);
                        tooltipBuilder.AddComponentParameter(92, "Icon", Icons.Material.Filled.OpenInNew);
                        tooltipBuilder.AddComponentParameter(93, "DropShadow", false);
                        tooltipBuilder.AddComponentParameter(94, "Href", OutputURL(25000));
                        tooltipBuilder.AddComponentParameter(95, "Target", "_blank");
                        tooltipBuilder.CloseComponent();
                    }));
                    buttonsBuilder.CloseComponent();
                }
            }));
            builder.CloseComponent();
        }

        private void BuildOutputText(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MudStack>(102);
            builder.AddComponentParameter(103, "Row", false);
            builder.AddAttribute(104, "ChildContent", (RenderFragment)(stackBuilder =>
            {
                stackBuilder.OpenComponent<MudItem>(105);
                stackBuilder.AddComponentParameter(106, "Class", "mr-4");
                stackBuilder.AddAttribute(107, "ChildContent", (RenderFragment)(itemBuilder =>
                {
                    itemBuilder.OpenElement(108, "pre");
                    itemBuilder.AddContent(109, Output);
                    // The developer link is rendered inside the same pre element as the output,
                    // right after it, and only when §ST§ text was found. Each click toggles the
                    // hidden block.
                    if (!ExceptionInfo.Empty())
                    {
                        itemBuilder.OpenComponent<MudLink>(110);
                        itemBuilder.AddComponentParameter(111, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () =>
                        {
                            ExeptionInfoVisible = !ExeptionInfoVisible;
                            Refresh();
                        }));
                        itemBuilder.AddAttribute(112, "ChildContent", (RenderFragment)(linkBuilder => linkBuilder.AddMarkupContent(113, "Информация для разработчика")));
                        itemBuilder.CloseComponent();

                        if (ExeptionInfoVisible)
                        {
                            itemBuilder.OpenElement(114, "pre");
                            itemBuilder.AddContent(115, ExceptionInfo);
                            itemBuilder.CloseElement();
                        }
                    }
                    itemBuilder.CloseElement();
                }));
                stackBuilder.CloseComponent();
            }));
            builder.CloseComponent();
        }

        private void BuildLogLinks(RenderTreeBuilder builder)
        {
            // The link text is the remote log path itself. Clicking it starts LoadLog, and it is
            // disabled while a download is running so that downloads do not overlap.
            if (!Log.Empty())
            {
                builder.OpenComponent<MudStack>(120);
                builder.AddComponentParameter(121, "Row", true);
                builder.AddAttribute(122, "ChildContent", (RenderFragment)(logBuilder =>
                {
                    logBuilder.OpenComponent<MudText>(123);
                    logBuilder.AddComponentParameter(124, "Color", Color.Info);
                    logBuilder.AddAttribute(125, "ChildContent", (RenderFragment)(textBuilder => textBuilder.AddMarkupContent(126, "Лог-файл: ")));
                    logBuilder.CloseComponent();

                    logBuilder.OpenComponent<MudLink>(128);
                    logBuilder.AddComponentParameter(129, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, LoadLog));
                    logBuilder.AddComponentParameter(130, "Disabled", downloadProcessing);
                    logBuilder.AddAttribute(131, "ChildContent", (RenderFragment)(linkBuilder => linkBuilder.AddContent(132, Log)));
                    logBuilder.CloseComponent();

                    if (downloadProcessing)
                    {
                        logBuilder.OpenComponent<MudProgressCircular>(133);
                        logBuilder.AddComponentParameter(134, "Class", "ms-n1");
                        logBuilder.AddComponentParameter(135, "Size", Size.Small);
                        logBuilder.AddComponentParameter(136, "Color", Color.Default);
                        logBuilder.AddComponentParameter(137, "Indeterminate", true);
                        logBuilder.CloseComponent();

                        logBuilder.OpenComponent<MudText>(139);
                        logBuilder.AddComponentParameter(140, "Class", "pl-2");
                        logBuilder.AddComponentParameter(141, "Typo", Typo.body2);
                        logBuilder.AddAttribute(142, "ChildContent", (RenderFragment)(textBuilder => textBuilder.AddMarkupContent(143, "Загрузка..")));
                        logBuilder.CloseComponent();
                    }
                }));
                builder.CloseComponent();
            }

            // The extra "Another LOG" entry is offered in development or when session.Chummy is
            // set. It shares the download-in-progress disabling.
            if (workSpace.IsDevelopment || session.Chummy)
            {
                builder.OpenComponent<MudLink>(144);
                builder.AddComponentParameter(145, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, AnotherLog));
                builder.AddComponentParameter(146, "Disabled", downloadProcessing);
                builder.AddAttribute(147, "ChildContent", (RenderFragment)(linkBuilder => linkBuilder.AddContent(148, "Another LOG")));
                builder.CloseComponent();
            }
        }

        private void BuildPropertiesTab(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MudPaper>(154);
            builder.AddComponentParameter(155, "Class", "d-flex");
            builder.AddComponentParameter(156, "Style", "max-height:370px; overflow: auto;width:100%;");
            builder.AddComponentParameter(157, "Elevation", 0);
            builder.AddAttribute(158, "ChildContent", (RenderFragment)(paperBuilder =>
            {
                paperBuilder.OpenComponent<MudItem>(159);
                paperBuilder.AddComponentParameter(160, "xs", 12);
                paperBuilder.AddAttribute(161, "ChildContent", (RenderFragment)(itemBuilder =>
                {
                    itemBuilder.OpenComponent<MudStack>(162);
                    itemBuilder.AddComponentParameter(163, "Row", false);
                    itemBuilder.AddAttribute(164, "ChildContent", (RenderFragment)(rowsBuilder =>
                    {
                        // Each row is produced by AddPropertyRow with the same sequence numbers,
                        // which Blazor accepts for repeated sibling blocks, much as it does inside
                        // a loop.
                        AddPropertyRow(rowsBuilder, "Номер задания:", taskInfo.TaskInfo.TaskID);
                        AddPropertyRow(rowsBuilder, "Название задания:", taskInfo.TaskInfo.Displayname);
                        AddPropertyRow(rowsBuilder, "Наименование пк:", HostName);
                        AddPropertyRow(rowsBuilder, "Дата/время запуска:", taskInfo.TaskInfo.StartAt.ToString("g"));
                        AddPropertyRow(rowsBuilder, "Автор:", taskInfo.TaskInfo.AdminName);
                        // The command type is cast to Enum so that the ToName extension can render
                        // its display name.
                        AddPropertyRow(rowsBuilder, "Тип:", ((Enum)taskInfo.TaskInfo.CommandType).ToName());

                        rowsBuilder.OpenComponent<MudStack>(225);
                        rowsBuilder.AddComponentParameter(226, "Row", true);
                        rowsBuilder.AddAttribute(227, "ChildContent", (RenderFragment)(rowBuilder =>
                        {
                            rowBuilder.OpenComponent<MudText>(228);
                            rowBuilder.AddComponentParameter(229, "Color", Color.Info);
                            rowBuilder.AddAttribute(230, "ChildContent", (RenderFragment)(textBuilder => textBuilder.AddMarkupContent(231, "Описание:")));
                            rowBuilder.CloseComponent();

                            rowBuilder.OpenComponent<MudTextField<string>>(245);
                            rowBuilder.AddComponentParameter(246, "Class", "px-4 pb-4");
                            rowBuilder.AddComponentParameter(247, "Style", "width:100%; font-size: 0.85rem; border-radius:1.875rem;");
                            // The field is read-only. Its ValueChanged callback only updates the
                            // in-memory taskInfo and re-renders, and nothing here saves the
                            // change.
                            rowBuilder.AddComponentParameter(248, "ReadOnly", true);
                            rowBuilder.AddComponentParameter(249, "Variant", Variant.Outlined);
                            rowBuilder.AddComponentParameter(250, "Lines", 6);
                            rowBuilder.AddComponentParameter(251, "Adornment", Adornment.Start);
                            rowBuilder.AddComponentParameter(252, "Value", taskInfo.TaskInfo.Comments);
                            rowBuilder.AddComponentParameter(253, "ValueChanged", EventCallback.Factory.Create<string>(this, (string e) =>
                            {
                                taskInfo.TaskInfo.Comments = e;
                                Refresh();
                            }));
                            rowBuilder.CloseComponent();
                        }));
                        rowsBuilder.CloseComponent();
                    }));
                    itemBuilder.CloseComponent();
                }));
                paperBuilder.CloseComponent();
            }));
            builder.CloseComponent();
        }

        /// <summary>
        /// The label is added as raw markup while the value is added as plain text. Callers pass
        /// fixed literals for labels, and the value's ToString is what gets shown.
        /// </summary>
        private static void AddPropertyRow(RenderTreeBuilder builder, string label, object value)
        {
            builder.OpenComponent<MudStack>(165);
            builder.AddComponentParameter(166, "Row", true);
            builder.AddAttribute(167, "ChildContent", (RenderFragment)(rowBuilder =>
            {
                rowBuilder.OpenComponent<MudText>(168);
                rowBuilder.AddComponentParameter(169, "Color", Color.Info);
                rowBuilder.AddAttribute(170, "ChildContent", (RenderFragment)(textBuilder => textBuilder.AddMarkupContent(171, label)));
                rowBuilder.CloseComponent();

                rowBuilder.OpenComponent<MudText>(173);
                rowBuilder.AddAttribute(174, "ChildContent", (RenderFragment)(textBuilder => textBuilder.AddContent(175, value)));
                rowBuilder.CloseComponent();
            }));
            builder.CloseComponent();
        }

        /// <summary>
        /// Shows the task parameters as preformatted text in a scrollable, bordered box capped at
        /// 420px.
        /// </summary>
        private void BuildParametersTab(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MudPaper>(258);
            builder.AddComponentParameter(259, "Class", "d-flex pa-2");
            builder.AddComponentParameter(260, "Style", "max-height:420px; border:#a7a7a7 0.063rem solid; overflow:auto");
            builder.AddComponentParameter(261, "Elevation", 0);
            builder.AddAttribute(262, "ChildContent", (RenderFragment)(paperBuilder =>
            {
                paperBuilder.OpenComponent<MudItem>(263);
                paperBuilder.AddComponentParameter(264, "Class", "mr-4");
                paperBuilder.AddAttribute(265, "ChildContent", (RenderFragment)(itemBuilder =>
                {
                    itemBuilder.OpenElement(266, "pre");
                    itemBuilder.AddContent(267, taskInfo.TaskInfo.Parameters);
                    itemBuilder.CloseElement();
                }));
                paperBuilder.CloseComponent();
            }));
            builder.CloseComponent();
        }

        /// <summary>
        /// Renders the single OK button that closes the dialog through Submit.
        /// </summary>
        private void BuildDialogActions(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MudButton>(273);
            builder.AddComponentParameter(274, "Class", "mr-4 mb-4");
            builder.AddComponentParameter(275, "Variant", Variant.Filled);
            builder.AddComponentParameter(276, "Color", Color.Info);
            builder.AddComponentParameter(277, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, Submit));
            builder.AddComponentParameter(278, "DropShadow", false);
            builder.AddAttribute(279, "ChildContent", (RenderFragment)(buttonBuilder => buttonBuilder.AddContent(280, "OK")));
            builder.CloseComponent();
        }
    }
}
