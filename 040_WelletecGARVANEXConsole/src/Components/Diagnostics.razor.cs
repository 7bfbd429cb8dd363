using Process = System.Diagnostics.Process;
using Welletec.GARVANEX.Common;
using Welletec.GARVANEX.Console.Communication;
using Welletec.GARVANEX.Console.Data;
using Welletec.GARVANEX.Grpc;
using Grpc.Core;
using Grpc.Net.Client;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Logging;
using Microsoft.JSInterop;
using MudBlazor;
using MudBlazor.Services;
using Npgsql;
using Proto;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace Welletec.GARVANEX.Console.Components
{
    /// <summary>
    /// The page answers the route in this attribute and uses members it does not declare, such as
    /// Refresh, RefreshAsync, Snackbar, logger, loggerFactory, workSpace and Communicator. These
    /// come from ComponentPlus or its surroundings, so this class only changes fields and asks for
    /// a redraw.
    /// </summary>
    [Route("/console/diagnostics")]
    public class Diagnostics : Data.ComponentPlus
    {
        /// <summary>
        /// Full paths of the latest stack and GC dump results for each process. BuildRenderTree
        /// shows a download link only for a non-empty value. A capture that runs and fails stores
        /// the empty string, which hides the earlier link.
        /// </summary>
        private string _consoleStackFile = "";
        private string _monitorStackFile = "";
        private string _consoleDumpFile = "";
        private string _monitorDumpFile = "";
        /// <summary>
        /// Text reports made from the .gcdump files by ConvertGcDumpToText. A value here stays
        /// empty when conversion failed, even though the binary dump path above is set.
        /// </summary>
        private string _consoleDumpTextFile = "";
        private string _monitorDumpTextFile = "";
        /// <summary>
        /// State of the repeated monitor collection. The processing flag stays true from Start
        /// until the monitor's answer arrives, and the path list holds the files that answer names.
        /// The count and interval are sent as the request Description and default to 3 snapshots
        /// every 1 unit, which the page labels as minutes.
        /// </summary>
        private bool _monitorDiagnosticProcessing { get; set; } = false;
        private List<string> _monitorDiagnosticFilePath { get; set; } = new();
        private int _monitorDiagnosticMaxCollect { get; set; } = 3;
        private int _monitorDiagnosticCollectInterval { get; set; } = 1;
        private bool _consoleDiagnosticProcessing { get; set; } = false;
        private List<string> _consoleDiagnosticFilePath { get; set; } = new();
        private int _consoleDiagnosticMaxCollect { get; set; } = 3;
        private int _consoleDiagnosticCollectInterval { get; set; } = 1;
        /// <summary>
        /// One busy flag per button, each driving the spinner beside it. Every handler clears its
        /// flag in a finally block, so an exception during a capture still removes the spinner.
        /// </summary>
        private bool _consoleStackProcessing { get; set; }
        private bool _monitorStackProcessing { get; set; }
        private bool _consoleDumpProcessing { get; set; }
        private bool _monitorDumpProcessing { get; set; }
        private bool _loading { get; set; } = false;
        private bool _diagostics { get; set; } = false;
        /// <summary>
        /// Starts with one free slot, so the four stack and dump handlers run one at a time, for
        /// the console and the monitor alike. A second click waits at WaitAsync until the running
        /// capture releases the slot; it does not fail.
        /// </summary>
        private SemaphoreSlim _diagnosticsSemaphore = new(1);
        /// <summary>
        /// Locks the console level selector while SetLogLevel runs. The monitor flag locks the
        /// monitor selector and shows its spinner until an actor callback clears it.
        /// </summary>
        private bool _logLevelProcessed { get; set; } = false;
        private bool _monitorLogLevelProcessed { get; set; } = false;
        /// <summary>
        /// Serialises SetLogLevel, so two quick selections never edit the NLog rules at the same
        /// time.
        /// </summary>
        private SemaphoreSlim _logLevelSemaphore = new(1);
        private SemaphoreSlim _monitorLogLevelSemaphore = new(1);
        /// <summary>
        /// Options shared by both level selectors. The list holds four defaults from
        /// OnInitializedAsync plus any console or monitor level found outside them, each appended
        /// at the end when discovered. Nothing is ever removed, so the list only grows while the
        /// page lives.
        /// </summary>
        private List<NLog.LogLevel> suitLevels = new();
        /// <summary>
        /// A null value means the level is unknown. For the monitor this is also the state after a
        /// failed query, and the selector then shows no value.
        /// </summary>
        private NLog.LogLevel _currentLogLevel { get;  set; } = null;
        private NLog.LogLevel _currentMonitorLogLevel { get;  set; } = null;
        NLog.LogLevel[] allLevels = new NLog.LogLevel[7] { NLog.LogLevel.Trace, NLog.LogLevel.Debug, NLog.LogLevel.Info, NLog.LogLevel.Warn, NLog.LogLevel.Error, NLog.LogLevel.Fatal, NLog.LogLevel.Off };
        /// <summary>
        /// Breadcrumb trail drawn at the top of the page: a home icon entry and the disabled entry
        /// for this page.
        /// </summary>
        List<BreadcrumbItem> _items = new List<BreadcrumbItem>
        {
            new BreadcrumbItem("", href: "#", disabled: false, icon: "i-xl i-home-2"),
            new BreadcrumbItem("Диагностика", href: null, disabled: true)
        };
        /// <summary>
        /// JavaScript runtime, used only to pass a stream to the browser's downloadFileFromStream
        /// function, both by Load and by DownloadMetricsFromUrl.
        /// </summary>
        [Inject]
        private IJSRuntime js { get; set; } = null;
        protected override async Task OnInitializedAsync()
        {
            // loggerFactory may be null, in which case logger stays null. Every later use in this
            // class goes through logger?., so logging is then simply skipped.
            logger = loggerFactory?.CreateLogger<Diagnostics>();
            _currentLogLevel = GetLogLevel();
            System.Console.WriteLine($"Current level: {_currentLogLevel}");
            // Default selector choices. A current level outside them is appended after them; for
            // example, a prefixed rule at Debug gives Trace, Info, Warn, Error, Debug, and Fatal
            // or Off would be added the same way.
            suitLevels.Add(NLog.LogLevel.Trace);
            suitLevels.Add(NLog.LogLevel.Info);
            suitLevels.Add(NLog.LogLevel.Warn);
            suitLevels.Add(NLog.LogLevel.Error);
            if(_currentLogLevel != null)
            {
                if (!suitLevels.Contains(_currentLogLevel))
                {
                    suitLevels.Add(_currentLogLevel);
                }
            }
            // Asks the monitor for its level before subscribing to events. When the monitor is not
            // running, no request is sent and the monitor level stays null until a status change
            // reaches OnMonitorStatusNotify.
            await GetMonitorLogLevel();
            // Both handlers are removed again in Dispose. Otherwise the workspace and notifier
            // would keep calling into a page that is gone.
            workSpace.MonitorStatusChangedNotify += OnMonitorStatusNotify;
            MonitorNotificator.CommonMessageNotify += OnMonitorCommonMessage;
            Refresh();
        }

        public override void Dispose()
        {
            // Base cleanup runs first. The unsubscriptions and releases follow inside a try whose
            // empty catch keeps any failure there from escaping Dispose.
            base.Dispose();
            try
            {
                workSpace.MonitorStatusChangedNotify -= OnMonitorStatusNotify;
                MonitorNotificator.CommonMessageNotify -= OnMonitorCommonMessage;
                _diagnosticsSemaphore.Release();
                _logLevelSemaphore.Release();
                _monitorLogLevelSemaphore.Release();
            }
            catch { }
        }

        /// <summary>
        /// Event handlers must match the void delegate signature, hence async void. On each monitor
        /// status change the handler re-queries the monitor level, which sends a request only when
        /// the monitor is now running. It then redraws, so the monitor buttons pick up the new
        /// MonitorStatus.
        /// </summary>
        private async void OnMonitorStatusNotify(object? sender, EventArgs eArgs)
        {
            await GetMonitorLogLevel();
            Refresh("OnMonitorStatusNotify");
        }

        /// <summary>
        /// Returns Off when NLog has no configuration. Otherwise it returns the first enabled level
        /// of the first rule whose pattern starts with "Welletec.GARVANEX.". Failing that, it returns the
        /// first level of the last rule that has any levels, or null when no rule has levels.
        /// Example: rules "*" at Info+ and "Welletec.GARVANEX.*" at Debug+ give Debug; a single "*" rule
        /// at Warn+ gives Warn.
        /// </summary>
        private NLog.LogLevel GetLogLevel()
        {
            var config = NLog.LogManager.Configuration;

            if(config == null) return NLog.LogLevel.Off;
            NLog.LogLevel result = null;
            foreach (var rule in config.LoggingRules)
            {
                if(rule.Levels != null && rule.Levels.Count > 0)
                {
                    result = rule.Levels[0];
                    if (rule.LoggerNamePattern.StartsWith("Welletec.GARVANEX."))
                    {
                        var level = rule.Levels[0];
                        return level;
                    }
                }
            }
            // Only the fallback path reaches this point, so only a level from a non-prefixed rule
            // is added to the options here. The early return for a prefixed rule leaves suitLevels
            // untouched.
            if(result != null && !suitLevels.Contains(result))
            {
                suitLevels.Add(result);
            }
            return result;
        }

        private async Task SetLogLevel(NLog.LogLevel level)
        {
            // Waits for any earlier change to finish. The release in finally also runs after the
            // early return for a missing configuration, so the semaphore is never left taken.
            await _logLevelSemaphore.WaitAsync();
            try
            {
                _logLevelProcessed = true;
                var config = NLog.LogManager.Configuration;
                // Without a configuration there are no rules to edit. The method only reports
                // this, and the finally block still unlocks the selector.
                if (config == null)
                {
                    Snackbar.Add("Не удалось изменить уровень логирования. LogManager.Configuration = Null",Severity.Error);
                    return;
                }
                foreach (var rule in config.LoggingRules)
                {
                    // Only rules whose logger name pattern begins with "Welletec.GARVANEX." are changed,
                    // each to the range from the chosen level up to Fatal. Rules for other loggers
                    // keep their own levels.
                    if (rule.LoggerNamePattern.StartsWith("Welletec.GARVANEX."))
                        rule.SetLoggingLevels(level, NLog.LogLevel.Fatal);
                }
                // Applies the edited rules to loggers that already exist. Without this call,
                // loggers created before the change would keep their old thresholds.
                NLog.LogManager.ReconfigExistingLoggers();
                // One test line is written per level right after the change, so the log shows
                // which of them pass the new threshold. For example, at Warn the trace line is
                // dropped while the warning and error lines appear.
                logger?.LogTrace("Trace test Diagnostics");
                logger?.LogInfo("Info test Diagnostics");
                logger?.LogWarning("Warning test Diagnostics");
                logger?.LogError("Error test Diagnostics");

                // Re-reads the level from the rules instead of trusting the selected value, so the
                // selector shows what NLog actually holds. When no rule carries the product
                // prefix, this falls back as GetLogLevel describes.
                _currentLogLevel = GetLogLevel();
            }
            finally
            {
                // The semaphore is released before the flag is cleared and the page redrawn, so
                // the selector re-enables showing the re-read level.
                _logLevelSemaphore.Release();
                _logLevelProcessed = false;
                Refresh();
            }

        }
        
        private bool _consoleGcCollect { get; set; }
        private async Task ConsoleGcCollect()
        {
            // The flag is raised and the page refreshed before the collection, so the GC button is
            // already disabled and its spinner visible during the blocking GC.Collect call.
            _consoleGcCollect = true;
            await RefreshAsync();
            // Forces a full blocking collection in this process. The two-second delay afterwards
            // keeps the button disabled a little longer, which spaces out repeated clicks.
            GC.Collect();
            await Task.Delay(2000);
            _consoleGcCollect = false;
            Refresh();
        }

        private bool _monitorGcCollect { get; set; }
        private async Task MonitorGcCollect()
        {
            _monitorGcCollect = true;
            await RefreshAsync();
            // The request goes out only while MonitorStatus is exactly true; otherwise the flag is
            // simply cleared again. Communicator sends the message without waiting for an answer,
            // so the delay only holds the busy state for two seconds before the notice appears.
            if (workSpace.MonitorStatus == true)
            {
                var msg = new COMMON_MESSAGE()
                {
                    Sender = "console",
                    SenderAddress = "localhost",
                    MessageType = CommonMessageType.Request,
                    ContentType = "string",
                    ContentTarget = "",
                    Content = "gc_collect"
                };
                Communicator.SendCommonMessage(msg);
                await Task.Delay(2000);
                Snackbar.Add("Команда отправлена в монитор", Severity.Normal);
            }
            _monitorGcCollect = false;
            Refresh();
        }


        private async Task MonitorDiagnosticCollect(bool start)
        {

            // Old result links are dropped on both Start and Stop, so links from an earlier run
            // never appear next to a new one.
            _monitorDiagnosticFilePath = new();
            if (start)
            {
                _monitorDiagnosticProcessing = true;
                await RefreshAsync();
            }
            if (workSpace.MonitorStatus == true)
            {
                
                // ContentTarget carries the start or stop switch as "true" or "false". Description
                // carries the count and the interval joined by a comma; for example, 3 snapshots
                // every 1 minute gives "3,1". The same message type is used for Stop, with the
                // current field values.
                var msg = new COMMON_MESSAGE()
                {
                    Sender = "console",
                    SenderAddress = "localhost",
                    MessageType = CommonMessageType.Request,
                    ContentType = "string",
                    ContentTarget = start ? "true":"false",
                    Content = "diagnostics_collect",
                    Description = $"{_monitorDiagnosticMaxCollect},{_monitorDiagnosticCollectInterval}"
                };
                Communicator.SendCommonMessage(msg);
                Snackbar.Add("Команда отправлена в монитор", Severity.Normal);
            }
            // Stop clears the busy state at once. Start leaves it set until OnMonitorCommonMessage
            // receives the monitor's answer to the collection.
            if (!start)
            {
                _monitorDiagnosticProcessing = false;
            }
            Refresh();
        }

        /// <summary>
        /// The notifier passes the message itself as sender, so any sender that is not a
        /// COMMON_MESSAGE is ignored. Requests, and answers for other commands, are ignored as
        /// well.
        /// </summary>
        private void OnMonitorCommonMessage(object? sender, EventArgs eargs)
        {   
            if(sender is COMMON_MESSAGE msg)
            {
                if (msg.MessageType == CommonMessageType.Answer)
                {
                    if (msg.Content == "diagnostics_collect")
                    {
                        if (msg.ContentTarget.Yes())
                        {
                            // A positive answer lists the result files in Description, separated
                            // by commas; for example, "p1,p2" becomes two download links. Split
                            // always yields at least one element, so an empty Description becomes
                            // a single empty entry.
                            var paths = msg.Description.Split(",");
                            if(paths.Length > 0)
                            {
                                _monitorDiagnosticFilePath = paths.ToList();
                            }
                        }
                        else Snackbar.Add("Не удалось получить пакет диагностической информации монитора", Severity.Normal);
                        // Both outcomes end the busy state. Because the link list is hidden while
                        // processing, this is also what lets BuildRenderTree show the new paths.
                        _monitorDiagnosticProcessing = false;
                        Refresh();
                    }
                }
            }
        }

        private async Task SetMonitorLogLevel(NLog.LogLevel level)
        {
            // The selection is shown right away. If the actor later reports failure,
            // OnSetMonitorLevel replaces it with the monitor's real level.
            _currentMonitorLogLevel = level;
            _monitorLogLevelProcessed = true;
            await RefreshAsync();
            if (workSpace.MonitorStatus == true)
            {
                // A new SetLogLevelActor is spawned on the console's actor system for each change.
                // It receives the level name, the two numbers passed as they stand, and
                // OnSetMonitorLevel as its completion callback. When the monitor is not running,
                // no actor is spawned at all.
                Program._console.Spawn(Props.FromProducer(() => { return new SetLogLevelActor(new()
                {
                    Name = level.Name
                }, 3, 20, OnSetMonitorLevel); }));
            }
        }

        private async Task OnSetMonitorLevel(bool success, string levelName)
        {
            // On success the value set optimistically in SetMonitorLogLevel is kept and only
            // confirmed to the user.
            if (success)
            {
                Snackbar.Add($"Уровень логирования монитора изменен на {_currentMonitorLogLevel}", Severity.Normal);
            }
            else
            {
                // On failure the optimistic value is rolled back. With no level name in the
                // answer, the monitor is asked again through GetMonitorLogLevel; otherwise the
                // reported name is parsed, so "Info" restores Info in the selector.
                if (string.IsNullOrEmpty(levelName))
                {
                    await GetMonitorLogLevel();
                }
                else
                {
                    _currentMonitorLogLevel = NLog.LogLevel.FromString(levelName);
                }
                
            }
            // The monitor selector is unlocked here for both outcomes. When a re-query was started
            // above, OnGetMonitorLevel clears the flag again once that answer arrives.
            _monitorLogLevelProcessed = false;
            Refresh();
        }

        private async Task GetMonitorLogLevel()
        {
            // Acts only while the monitor is running. It locks the selector and spawns a
            // GetLogLevelActor that reports back through OnGetMonitorLevel, which unlocks it
            // again; otherwise nothing changes and the current value stays.
            if (workSpace.MonitorStatus == true)
            {
                _monitorLogLevelProcessed = true;
                await RefreshAsync();
                Program._console.Spawn(Props.FromProducer(() => {
                    return new GetLogLevelActor(3, 20, OnGetMonitorLevel);
                }));                
            }
        }

        private async Task OnGetMonitorLevel(bool success, string levelName)
        {
            // Success parses the returned name into an NLog level. A failed query leaves the
            // monitor level unknown, as null, so the selector shows no value.
            if (success)
            {
                _currentMonitorLogLevel = NLog.LogLevel.FromString(levelName);
            }
            else
            {
                _currentMonitorLogLevel = null;
            }
            // A monitor level outside the options is appended so the selector can display it.
            // Because both selectors share suitLevels, a Debug level reported by the monitor
            // becomes selectable for the console as well.
            if (_currentMonitorLogLevel != null)
            {
                if (!suitLevels.Contains(_currentMonitorLogLevel))
                {
                    suitLevels.Add(_currentMonitorLogLevel);
                }
            }
            _monitorLogLevelProcessed = false;
            Refresh();
        }

        private async Task Load(string filePath)
        {
            // Marks a download as running and refreshes the page before touching the file.
            _loading = true;
            await RefreshAsync();
            // A missing file only produces a notice. This covers a result that was removed from
            // the temp folder after its link was shown.
            if (File.Exists(filePath))
            {
                try
                {
                    // The outer try catches failures while opening the file; the inner one catches
                    // failures while streaming it to the browser. Both report the exception
                    // message in a snackbar.
                    using (var fileStream = File.OpenRead(filePath))
                    {
                        try
                        {
                            // Only the file name is sent as the download name; for example, a temp
                            // path ending in console_gcdump_1234_<timestamp>.gcdump is offered as
                            // console_gcdump_1234_<timestamp>.gcdump without its folders.
                            string fileName = Path.GetFileName(filePath);
                            // The browser reads the file through this reference while the call is
                            // awaited. leaveOpen false lets the reference dispose the stream when
                            // it is itself disposed.
                            using (var streamRef = new DotNetStreamReference(fileStream, leaveOpen: false))
                            {
                                await js.InvokeVoidAsyncIgnoreErrors("downloadFileFromStream", fileName, streamRef);
                            }
                        }
                        catch (Exception ex)
                        {
                            Snackbar.Add("Ошибка: " + ex.Message, MudBlazor.Severity.Error);
                        }
                    }
                }
                catch (Exception ex)
                {
                    Snackbar.Add("Ошибка: " + ex.Message, MudBlazor.Severity.Error);
                }
            }
            else
            {
                Snackbar.Add("Файл не найден: " + filePath, MudBlazor.Severity.Normal);
            }
            _loading = false;
            Refresh();
        }

        


        private async Task MonitorStackDiagnostics()
        {
            // All four stack and dump handlers take the same semaphore before setting their flags.
            // A click during another capture therefore waits here, with no spinner of its own,
            // until the earlier capture releases it.
            await _diagnosticsSemaphore.WaitAsync();
            _diagostics = true;
            _monitorStackProcessing = true;
            try
            {
                await RefreshAsync();
                int[] pids;
                // The monitor is a separate process found by name, through the Windows process
                // list or through a ps-based lookup elsewhere. When several processes match, the
                // first id is used.
                if (OperatingSystem.IsWindows()) pids = WelletecGARVANEXProcess.GetWinProcessPidsByName("Welletec.GARVANEX.MonitorService"); 
                else pids = await WelletecGARVANEXProcess.GetPsProcessPidsByName("Welletec.GARVANEX.MonitorService");
                if (pids.Length > 0)
                {
                    var file = await StackTraceAsync(pids[0], "monitor");
                    // Set only when a process was found. A failed lookup keeps the previous link,
                    // while a failed capture stores the empty string and hides the link.
                    _monitorStackFile = file;
                }
                else Snackbar.Add("Не удалось определить индентификатор процесса Welletec.GARVANEX.MonitorService", Severity.Normal);
            }
            finally
            {
                _diagnosticsSemaphore.Release();
                _diagostics = false;
                _monitorStackProcessing = false;
                Refresh();
            }
        }

        private async Task ConsoleStackDiagnostics()
        {
            await _diagnosticsSemaphore.WaitAsync();
            _diagostics = true;
            _consoleStackProcessing = true;
            try
            {
                await RefreshAsync();
                // The console inspects its own process id, so dotnet-stack attaches to the very
                // process serving this page.
                int pid = System.Environment.ProcessId;
                _consoleStackFile = await StackTraceAsync(pid, "console");
            }
            finally
            {
                _diagnosticsSemaphore.Release();
                _diagostics = false;
                _consoleStackProcessing = false;
                Refresh();
            }
        }
        public async Task<string> StackTraceAsync(int pid, string prefix)
        {
            // The raw file and the symbolicated file share the pid and the timestamp; only the
            // symbolicated name carries the prefix. For example, pid 1234 with prefix monitor
            // gives stackdump_raw_1234_<timestamp>.txt and
            // monitor_stackdump_symbolicated_1234_<timestamp>.txt in the temp folder.
            string timestamp = DateTime.Now.ToString("yyyyMMdd_HHmmss");
            string tempPath = Path.GetTempPath();
            string rawFile = Path.Combine(tempPath, $"stackdump_raw_{pid}_{timestamp}.txt");
            string symbolicatedFile = Path.Combine(tempPath, $"{prefix}_stackdump_symbolicated_{pid}_{timestamp}.txt");

            // An empty path means none of the places FindDotNetStack checks holds the tool. The
            // method then returns an empty string, which callers store as the absence of a result.
            string dotnetStackPath = FindDotNetStack();
            if (string.IsNullOrEmpty(dotnetStackPath))
            {
                Snackbar.Add("dotnet-stack не найден ни в папке Tools, ни в системе, ни в ЦОК. Установите: dotnet tool install --global dotnet-stack",Severity.Error);
                return string.Empty;
            }

            try
            {
                // Таймаут для всей операции 60 секунд
                using var cts = new CancellationTokenSource(TimeSpan.FromSeconds(60));

                // Шаг 1: получаем сырые данные
                bool isWindows = Environment.OSVersion.Platform == PlatformID.Win32NT;
                // Both tool runs use the tool's own folder as their working directory.
                string workingDirectory = Path.GetDirectoryName(dotnetStackPath);

                // First run: report prints the managed stacks of the target process to standard
                // output. That output is captured and later written to rawFile.
                var rawProcessInfo = new ProcessStartInfo
                {
                    FileName = dotnetStackPath,
                    Arguments = $"report --process-id {pid}",
                    UseShellExecute = false,
                    RedirectStandardOutput = true,
                    RedirectStandardError = true,
                    CreateNoWindow = true,
                    WorkingDirectory = workingDirectory // Устанавливаем рабочую директорию
                };

                // Second run: symbolicate reads rawFile by path and, because of --stdout, prints
                // the stacks with source line information instead of writing its own file.
                var symbolicateInfo = new ProcessStartInfo
                {
                    FileName = dotnetStackPath,
                    Arguments = $"symbolicate \"{rawFile}\" --stdout",
                    UseShellExecute = false,
                    RedirectStandardOutput = true,
                    RedirectStandardError = true,
                    CreateNoWindow = true,
                    WorkingDirectory = workingDirectory // Устанавливаем рабочую директорию
                };

                // Для Linux явно устанавливаем DOTNET_ROOT в дочерних процессах
                if (!isWindows)
                {
                    // On non-Windows hosts both child processes get DOTNET_ROOT and
                    // DOTNET_ROOT_x64 from CommonFunc.GetCorrectDotnetRoot, but only when it
                    // returns a path. An empty result leaves the inherited environment untouched.
                    string correctDotnetRoot = CommonFunc.GetCorrectDotnetRoot();
                    if (!string.IsNullOrEmpty(correctDotnetRoot))
                    {
                        rawProcessInfo.EnvironmentVariables["DOTNET_ROOT"] = correctDotnetRoot;
                        rawProcessInfo.EnvironmentVariables["DOTNET_ROOT_x64"] = correctDotnetRoot;
                        symbolicateInfo.EnvironmentVariables["DOTNET_ROOT"] = correctDotnetRoot;
                        symbolicateInfo.EnvironmentVariables["DOTNET_ROOT_x64"] = correctDotnetRoot;
                        logger?.LogInfo("Перезаписан DOTNET_ROOT на: " + correctDotnetRoot);
                    }
                }

                // Process.Start returns null when no new process was started. Here that ends the
                // capture with an empty result.
                using var rawProcess = Process.Start(rawProcessInfo);
                if (rawProcess == null)
                {
                    Snackbar.Add("Не удалось запустить процесс",Severity.Error);
                    return string.Empty;
                }

                // Standard output is read to the end, then standard error, and only then is the
                // exit awaited. All three steps use the shared 60-second token, which also limits
                // the symbolicate run below.
                string rawOutput = await rawProcess.StandardOutput.ReadToEndAsync(cts.Token);
                string rawError = await rawProcess.StandardError.ReadToEndAsync(cts.Token);
                await rawProcess.WaitForExitAsync(cts.Token);

                // A non-zero exit is fatal only when no output was produced. For example, exit
                // code 1 with some stacks printed still writes rawFile and goes on to symbolicate.
                if (rawProcess.ExitCode != 0 && string.IsNullOrEmpty(rawOutput))
                {
                    Snackbar.Add($"Ошибка при получении стеков (код {rawProcess.ExitCode}): {rawError}",Severity.Error);
                    return string.Empty;
                }

                // rawFile must exist on disk before the second run, because symbolicate reads it
                // by path.
                await File.WriteAllTextAsync(rawFile, rawOutput, cts.Token);

                // Шаг 2: пробуем символизировать
                using var symbolicateProcess = Process.Start(symbolicateInfo);
                // From here on the raw stacks are saved, so a symbolicate run that cannot start
                // still returns rawFile instead of an empty string.
                if (symbolicateProcess == null)
                {
                    Snackbar.Add("Результат в файле " + rawFile + ". (Номера строк не добавлены)", Severity.Info);
                    return rawFile;
                }

                string symbolicatedOutput = await symbolicateProcess.StandardOutput.ReadToEndAsync(cts.Token);
                string symbolicateError = await symbolicateProcess.StandardError.ReadToEndAsync(cts.Token);
                await symbolicateProcess.WaitForExitAsync(cts.Token);

                // Success needs both exit code 0 and non-empty output. The raw file is then
                // deleted, ignoring any deletion error, so only the symbolicated file remains.
                if (symbolicateProcess.ExitCode == 0 && !string.IsNullOrEmpty(symbolicatedOutput))
                {
                    await File.WriteAllTextAsync(symbolicatedFile, symbolicatedOutput, cts.Token);
                    try { File.Delete(rawFile); } catch { }
                    Snackbar.Add("Результат в файле " + symbolicatedFile, Severity.Success);
                    return symbolicatedFile;
                }

                // Any other symbolicate outcome, such as a non-zero exit or empty output, falls
                // back to the raw file without line information.
                Snackbar.Add("Результат в файле " + rawFile + ". (Номера строк не добавлены)", Severity.Info);
                return rawFile;
            }
            catch (OperationCanceledException)
            {
                // The shared token running out in any step lands here. Like any other exception,
                // it yields an empty path, even if rawFile was already written.
                Snackbar.Add("Превышен таймаут (60 сек).",Severity.Error);
            }
            catch (Exception ex)
            {
                Snackbar.Add("Ошибка: " + ex.Message,Severity.Error);
            }
            return string.Empty;
        }

        public async Task<(string gcdumpFile, string textFile)> CaptureGcDumpAsync(int pid, string prefix)
        {
            // The dump goes to the temp folder as <prefix>_gcdump_<pid>_<timestamp>.gcdump, for
            // example console_gcdump_1234_<timestamp>.gcdump. ConvertGcDumpToText later writes the
            // text report beside it under the same name with a .txt extension.
            string timestamp = DateTime.Now.ToString("yyyyMMdd_HHmmss");
            string tempPath = Path.GetTempPath();
            string outputFile = Path.Combine(tempPath, $"{prefix}_gcdump_{pid}_{timestamp}.gcdump");

            // Located like dotnet-stack, in the five places FindDotNetGcDump checks. When none of
            // them holds the tool, both tuple members are empty.
            string dotnetGcDumpPath = FindDotNetGcDump();
            if (string.IsNullOrEmpty(dotnetGcDumpPath))
            {
                Snackbar.Add("dotnet-gcdump не найден ни в папке Tools, ни в системе, ни в ЦОК. Установите: dotnet tool install --global dotnet-gcdump", Severity.Error);
                return (string.Empty, string.Empty);
            }

            try
            {
                // Таймаут для сбора дампа увеличиваем до 10 минут
                using var cts = new CancellationTokenSource(TimeSpan.FromSeconds(600));

                bool isWindows = Environment.OSVersion.Platform == PlatformID.Win32NT;
                string workingDirectory = Path.GetDirectoryName(dotnetGcDumpPath);

                // collect writes the dump straight to outputFile. Its standard output and error
                // are captured only to wait for the run and to report the error text.
                var processInfo = new ProcessStartInfo
                {
                    FileName = dotnetGcDumpPath,
                    Arguments = $"collect --process-id {pid} --output \"{outputFile}\"",
                    UseShellExecute = false,
                    RedirectStandardOutput = true,
                    RedirectStandardError = true,
                    CreateNoWindow = true,
                };

                // Для Linux явно устанавливаем DOTNET_ROOT в дочерних процессах
                if (!isWindows)
                {
                    // Same rule as for the stack tool: the override applies only on non-Windows
                    // hosts and only when a root path was found.
                    string correctDotnetRoot = CommonFunc.GetCorrectDotnetRoot();
                    if (!string.IsNullOrEmpty(correctDotnetRoot))
                    {
                        processInfo.EnvironmentVariables["DOTNET_ROOT"] = correctDotnetRoot;
                        processInfo.EnvironmentVariables["DOTNET_ROOT_x64"] = correctDotnetRoot;
                        logger?.LogInfo("Перезаписан DOTNET_ROOT на: " + correctDotnetRoot);
                    }
                }

                using var process = Process.Start(processInfo);
                if (process == null)
                {
                    Snackbar.Add("Не удалось запустить процесс", Severity.Error);
                    return (string.Empty, string.Empty);
                }

                string output = await process.StandardOutput.ReadToEndAsync(cts.Token);
                string error = await process.StandardError.ReadToEndAsync(cts.Token);
                await process.WaitForExitAsync(cts.Token);

                // Success is judged by exit code 0 together with the dump file existing. If either
                // is missing, the error notice below reports the exit code and the standard error
                // text.
                if (process.ExitCode == 0 && File.Exists(outputFile))
                {
                    Snackbar.Add("GC-дамп успешно создан: " + outputFile, Severity.Success);
                    
                    try
                    {
                        // Конвертируем .gcdump в текст
                        string textResult = await ConvertGcDumpToText(outputFile, dotnetGcDumpPath, cts.Token);
                        
                        // The possible results are (dump, text) when both steps worked and (dump,
                        // empty) when only conversion failed or timed out. They are (empty, empty)
                        // when the tool was missing, the dump failed, or collect itself timed out.
                        if (!string.IsNullOrEmpty(textResult))
                        {
                            Snackbar.Add("Текстовая версия дампа создана", Severity.Success);
                            return (outputFile, textResult);
                        }
                        else
                        {
                            Snackbar.Add("Не удалось конвертировать дамп в текст, доступен только бинарный файл: " + outputFile, Severity.Warning);
                            return (outputFile, string.Empty);
                        }
                    }
                    catch (Exception ex)
                    {
                        logger?.LogError("Ошибка при конвертации GC дампа в текст: " + ex.Message);
                        Snackbar.Add("Не удалось конвертировать дамп в текст: " + ex.Message + ". Доступен бинарный файл: " + outputFile, Severity.Warning);
                        return (outputFile, string.Empty);
                    }
                }

                Snackbar.Add($"Ошибка при создании GC-дампа (код {process.ExitCode}): {error}", Severity.Error);
                return (string.Empty, string.Empty);
            }
            catch (OperationCanceledException)
            {
                // Reached only when the timeout hits while collect itself runs. A timeout during
                // conversion is caught by the conversion catch above, which still returns the dump
                // path.
                Snackbar.Add("Превышен таймаут (600 сек). Сборка GC-дампа может занимать много времени.", Severity.Error);
            }
            catch (Exception ex)
            {
                Snackbar.Add("Ошибка: " + ex.Message, Severity.Error);
            }

            return (string.Empty, string.Empty);
        }

        private async Task<string> ConvertGcDumpToText(string gcdumpFilePath, string dotnetGcDumpPath, CancellationToken cancellationToken)
        {
            // The dump must exist. This check throws before the try below, so the
            // FileNotFoundException reaches CaptureGcDumpAsync without being logged here.
            if (string.IsNullOrEmpty(gcdumpFilePath) || !File.Exists(gcdumpFilePath))
            {
                throw new FileNotFoundException("Файл .gcdump не найден", gcdumpFilePath);
            }

            // Only the extension changes; for example, monitor_gcdump_4321_<timestamp>.gcdump
            // becomes monitor_gcdump_4321_<timestamp>.txt in the same folder.
            string textOutputFile = Path.ChangeExtension(gcdumpFilePath, ".txt");

            try
            {
                // Используем dotnet-gcdump report для конвертации
                bool isWindows = Environment.OSVersion.Platform == PlatformID.Win32NT;
                string workingDirectory = Path.GetDirectoryName(dotnetGcDumpPath);
                
                // Both branches build the same report command and apply the DOTNET_ROOT override
                // whenever a root is found. Unlike the collect step, the override here is applied
                // on Windows too.
                if (isWindows)
                {
                    // Для Windows запускаем dotnet-gcdump напрямую, вывод сохраняем в файл
                    var processInfo = new ProcessStartInfo
                    {
                        FileName = dotnetGcDumpPath,
                        UseShellExecute = false,
                        RedirectStandardOutput = true,
                        RedirectStandardError = true,
                        CreateNoWindow = true,
                        WorkingDirectory = workingDirectory // Устанавливаем рабочую директорию
                    };
                    // ArgumentList passes the dump path as one argument, so spaces in the temp
                    // path need no manual quoting.
                    processInfo.ArgumentList.Add("report");
                    processInfo.ArgumentList.Add(gcdumpFilePath);
                    
                    // Для Windows явно устанавливаем DOTNET_ROOT в дочерних процессах
                    string correctDotnetRoot = CommonFunc.GetCorrectDotnetRoot();
                    if (!string.IsNullOrEmpty(correctDotnetRoot))
                    {
                        processInfo.EnvironmentVariables["DOTNET_ROOT"] = correctDotnetRoot;
                        processInfo.EnvironmentVariables["DOTNET_ROOT_x64"] = correctDotnetRoot;
                        logger?.LogInfo("Перезаписан DOTNET_ROOT на: " + correctDotnetRoot + " для конвертации");
                    }
                    
                    using var process = Process.Start(processInfo);
                    if (process == null)
                    {
                        throw new InvalidOperationException("Не удалось запустить процесс конвертации");
                    }

                    string output = await process.StandardOutput.ReadToEndAsync(cancellationToken);
                    string error = await process.StandardError.ReadToEndAsync(cancellationToken);
                    await process.WaitForExitAsync(cancellationToken);

                    // Only exit code 0 with non-empty output is written to the .txt file. Anything
                    // else throws, so the caller keeps just the binary dump.
                    if (process.ExitCode == 0 && !string.IsNullOrEmpty(output))
                    {
                        await File.WriteAllTextAsync(textOutputFile, output, cancellationToken);
                        return textOutputFile;
                    }

                    throw new Exception("Не удалось получить текстовую версию дампа");
                }
                else
                {
                    // Для Linux запускаем dotnet-gcdump напрямую, вывод сохраняем в файл
                    var processInfo = new ProcessStartInfo
                    {
                        FileName = dotnetGcDumpPath,
                        UseShellExecute = false,
                        RedirectStandardOutput = true,
                        RedirectStandardError = true,
                        CreateNoWindow = true,
                        WorkingDirectory = workingDirectory // Устанавливаем рабочую директорию
                    };
                    // Same arguments as the Windows branch: the report command followed by the
                    // dump path as a single argument.
                    processInfo.ArgumentList.Add("report");
                    processInfo.ArgumentList.Add(gcdumpFilePath);
                    
                    // Для Linux явно устанавливаем DOTNET_ROOT в дочерних процессах
                    string correctDotnetRoot = CommonFunc.GetCorrectDotnetRoot();
                    if (!string.IsNullOrEmpty(correctDotnetRoot))
                    {
                        processInfo.EnvironmentVariables["DOTNET_ROOT"] = correctDotnetRoot;
                        processInfo.EnvironmentVariables["DOTNET_ROOT_x64"] = correctDotnetRoot;
                        logger?.LogInfo("Перезаписан DOTNET_ROOT на: " + correctDotnetRoot + " для конвертации");
                    }
                    
                    using var process = Process.Start(processInfo);
                    if (process == null)
                    {
                        throw new InvalidOperationException("Не удалось запустить процесс конвертации");
                    }

                    string output = await process.StandardOutput.ReadToEndAsync(cancellationToken);
                    string error = await process.StandardError.ReadToEndAsync(cancellationToken);
                    await process.WaitForExitAsync(cancellationToken);

                    // As above, a run without output or with a non-zero exit ends in an exception
                    // rather than an empty text file.
                    if (process.ExitCode == 0 && !string.IsNullOrEmpty(output))
                    {
                        await File.WriteAllTextAsync(textOutputFile, output, cancellationToken);
                        return textOutputFile;
                    }

                    throw new Exception("Не удалось получить текстовую версию дампа");
                }
            }
            catch (Exception ex)
            {
                // Every failure inside the try, including cancellation by the shared token, is
                // logged and rethrown, so CaptureGcDumpAsync decides what to show.
                logger?.LogError("Ошибка при конвертации .gcdump в текст: " + ex.Message);
                throw;
            }
        }

        private Dictionary<string, string> GetDotNetEnvironmentVariables()
        {
            var envVars = new Dictionary<string, string>();
            
            // Получаем .NET runtime и определяем путь для DOTNET_ROOT
            if (Environment.OSVersion.Platform == PlatformID.Win32NT)
            {
                //На windows с этим проблем нет
                return envVars;
            }
            try
            {
                string dotnetRuntimePath = Environment.GetEnvironmentVariable("DOTNET_ROOT");
                
                // Если DOTNET_ROOT не установлен, ищем .NET runtime в стандартных местах
                if (string.IsNullOrEmpty(dotnetRuntimePath))
                {
                    // Пробуем использовать which для поиска dotnet
                    try
                    {
                        var whichProcess = new ProcessStartInfo
                        {
                            FileName = "which",
                            Arguments = "dotnet",
                            UseShellExecute = false,
                            RedirectStandardOutput = true,
                            CreateNoWindow = true
                        };

                        using var process = Process.Start(whichProcess);
                        if (process != null)
                        {
                            string dotnetPath = process.StandardOutput.ReadToEnd().Trim();
                            process.WaitForExit();
                            
                            if (!string.IsNullOrEmpty(dotnetPath) && File.Exists(dotnetPath))
                            {
                                dotnetRuntimePath = Path.GetDirectoryName(dotnetPath);
                            }
                        }
                    }
                    catch
                    {
                        // Если which не сработал, полагаемся на стандартные пути
                    }
                }

                // Если все еще не нашли, ищем в стандартных местах
                if (string.IsNullOrEmpty(dotnetRuntimePath))
                {
                    string[] commonPaths = {
                        "/usr/lib64/dotnet",
                        "/usr/share/dotnet",
                        "/usr/lib/dotnet",
                        "/usr/share/dotnet", 
                        "/usr/local/share/dotnet",
                        "/opt/dotnet",
                        Environment.GetEnvironmentVariable("HOME") + "/.dotnet"
                    };

                    foreach (var path in commonPaths)
                    {
                        if (Directory.Exists(path))
                        {
                            var dotnetBinary = Path.Combine(path, "dotnet");
                            if (File.Exists(dotnetBinary))
                            {
                                dotnetRuntimePath = path;
                                break;
                            }
                        }
                    }
                }

                // Если нашли .NET runtime путь, устанавливаем DOTNET_ROOT
                if (!string.IsNullOrEmpty(dotnetRuntimePath) && Directory.Exists(dotnetRuntimePath))
                {
                    envVars["DOTNET_ROOT"] = dotnetRuntimePath;
                    envVars["DOTNET_ROOT_x64"] = dotnetRuntimePath; // Некоторые версии .NET используют этот вариант
                    
                    // Добавляем путь runtime в LD_LIBRARY_PATH
                    string ldLibraryPath = Environment.GetEnvironmentVariable("LD_LIBRARY_PATH") ?? "";
                    
                    // Пробуем найти библиотеки runtime в стандартных местах
                    string runtimeLibPath = Path.Combine(dotnetRuntimePath, "shared", "Microsoft.NETCore.App");
                    if (Directory.Exists(runtimeLibPath))
                    {
                        // Берем последнюю версию runtime
                        var versions = Directory.GetDirectories(runtimeLibPath);
                        if (versions.Length > 0)
                        {
                            var latestVersion = versions.OrderByDescending(v => v).First();
                            string libPath = latestVersion;
                            string hostFxrPath = Path.Combine(dotnetRuntimePath, "host", "fxr");
                            if (Directory.Exists(hostFxrPath))
                            {
                                var fxrVersion = Directory.GetDirectories(hostFxrPath);
                                if (fxrVersion.Length > 0)
                                {
                                    var lastFxrVersion = fxrVersion.OrderByDescending(v => v).First();
                                    libPath += ":" + lastFxrVersion;
                                }
                            }
                            if (!string.IsNullOrEmpty(ldLibraryPath))
                            {
                                libPath += ":" + ldLibraryPath;
                            }
                            envVars["LD_LIBRARY_PATH"] = libPath;
                        }
                    }

                    // Также добавляем в PATH для дочерних процессов
                    string path = Environment.GetEnvironmentVariable("PATH") ?? "";
                    if (!path.Contains(dotnetRuntimePath))
                    {
                        envVars["PATH"] = dotnetRuntimePath + ":" + path;
                    }

                    logger?.LogInfo("Определен DOTNET_ROOT: " + dotnetRuntimePath);
                }
                else
                {
                    logger?.LogWarning("Не удалось определить DOTNET_ROOT");
                    Snackbar.Add("Не удалось определить DOTNET_ROOT", Severity.Warning);
                }
            }
            catch (Exception ex)
            {
                logger?.LogError("Ошибка при получении переменных окружения .NET: " + ex.Message);
                Snackbar.Add("Ошибка при получении переменных окружения .NET: " + ex.Message,Severity.Error);
            }
            
            return envVars;
        }


        private async Task ConsoleGcDumpDiagnostics()
        {
            await _diagnosticsSemaphore.WaitAsync();
            _diagostics = true;
            _consoleDumpProcessing = true;
            try
            {
                await RefreshAsync();
                int pid = System.Environment.ProcessId;
                // Both tuple members are stored even when empty, so a failed run hides the links
                // of any earlier dump.
                var result = await CaptureGcDumpAsync(pid, "console");
                _consoleDumpFile = result.gcdumpFile;
                _consoleDumpTextFile = result.textFile;
            }
            finally
            {
                _diagnosticsSemaphore.Release();
                _diagostics = false;
                _consoleDumpProcessing = false;
                Refresh();
            }
        }
        
        private async Task MonitorGcDumpDiagnostics()
        {
            await _diagnosticsSemaphore.WaitAsync();
            _diagostics = true;
            _monitorDumpProcessing = true;
            try
            {
                await RefreshAsync();
                int[] pids;
                // Same name lookup as MonitorStackDiagnostics. With no matching process, the
                // earlier dump links stay and only a notice is shown.
                if (OperatingSystem.IsWindows()) pids = WelletecGARVANEXProcess.GetWinProcessPidsByName("Welletec.GARVANEX.MonitorService");
                else pids = await WelletecGARVANEXProcess.GetPsProcessPidsByName("Welletec.GARVANEX.MonitorService");
                if (pids.Length > 0)
                {
                    var result = await CaptureGcDumpAsync(pids[0], "monitor");
                    _monitorDumpFile = result.gcdumpFile;
                    _monitorDumpTextFile = result.textFile;
                }
                else Snackbar.Add("Не удалось определить индентификатор процесса Welletec.GARVANEX.MonitorService", Severity.Normal);
            }
            finally
            {
                _diagnosticsSemaphore.Release();
                _diagostics = false;
                _monitorDumpProcessing = false;
                Refresh();
            }
        }


        // Вспомогательный метод для определения типа системы
        private string GetDotnetInstallMessage()
        {
            try
            {
                if (File.Exists("/etc/redhat-release"))
                {
                    string content = File.ReadAllText("/etc/redhat-release");
                    if (content.Contains("Red OS") || content.Contains("RedOS"))
                        return "Установите: sudo yum install dotnet-runtime-8.0";
                    else if (content.Contains("CentOS") || content.Contains("RHEL") || content.Contains("Fedora"))
                        return "Установите: sudo yum install dotnet-runtime-8.0";
                }
                if (File.Exists("/etc/debian_version"))
                    return "Установите: sudo apt install dotnet-runtime-8.0";
                else if (File.Exists("/etc/arch-release"))
                    return "Установите: sudo pacman -S dotnet-runtime";
                else if (File.Exists("/etc/SuSE-release"))
                    return "Установите: sudo zypper install dotnet-runtime-8.0";
                else if (File.Exists("/etc/alpine-release"))
                    return "Установите: apk add dotnet8-runtime";
            }
            catch { }
            
            return "Установите .NET runtime 8.0 с https://dotnet.microsoft.com/download";
        }

        private string FindDotNetRuntime()
        {
            if (Environment.OSVersion.Platform == PlatformID.Win32NT)
                return string.Empty;
            try
            {
                // Пробуем использовать which для поиска dotnet
                try
                {
                    var whichProcess = new ProcessStartInfo
                    {
                        FileName = "which",
                        Arguments = "dotnet",
                        UseShellExecute = false,
                        RedirectStandardOutput = true,
                        CreateNoWindow = true
                    };

                    using var process = Process.Start(whichProcess);
                    if (process != null)
                    {
                        string dotnetPath = process.StandardOutput.ReadToEnd().Trim();
                        process.WaitForExit();
                        
                        if (!string.IsNullOrEmpty(dotnetPath) && File.Exists(dotnetPath))
                            return dotnetPath;
                    }
                }
                catch { }

                // Пробуем найти через DOTNET_ROOT
                string? dotnetRoot = Environment.GetEnvironmentVariable("DOTNET_ROOT");
                if (!string.IsNullOrEmpty(dotnetRoot))
                {
                    string dotnetBinary = Path.Combine(dotnetRoot, "dotnet");
                    if (File.Exists(dotnetBinary))
                        return dotnetBinary;
                }

                // Проверяем стандартные пути
                string[] commonPaths = { "/usr/bin/dotnet", "/usr/local/bin/dotnet", "/opt/dotnet/dotnet", "/usr/lib64/dotnet/dotnet", "/usr/share/dotnet/dotnet", "/usr/lib/dotnet/dotnet", Environment.GetEnvironmentVariable("HOME") + "/.dotnet/dotnet", "/root/.dotnet/dotnet" };

                foreach (var path in commonPaths)
                {
                    if (File.Exists(path))
                        return path;
                }

                // Пробуем whereis
                try
                {
                    var whereisProcess = new ProcessStartInfo
                    {
                        FileName = "whereis",
                        Arguments = "dotnet",
                        UseShellExecute = false,
                        RedirectStandardOutput = true,
                        CreateNoWindow = true
                    };

                    using var process = Process.Start(whereisProcess);
                    if (process != null)
                    {
                        string output = process.StandardOutput.ReadToEnd().Trim();
                        process.WaitForExit();
                        
                        if (!string.IsNullOrEmpty(output))
                        {
                            var parts = output.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
                            foreach (var part in parts)
                            {
                                if (part != "dotnet:" && File.Exists(part))
                                    return part;
                            }
                        }
                    }
                }
                catch { }
            }
            catch (Exception ex)
            {
                logger?.LogError("Ошибка при поиске .NET runtime: " + ex.Message);
            }

            return string.Empty;
        }

        private string FindDotNetStack()
        {
            bool isWindows = Environment.OSVersion.Platform == PlatformID.Win32NT;
            // Windows needs the .exe suffix for the file checks below, as in
            // Tools\dotnet-stack.exe; elsewhere the bare name is used.
            string executable = isWindows ? ".exe" : "";
            string toolName = "dotnet-stack" + executable;

            // 1. В папке Tools в приложении
            string toolsPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Tools", toolName);
            // The copy shipped in the Tools folder under the application's base directory takes
            // priority over any installed one.
            if (File.Exists(toolsPath))
                return toolsPath;

            // 2. В PATH (which/where)
            string whichCommand = isWindows ? "where" : "which";
            try
            {
                var processInfo = new ProcessStartInfo
                {
                    FileName = whichCommand,
                    Arguments = toolName,
                    UseShellExecute = false,
                    RedirectStandardOutput = true,
                    CreateNoWindow = true
                };

                using var process = Process.Start(processInfo);
                if (process != null)
                {
                    string output = process.StandardOutput.ReadToEnd();
                    process.WaitForExit();
                    string firstPath = output.Split(new[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries).FirstOrDefault();
                    if (!string.IsNullOrEmpty(firstPath) && File.Exists(firstPath))
                        return firstPath;
                }
            }
            catch { }

            // 3. В ~/.dotnet/tools (глобально установленные)
            string homeDir = Environment.GetFolderPath(Environment.SpecialFolder.UserProfile);
            // Global .NET tools live in .dotnet/tools under the user profile, which is where
            // dotnet tool install --global puts them.
            string globalToolsPath = Path.Combine(homeDir, ".dotnet", "tools", toolName);
            if (File.Exists(globalToolsPath))
                return globalToolsPath;

            // 4. В папке downloads/stable веб-корня
            string gPath = Path.Combine(CommonData.WebRootPath, "downloads", "stable");
            // Both web-root spellings, downloads and download, are checked in that order.
            string gToolPath = Path.Combine(gPath, toolName);
            if (File.Exists(gToolPath))
                return gToolPath;

            // 5. В папке download/stable веб-корня
            string gPath2 = Path.Combine(CommonData.WebRootPath, "download", "stable");
            string gToolPath2 = Path.Combine(gPath2, toolName);
            if (File.Exists(gToolPath2))
                return gToolPath2;
            

            // The empty string is the only not-found signal, and callers test for it with
            // IsNullOrEmpty.
            return string.Empty;
        }

        /// <summary>
        /// Same five-step search as FindDotNetStack, applied to dotnet-gcdump; the first existing
        /// path wins and an empty string means none was found.
        /// </summary>
        private string FindDotNetGcDump()
        {
            bool isWindows = Environment.OSVersion.Platform == PlatformID.Win32NT;
            string executable = isWindows ? ".exe" : "";
            string toolName = "dotnet-gcdump" + executable;

            // 1. В папке Tools в приложении
            string toolsPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Tools", toolName);
            if (File.Exists(toolsPath))
                return toolsPath;

            // 2. В PATH (which/where)
            string whichCommand = isWindows ? "where" : "which";
            try
            {
                var processInfo = new ProcessStartInfo
                {
                    FileName = whichCommand,
                    Arguments = toolName,
                    UseShellExecute = false,
                    RedirectStandardOutput = true,
                    CreateNoWindow = true
                };

                using var process = Process.Start(processInfo);
                if (process != null)
                {
                    string output = process.StandardOutput.ReadToEnd();
                    process.WaitForExit();
                    string firstPath = output.Split(new[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries).FirstOrDefault();
                    if (!string.IsNullOrEmpty(firstPath) && File.Exists(firstPath))
                        return firstPath;
                }
            }
            catch { }

            // 3. В ~/.dotnet/tools (глобально установленные)
            string homeDir = Environment.GetFolderPath(Environment.SpecialFolder.UserProfile);
            string globalToolsPath = Path.Combine(homeDir, ".dotnet", "tools", toolName);
            if (File.Exists(globalToolsPath))
                return globalToolsPath;

            // 4. В папке downloads/stable веб-корня
            string gPath = Path.Combine(CommonData.WebRootPath, "downloads", "stable");
            string gToolPath = Path.Combine(gPath, toolName);
            if (File.Exists(gToolPath))
                return gToolPath;

            // 5. В папке download/stable веб-корня
            string gPath2 = Path.Combine(CommonData.WebRootPath, "download", "stable");
            string gToolPath2 = Path.Combine(gPath2, toolName);
            if (File.Exists(gToolPath2))
                return gToolPath2;

            return string.Empty;
        }

        private async Task DownloadMetricsFromUrl()
        {
            _loading = true;
            await RefreshAsync();
            string timestamp = DateTime.Now.ToString("yyyyMMdd_HHmmss");
            // Metrics are read from a fixed local port, the same one the metrics link below opens.
            // The saved file has no extension, for example cscmetrics_<timestamp>.
            string url = "http://localhost:9184/metrics";
            string fileName = "cscmetrics_" + timestamp;
            try
            {
                // Используем HttpClient для получения данных с URL
                using (var httpClient = new System.Net.Http.HttpClient())
                {
                    // One-minute limit for the request. When it is exceeded, HttpClient cancels
                    // the request and the general catch below reports it.
                    httpClient.Timeout = TimeSpan.FromMinutes(1);
                    
                    System.Net.Http.HttpResponseMessage response = await httpClient.GetAsync(url);
                    // A non-success status throws HttpRequestException, which the first catch
                    // reports with its message.
                    response.EnsureSuccessStatusCode();
                    
                    string content = await response.Content.ReadAsStringAsync();
                    
                    // Создаем поток в памяти для Blazor
                    using (var stream = new System.IO.MemoryStream(System.Text.Encoding.UTF8.GetBytes(content)))
                    {
                        using (var streamRef = new DotNetStreamReference(stream, leaveOpen: false))
                        {
                            // Используем JS функцию для скачивания файла
                            await js.InvokeVoidAsyncIgnoreErrors("downloadFileFromStream", fileName, streamRef);
                        }
                    }
                }
            }
            catch (System.Net.Http.HttpRequestException ex)
            {
                Snackbar.Add("Ошибка при получении данных с URL: " + ex.Message, Severity.Error);
            }
            catch (Exception ex)
            {
                Snackbar.Add("Ошибка: " + ex.Message, Severity.Error);
            }
            finally
            {
                // The finally clears the loading flag and redraws both on success and after every
                // error.
                _loading = false;
                Refresh();
            }
        }

        private async Task GotoMetrics()
        {
            string[] addresses = { "http://localhost:9184/", "http://" + CommonData.IPAddress + ":9184/", "http://" + CommonData.MyDNSName + ":9184/" };
        }

        /// <summary>
        /// Builds the page by hand with RenderTreeBuilder: a style block, the page title, then a
        /// grid holding the breadcrumbs and two cards, console first and monitor second. Each
        /// sequence number is fixed to its source position so Blazor can diff renders, and loops
        /// reuse one number for every item. Each render reads the current flag and path fields, so
        /// handlers only need to change fields and refresh.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // Styles for the file links: long paths may break anywhere and scroll after 60px of
            // height, and link blocks get a grey background and a 500px maximum width.
            builder.AddMarkupContent(0, "<style>\n\t.custom-text-link{\n\tword-break: break-word;\n\tmax-height: 60px;\n\toverflow-y: auto;\n\t}\n\n\t.custom-text-link-navlink {\n\tbackground-color: #f2f2f2;\t\t\n\tmax-width: 500px;\n\t}\n\n\t.custom-text-link-navlink .mud-nav-link{\n\tpadding:2px;\n\t}\n\n\t.custom .mud-tooltip-root.mud-tooltip-inline {\n\twidth: fit-content;\n\t}\n</style>\n\n\n");
            builder.OpenComponent<PageTitle>(1);
            builder.AddAttribute(2, "ChildContent", (RenderFragment)(builder => builder.AddContent(3, "Диагностика")));
            builder.CloseComponent();

            builder.OpenComponent<MudContainer>(5);
            builder.AddAttribute(6, "MaxWidth", MaxWidth.False);
            builder.AddAttribute(7, "ChildContent", (RenderFragment)(builder =>
            {
                builder.OpenComponent<MudGrid>(8);
                builder.AddAttribute(9, "ChildContent", (RenderFragment)(builder =>
                {
                    // Навигация
                    builder.OpenComponent<MudItem>(10);
                    builder.AddAttribute(11, "xs", 12);
                    builder.AddAttribute(12, "Class", "align-self-start");
                    builder.AddAttribute(13, "ChildContent", (RenderFragment)(builder =>
                    {
                        builder.OpenComponent<MudStack>(14);
                        builder.AddAttribute(15, "Row", true);
                        builder.AddAttribute(16, "ChildContent", (RenderFragment)(builder =>
                        {
                            builder.OpenComponent<MudItem>(17);
                            builder.AddAttribute(18, "xs", 12);
                            builder.AddAttribute(19, "ChildContent", (RenderFragment)(builder =>
                            {
                                builder.OpenComponent<MudBreadcrumbs>(20);
                                builder.AddAttribute(21, "Class", "py-0");
                                builder.AddAttribute(22, "Items", (IReadOnlyList<BreadcrumbItem>)_items);
                                builder.CloseComponent();
                            }));
                            builder.CloseComponent();
                        }));
                        builder.CloseComponent();
                    }));
                    builder.CloseComponent();

                    builder.OpenComponent<MudItem>(24);
                    builder.AddAttribute(25, "xs", 12);
                    builder.AddAttribute(26, "Class", "align-self-start d-flex flex-wrap gap-3");
                    builder.AddAttribute(27, "ChildContent", (RenderFragment)(builder =>
                    {
                        // Консоль
                        builder.OpenComponent<MudItem>(28);
                        builder.AddAttribute(29, "Style", "width:40%; min-width:340px; min-height:90%;");
                        builder.AddAttribute(30, "ChildContent", (RenderFragment)(builder =>
                        {
                            builder.OpenComponent<MudPaper>(31);
                            builder.AddAttribute(32, "Class", "align-center justify-center pa-5");
                            builder.AddAttribute(33, "Style", "border-radius: 1.2rem;min-height:100%;");
                            builder.AddAttribute(34, "Elevation", 25);
                            builder.AddAttribute(35, "ChildContent", (RenderFragment)(builder =>
                            {
                                builder.OpenComponent<MudStack>(36);
                                builder.AddAttribute(37, "Row", false);
                                builder.AddAttribute(38, "ChildContent", (RenderFragment)(builder =>
                                {
                                    builder.OpenComponent<MudText>(39);
                                    builder.AddAttribute(40, "Class", "pt-2 ml-4");
                                    builder.AddAttribute(41, "Typo", Typo.h6);
                                    builder.AddAttribute(42, "Style", "text-transform:uppercase;");
                                    builder.AddAttribute(43, "ChildContent", (RenderFragment)(builder => builder.AddContent(44, "КОНСОЛЬ")));
                                    builder.CloseComponent();

                                    builder.OpenComponent<MudItem>(46);
                                    builder.AddAttribute(47, "Style", "width: 300px");
                                    builder.AddAttribute(48, "ChildContent", (RenderFragment)(builder =>
                                    {
                                        builder.OpenComponent<MudStack>(49);
                                        builder.AddAttribute(50, "Row", true);
                                        builder.AddAttribute(51, "Class", "align-items-center");
                                        builder.AddAttribute(52, "ChildContent", (RenderFragment)(builder =>
                                        {
                                            // Console log level selector. Its value is
                                            // _currentLogLevel, a change calls SetLogLevel, and it
                                            // stays disabled while that call runs.
                                            builder.OpenComponent<MudSelect<NLog.LogLevel>>(53);
                                            builder.AddAttribute(54, "Label", "Выберите уровень логирования");
                                            builder.AddAttribute(55, "Variant", Variant.Outlined);
                                            builder.AddAttribute(56, "Dense", true);
                                            builder.AddAttribute(57, "Margin", Margin.Dense);
                                            builder.AddAttribute(58, "Value", _currentLogLevel);
                                            builder.AddAttribute(59, "ValueChanged", EventCallback.Factory.Create<NLog.LogLevel>(this, SetLogLevel));
                                            builder.AddAttribute(60, "Disabled", _logLevelProcessed);
                                            builder.AddAttribute(61, "ChildContent", (RenderFragment)(builder =>
                                            {
                                                // The items share sequence 62 inside the loop. Each
                                                // item captures its own level, so the label and the
                                                // value stay paired; a list of five levels yields
                                                // five matching items.
                                                foreach (var level in suitLevels)
                                                {
                                                    builder.OpenComponent<MudSelectItem<NLog.LogLevel>>(62);
                                                    builder.AddAttribute(63, "Value", level);
                                                    builder.AddAttribute(64, "ChildContent", (RenderFragment)(builder => builder.AddContent(65, level.Name)));
                                                    builder.CloseComponent();
                                                }
                                            }));
                                            builder.CloseComponent();
                                            if (_logLevelProcessed)
                                            {
                                                builder.OpenComponent<MudProgressCircular>(66);
                                                builder.AddAttribute(67, "Size", Size.Small);
                                                builder.AddAttribute(68, "Class", "mt-2");
                                                builder.AddAttribute(69, "Style", "color: var(--mud-palette-dark); width:1.4rem; height:1.4rem;");
                                                builder.AddAttribute(70, "Indeterminate", true);
                                                builder.CloseComponent();
                                            }
                                        }));
                                        builder.CloseComponent();
                                    }));
                                    builder.CloseComponent();

                                    // Стеки консоли
                                    builder.OpenComponent<MudItem>(72);
                                    builder.AddAttribute(73, "ChildContent", (RenderFragment)(builder =>
                                    {
                                        builder.OpenComponent<MudStack>(74);
                                        builder.AddAttribute(75, "Row", false);
                                        builder.AddAttribute(76, "ChildContent", (RenderFragment)(builder =>
                                        {
                                            builder.OpenComponent<MudStack>(77);
                                            builder.AddAttribute(78, "Row", true);
                                            builder.AddAttribute(79, "ChildContent", (RenderFragment)(builder =>
                                            {
                                                builder.OpenComponent<MudFab>(80);
                                                builder.AddAttribute(81, "Label", "Стеки");
                                                builder.AddAttribute(82, "Style", "text-transform:none;width:200px");
                                                builder.AddAttribute(83, "Color", Color.Default);
                                                builder.AddAttribute(84, "Size", Size.Small);
                                                builder.AddAttribute(85, "DropShadow", false);
                                                // The stack button has no Disabled binding, so extra
                                                // clicks queue on the diagnostics semaphore instead.
                                                builder.AddAttribute(86, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, ConsoleStackDiagnostics));
                                                builder.CloseComponent();
                                                if (_consoleStackProcessing)
                                                {
                                                    builder.OpenComponent<MudProgressCircular>(87);
                                                    builder.AddAttribute(88, "Size", Size.Small);
                                                    builder.AddAttribute(89, "Style", "color: var(--mud-palette-dark); width:1.4rem; height:1.4rem;");
                                                    builder.AddAttribute(90, "Indeterminate", true);
                                                    builder.CloseComponent();
                                                }
                                            }));
                                            builder.CloseComponent();
                                            // The link appears only once a run has produced a
                                            // path, and clicking it sends that path to Load.
                                            if (!string.IsNullOrEmpty(_consoleStackFile))
                                            {
                                                builder.OpenComponent<MudTooltip>(91);
                                                builder.AddAttribute(92, "Text", "Скачать");
                                                builder.AddAttribute(93, "ChildContent", (RenderFragment)(builder =>
                                                {
                                                    builder.OpenComponent<MudNavLink>(94);
                                                    // The lambda reads the field when clicked, not when
                                                    // rendered, so after a new run the link downloads
                                                    // the newest file.
                                                    builder.AddAttribute(95, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => Load(_consoleStackFile)));
                                                    builder.AddAttribute(96, "class", "custom-text-link-navlink");
                                                    builder.AddAttribute(97, "Style", "border-radius:0.2rem;min-width:300px;min-height:30px");
                                                    builder.AddAttribute(98, "ChildContent", (RenderFragment)(builder =>
                                                    {
                                                        builder.OpenComponent<MudStack>(99);
                                                        builder.AddAttribute(100, "Row", true);
                                                        builder.AddAttribute(101, "ChildContent", (RenderFragment)(builder =>
                                                        {
                                                            builder.OpenComponent<MudText>(102);
                                                            builder.AddAttribute(103, "Class", "pl-2 custom-text-link");
                                                            builder.AddAttribute(104, "Typo", Typo.body2);
                                                            builder.AddAttribute(105, "ChildContent", (RenderFragment)(builder => builder.AddContent(106, _consoleStackFile)));
                                                            builder.CloseComponent();
                                                        }));
                                                        builder.CloseComponent();
                                                    }));
                                                    builder.CloseComponent();
                                                }));
                                                builder.CloseComponent();
                                            }
                                        }));
                                        builder.CloseComponent();
                                    }));
                                    builder.CloseComponent();

                                    // Дамп памяти консоли
                                    builder.OpenComponent<MudItem>(108);
                                    builder.AddAttribute(109, "ChildContent", (RenderFragment)(builder =>
                                    {
                                        builder.OpenComponent<MudStack>(110);
                                        builder.AddAttribute(111, "Row", false);
                                        builder.AddAttribute(112, "ChildContent", (RenderFragment)(builder =>
                                        {
                                            builder.OpenComponent<MudStack>(113);
                                            builder.AddAttribute(114, "Row", true);
                                            builder.AddAttribute(115, "ChildContent", (RenderFragment)(builder =>
                                            {
                                                builder.OpenComponent<MudFab>(116);
                                                builder.AddAttribute(117, "Label", "Дамп памяти");
                                                builder.AddAttribute(118, "Style", "text-transform:none;width:200px");
                                                builder.AddAttribute(119, "Color", Color.Default);
                                                builder.AddAttribute(120, "Size", Size.Small);
                                                builder.AddAttribute(121, "DropShadow", false);
                                                builder.AddAttribute(122, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, ConsoleGcDumpDiagnostics));
                                                builder.CloseComponent();
                                                if (_consoleDumpProcessing)
                                                {
                                                    builder.OpenComponent<MudProgressCircular>(123);
                                                    builder.AddAttribute(124, "Size", Size.Small);
                                                    builder.AddAttribute(125, "Class", "mt-2");
                                                    builder.AddAttribute(126, "Style", "color: var(--mud-palette-dark); width:1.4rem; height:1.4rem;");
                                                    builder.AddAttribute(127, "Indeterminate", true);
                                                    builder.CloseComponent();
                                                }
                                            }));
                                            builder.CloseComponent();
                                            // The binary dump and the text report get separate
                                            // links. When conversion failed, only the binary link
                                            // appears.
                                            if (!string.IsNullOrEmpty(_consoleDumpFile))
                                            {
                                                builder.OpenComponent<MudTooltip>(128);
                                                builder.AddAttribute(129, "Text", "Скачать");
                                                builder.AddAttribute(130, "ChildContent", (RenderFragment)(builder =>
                                                {
                                                    builder.OpenComponent<MudNavLink>(131);
                                                    builder.AddAttribute(132, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => Load(_consoleDumpFile)));
                                                    builder.AddAttribute(133, "Class", "custom-text-link-navlink");
                                                    builder.AddAttribute(134, "Style", "border-radius:0.2rem;min-width:300px;min-height:30px");
                                                    builder.AddAttribute(135, "ChildContent", (RenderFragment)(builder =>
                                                    {
                                                        builder.OpenComponent<MudStack>(136);
                                                        builder.AddAttribute(137, "Row", true);
                                                        builder.AddAttribute(138, "ChildContent", (RenderFragment)(builder =>
                                                        {
                                                            builder.OpenComponent<MudText>(139);
                                                            builder.AddAttribute(140, "Class", "pl-2 custom-text-link");
                                                            builder.AddAttribute(141, "Typo", Typo.body2);
                                                            builder.AddAttribute(142, "ChildContent", (RenderFragment)(builder => builder.AddContent(143, _consoleDumpFile)));
                                                            builder.CloseComponent();
                                                        }));
                                                        builder.CloseComponent();
                                                    }));
                                                    builder.CloseComponent();
                                                }));
                                                builder.CloseComponent();
                                            }
                                            // The text-report link is independent of the binary
                                            // one and is hidden whenever _consoleDumpTextFile is
                                            // empty.
                                            if (!string.IsNullOrEmpty(_consoleDumpTextFile))
                                            {
                                                builder.OpenComponent<MudTooltip>(144);
                                                builder.AddAttribute(145, "Text", "Скачать");
                                                builder.AddAttribute(146, "ChildContent", (RenderFragment)(builder =>
                                                {
                                                    builder.OpenComponent<MudNavLink>(147);
                                                    builder.AddAttribute(148, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => Load(_consoleDumpTextFile)));
                                                    builder.AddAttribute(149, "Class", "custom-text-link-navlink");
                                                    builder.AddAttribute(150, "Style", "border-radius:0.2rem;min-width:300px;min-height:30px");
                                                    builder.AddAttribute(151, "ChildContent", (RenderFragment)(builder =>
                                                    {
                                                        builder.OpenComponent<MudStack>(152);
                                                        builder.AddAttribute(153, "Row", true);
                                                        builder.AddAttribute(154, "ChildContent", (RenderFragment)(builder =>
                                                        {
                                                            builder.OpenComponent<MudText>(155);
                                                            builder.AddAttribute(156, "Class", "pl-2 custom-text-link");
                                                            builder.AddAttribute(157, "Typo", Typo.body2);
                                                            builder.AddAttribute(158, "ChildContent", (RenderFragment)(builder => builder.AddContent(159, _consoleDumpTextFile)));
                                                            builder.CloseComponent();
                                                        }));
                                                        builder.CloseComponent();
                                                    }));
                                                    builder.CloseComponent();
                                                }));
                                                builder.CloseComponent();
                                            }
                                        }));
                                        builder.CloseComponent();
                                    }));
                                    builder.CloseComponent();

                                    // Сборка мусора в консоли
                                    builder.OpenComponent<MudItem>(161);
                                    builder.AddAttribute(162, "ChildContent", (RenderFragment)(builder =>
                                    {
                                        builder.OpenComponent<MudStack>(163);
                                        builder.AddAttribute(164, "Row", true);
                                        builder.AddAttribute(165, "Class", "align-items-center");
                                        builder.AddAttribute(166, "ChildContent", (RenderFragment)(builder =>
                                        {
                                            builder.OpenComponent<MudFab>(167);
                                            builder.AddAttribute(168, "Label", "GC Collect");
                                            // Disabled for the whole console GC run, including its
                                            // two-second wait.
                                            builder.AddAttribute(169, "Disabled", _consoleGcCollect);
                                            builder.AddAttribute(170, "Style", "text-transform:none;width:200px");
                                            builder.AddAttribute(171, "Color", Color.Default);
                                            builder.AddAttribute(172, "Size", Size.Small);
                                            builder.AddAttribute(173, "DropShadow", false);
                                            builder.AddAttribute(174, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, ConsoleGcCollect));
                                            builder.CloseComponent();
                                            if (_consoleGcCollect)
                                            {
                                                builder.OpenComponent<MudProgressCircular>(175);
                                                builder.AddAttribute(176, "Size", Size.Small);
                                                builder.AddAttribute(177, "Style", "color: var(--mud-palette-dark); width:0.9rem; height:0.9rem;");
                                                builder.AddAttribute(178, "Indeterminate", true);
                                                builder.CloseComponent();
                                            }
                                        }));
                                        builder.CloseComponent();
                                    }));
                                    builder.CloseComponent();
                                }));
                                builder.CloseComponent();
                            }));
                            builder.CloseComponent();
                        }));
                        builder.CloseComponent();

                        // Монитор
                        builder.OpenComponent<MudItem>(180);
                        builder.AddAttribute(181, "Style", "width:40%;min-width:340px;min-height:90%;");
                        builder.AddAttribute(182, "ChildContent", (RenderFragment)(builder =>
                        {
                            builder.OpenComponent<MudPaper>(183);
                            builder.AddAttribute(184, "Class", "align-center justify-center pa-5");
                            builder.AddAttribute(185, "Style", "border-radius: 1.2rem;height:100%;");
                            builder.AddAttribute(186, "Elevation", 25);
                            builder.AddAttribute(187, "ChildContent", (RenderFragment)(builder =>
                            {
                                builder.OpenComponent<MudStack>(188);
                                builder.AddAttribute(189, "Row", false);
                                builder.AddAttribute(190, "ChildContent", (RenderFragment)(builder =>
                                {
                                    builder.OpenComponent<MudText>(191);
                                    builder.AddAttribute(192, "Class", "pt-2 ml-4");
                                    builder.AddAttribute(193, "Typo", Typo.h6);
                                    builder.AddAttribute(194, "Style", "text-transform:uppercase;");
                                    builder.AddAttribute(195, "ChildContent", (RenderFragment)(builder => builder.AddContent(196, "МОНИТОР")));
                                    builder.CloseComponent();

                                    builder.OpenComponent<MudItem>(198);
                                    builder.AddAttribute(199, "Style", "width:300px");
                                    builder.AddAttribute(200, "ChildContent", (RenderFragment)(builder =>
                                    {
                                        builder.OpenComponent<MudStack>(201);
                                        builder.AddAttribute(202, "Row", true);
                                        builder.AddAttribute(203, "Class", "align-items-center");
                                        builder.AddAttribute(204, "ChildContent", (RenderFragment)(builder =>
                                        {
                                            builder.OpenComponent<MudSelect<NLog.LogLevel>>(205);
                                            builder.AddAttribute(206, "Label", "Выберите уровень логирования");
                                            builder.AddAttribute(207, "Variant", Variant.Outlined);
                                            builder.AddAttribute(208, "Dense", true);
                                            builder.AddAttribute(209, "Margin", Margin.Dense);
                                            // Locked unless MonitorStatus is exactly true, and
                                            // also while a monitor level query or change is in
                                            // flight.
                                            builder.AddAttribute(210, "Disabled", workSpace.MonitorStatus != true || _monitorLogLevelProcessed);
                                            builder.AddAttribute(211, "Value", _currentMonitorLogLevel);
                                            // A selection goes through SetMonitorLogLevel, which
                                            // updates the shown value at once and corrects it if
                                            // the actor reports failure.
                                            builder.AddAttribute(212, "ValueChanged", EventCallback.Factory.Create<NLog.LogLevel>(this, SetMonitorLogLevel));
                                            builder.AddAttribute(213, "ChildContent", (RenderFragment)(builder =>
                                            {
                                                // Same option list as the console selector, so a
                                                // level discovered on either side is offered on
                                                // both.
                                                foreach (var level in suitLevels)
                                                {
                                                    builder.OpenComponent<MudSelectItem<NLog.LogLevel>>(214);
                                                    builder.AddAttribute(215, "Value", level);
                                                    builder.AddAttribute(216, "ChildContent", (RenderFragment)(builder => builder.AddContent(217, level.Name)));
                                                    builder.CloseComponent();
                                                }
                                            }));
                                            builder.CloseComponent();
                                            if (_monitorLogLevelProcessed)
                                            {
                                                builder.OpenComponent<MudProgressCircular>(218);
                                                builder.AddAttribute(219, "Size", Size.Small);
                                                builder.AddAttribute(220, "Class", "mt-2");
                                                builder.AddAttribute(221, "Style", "color: var(--mud-palette-dark); width:1.4rem; height:1.4rem;");
                                                builder.AddAttribute(222, "Indeterminate", true);
                                                builder.CloseComponent();
                                            }
                                        }));
                                        builder.CloseComponent();
                                    }));
                                    builder.CloseComponent();

                                    // Стеки монитора
                                    builder.OpenComponent<MudItem>(224);
                                    builder.AddAttribute(225, "ChildContent", (RenderFragment)(builder =>
                                    {
                                        builder.OpenComponent<MudStack>(226);
                                        builder.AddAttribute(227, "Row", false);
                                        builder.AddAttribute(228, "ChildContent", (RenderFragment)(builder =>
                                        {
                                            builder.OpenComponent<MudStack>(229);
                                            builder.AddAttribute(230, "Row", true);
                                            builder.AddAttribute(231, "ChildContent", (RenderFragment)(builder =>
                                            {
                                                builder.OpenComponent<MudFab>(232);
                                                builder.AddAttribute(233, "Label", "Стеки");
                                                // The monitor stack and dump buttons depend only on
                                                // MonitorStatus. The process is still looked up by
                                                // name on click, so a running status with no
                                                // matching process ends in the not-found notice.
                                                builder.AddAttribute(234, "Disabled", workSpace.MonitorStatus != true);
                                                builder.AddAttribute(235, "Style", "text-transform:none;width:200px");
                                                builder.AddAttribute(236, "Color", Color.Default);
                                                builder.AddAttribute(237, "Size", Size.Small);
                                                builder.AddAttribute(238, "DropShadow", false);
                                                builder.AddAttribute(239, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, MonitorStackDiagnostics));
                                                builder.CloseComponent();
                                                if (_monitorStackProcessing)
                                                {
                                                    builder.OpenComponent<MudProgressCircular>(240);
                                                    builder.AddAttribute(241, "Size", Size.Small);
                                                    builder.AddAttribute(242, "Class", "mt-2");
                                                    builder.AddAttribute(243, "Style", "color: var(--mud-palette-dark); width:1.4rem; height:1.4rem;");
                                                    builder.AddAttribute(244, "Indeterminate", true);
                                                    builder.CloseComponent();
                                                }
                                            }));
                                            builder.CloseComponent();
                                            if (!string.IsNullOrEmpty(_monitorStackFile))
                                            {
                                                builder.OpenComponent<MudTooltip>(245);
                                                builder.AddAttribute(246, "Text", "Скачать");
                                                builder.AddAttribute(247, "ChildContent", (RenderFragment)(builder =>
                                                {
                                                    builder.OpenComponent<MudNavLink>(248);
                                                    builder.AddAttribute(249, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => Load(_monitorStackFile)));
                                                    builder.AddAttribute(250, "Class", "custom-text-link-navlink");
                                                    builder.AddAttribute(251, "Style", "border-radius:0.2rem;min-width:300px;min-height:30px");
                                                    builder.AddAttribute(252, "ChildContent", (RenderFragment)(builder =>
                                                    {
                                                        builder.OpenComponent<MudStack>(253);
                                                        builder.AddAttribute(254, "Row", true);
                                                        builder.AddAttribute(255, "ChildContent", (RenderFragment)(builder =>
                                                        {
                                                            builder.OpenComponent<MudText>(256);
                                                            builder.AddAttribute(257, "Class", "pl-2 custom-text-link");
                                                            builder.AddAttribute(258, "Typo", Typo.body2);
                                                            builder.AddAttribute(259, "ChildContent", (RenderFragment)(builder => builder.AddContent(260, _monitorStackFile)));
                                                            builder.CloseComponent();
                                                        }));
                                                        builder.CloseComponent();
                                                    }));
                                                    builder.CloseComponent();
                                                }));
                                                builder.CloseComponent();
                                            }
                                        }));
                                        builder.CloseComponent();
                                    }));
                                    builder.CloseComponent();

                                    // Дамп памяти монитора
                                    builder.OpenComponent<MudItem>(262);
                                    builder.AddAttribute(263, "ChildContent", (RenderFragment)(builder =>
                                    {
                                        builder.OpenComponent<MudStack>(264);
                                        builder.AddAttribute(265, "Row", false);
                                        builder.AddAttribute(266, "ChildContent", (RenderFragment)(builder =>
                                        {
                                            builder.OpenComponent<MudStack>(267);
                                            builder.AddAttribute(268, "Row", true);
                                            builder.AddAttribute(269, "ChildContent", (RenderFragment)(builder =>
                                            {
                                                builder.OpenComponent<MudFab>(270);
                                                builder.AddAttribute(271, "Label", "Дамп памяти");
                                                builder.AddAttribute(272, "Disabled", workSpace.MonitorStatus != true);
                                                builder.AddAttribute(273, "Style", "text-transform:none;width:200px");
                                                builder.AddAttribute(274, "Color", Color.Default);
                                                builder.AddAttribute(275, "Size", Size.Small);
                                                builder.AddAttribute(276, "DropShadow", false);
                                                builder.AddAttribute(277, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, MonitorGcDumpDiagnostics));
                                                builder.CloseComponent();
                                                // The dump spinner stays up through both collect and
                                                // conversion, since both run inside one
                                                // CaptureGcDumpAsync call.
                                                if (_monitorDumpProcessing)
                                                {
                                                    builder.OpenComponent<MudProgressCircular>(278);
                                                    builder.AddAttribute(279, "Size", Size.Small);
                                                    builder.AddAttribute(280, "Class", "mt-2");
                                                    builder.AddAttribute(281, "Style", "color: var(--mud-palette-dark); width:1.4rem; height:1.4rem;");
                                                    builder.AddAttribute(282, "Indeterminate", true);
                                                    builder.CloseComponent();
                                                }
                                            }));
                                            builder.CloseComponent();
                                            if (!string.IsNullOrEmpty(_monitorDumpFile))
                                            {
                                                builder.OpenComponent<MudTooltip>(283);
                                                builder.AddAttribute(284, "Text", "Скачать");
                                                builder.AddAttribute(285, "ChildContent", (RenderFragment)(builder =>
                                                {
                                                    builder.OpenComponent<MudNavLink>(286);
                                                    builder.AddAttribute(287, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => Load(_monitorDumpFile)));
                                                    builder.AddAttribute(288, "Class", "custom-text-link-navlink");
                                                    builder.AddAttribute(289, "Style", "border-radius:0.2rem;min-width:300px;min-height:30px");
                                                    builder.AddAttribute(290, "ChildContent", (RenderFragment)(builder =>
                                                    {
                                                        builder.OpenComponent<MudStack>(291);
                                                        builder.AddAttribute(292, "Row", true);
                                                        builder.AddAttribute(293, "ChildContent", (RenderFragment)(builder =>
                                                        {
                                                            builder.OpenComponent<MudText>(294);
                                                            builder.AddAttribute(295, "Class", "pl-2 custom-text-link");
                                                            builder.AddAttribute(296, "Typo", Typo.body2);
                                                            builder.AddAttribute(297, "ChildContent", (RenderFragment)(builder => builder.AddContent(298, _monitorDumpFile)));
                                                            builder.CloseComponent();
                                                        }));
                                                        builder.CloseComponent();
                                                    }));
                                                    builder.CloseComponent();
                                                }));
                                                builder.CloseComponent();
                                            }
                                            if (!string.IsNullOrEmpty(_monitorDumpTextFile))
                                            {
                                                builder.OpenComponent<MudTooltip>(299);
                                                builder.AddAttribute(300, "Text", "Скачать");
                                                builder.AddAttribute(301, "ChildContent", (RenderFragment)(builder =>
                                                {
                                                    builder.OpenComponent<MudNavLink>(302);
                                                    builder.AddAttribute(303, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => Load(_monitorDumpTextFile)));
                                                    builder.AddAttribute(304, "Class", "custom-text-link-navlink");
                                                    builder.AddAttribute(305, "Style", "border-radius:0.2rem;min-width:300px;min-height:30px");
                                                    builder.AddAttribute(306, "ChildContent", (RenderFragment)(builder =>
                                                    {
                                                        builder.OpenComponent<MudStack>(307);
                                                        builder.AddAttribute(308, "Row", true);
                                                        builder.AddAttribute(309, "ChildContent", (RenderFragment)(builder =>
                                                        {
                                                            builder.OpenComponent<MudText>(310);
                                                            builder.AddAttribute(311, "Class", "pl-2 custom-text-link");
                                                            builder.AddAttribute(312, "Typo", Typo.body2);
                                                            builder.AddAttribute(313, "ChildContent", (RenderFragment)(builder => builder.AddContent(314, _monitorDumpTextFile)));
                                                            builder.CloseComponent();
                                                        }));
                                                        builder.CloseComponent();
                                                    }));
                                                    builder.CloseComponent();
                                                }));
                                                builder.CloseComponent();
                                            }
                                        }));
                                        builder.CloseComponent();
                                    }));
                                    builder.CloseComponent();

                                    // Сборка мусора в мониторе
                                    builder.OpenComponent<MudItem>(316);
                                    builder.AddAttribute(317, "ChildContent", (RenderFragment)(builder =>
                                    {
                                        builder.OpenComponent<MudStack>(318);
                                        builder.AddAttribute(319, "Row", true);
                                        builder.AddAttribute(320, "Class", "align-items-center");
                                        builder.AddAttribute(321, "ChildContent", (RenderFragment)(builder =>
                                        {
                                            builder.OpenComponent<MudFab>(322);
                                            builder.AddAttribute(323, "Label", "GC Collect");
                                            // Disabled while the monitor is not running or a GC
                                            // request is pending.
                                            builder.AddAttribute(324, "Disabled", workSpace.MonitorStatus != true || _monitorGcCollect);
                                            builder.AddAttribute(325, "Style", "text-transform:none;width:200px");
                                            builder.AddAttribute(326, "Color", Color.Default);
                                            builder.AddAttribute(327, "Size", Size.Small);
                                            builder.AddAttribute(328, "DropShadow", false);
                                            builder.AddAttribute(329, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, MonitorGcCollect));
                                            builder.CloseComponent();
                                            if (_monitorGcCollect)
                                            {
                                                builder.OpenComponent<MudProgressCircular>(330);
                                                builder.AddAttribute(331, "Size", Size.Small);
                                                builder.AddAttribute(332, "Class", "mt-2");
                                                builder.AddAttribute(333, "Style", "color: var(--mud-palette-dark); width:1.4rem; height:1.4rem;");
                                                builder.AddAttribute(334, "Indeterminate", true);
                                                builder.CloseComponent();
                                            }
                                        }));
                                        builder.CloseComponent();
                                    }));
                                    builder.CloseComponent();

                                    // Метрики
                                    builder.OpenComponent<MudTooltip>(336);
                                    builder.AddAttribute(337, "Text", "Открыть страницу метрик");
                                    builder.AddAttribute(338, "ChildContent", (RenderFragment)(builder =>
                                    {
                                        builder.OpenComponent<MudLink>(339);
                                        // Opens the metrics page in a new tab. The address is
                                        // built from the host's DNS name and the same port that
                                        // DownloadMetricsFromUrl reads locally.
                                        builder.AddAttribute(340, "Href", "http://" + CommonData.MyDNSName + ":9184/metrics");
                                        builder.AddAttribute(341, "Target", "_blank");
                                        builder.AddAttribute(342, "Color", Color.Info);
                                        builder.AddAttribute(343, "Style", "font-size:1rem;font-weight:500;");
                                        builder.AddAttribute(344, "Class", "mb-4");
                                        builder.AddAttribute(345, "ChildContent", (RenderFragment)(builder =>
                                        {
                                            builder.OpenComponent<MudIcon>(346);
                                            builder.AddAttribute(347, "Size", Size.Small);
                                            builder.AddAttribute(348, "Icon", "<path d=\"M0 0h24v24H0V0z\" fill=\"none\"/><path d=\"M18 19H6c-.55 0-1-.45-1-1V6c0-.55.45-1 1-1h5c.55 0 1-.45 1-1s-.45-1-1-1H5c-1.11 0-2 .9-2 2v14c0 1.1.9 2 2 2h14c1.1 0 2-.9 2-2v-6c0-.55-.45-1-1-1s-1 .45-1 1v5c0 .55-.45 1-1 1zM14 4c0 .55.45 1 1 1h2.59l-9.13 9.13c-.39.39-.39 1.02 0 1.41.39.39 1.02.39 1.41 0L19 6.41V9c0 .55.45 1 1 1s1-.45 1-1V4c0-.55-.45-1-1-1h-5c-.55 0-1 .45-1 1z\"/>");
                                            builder.AddAttribute(349, "Color", Color.Info);
                                            builder.AddAttribute(350, "Class", "mt-n1");
                                            builder.CloseComponent();
                                            builder.AddContent(351, "Метрики");
                                        }));
                                        builder.CloseComponent();
                                    }));
                                    builder.CloseComponent();

                                    builder.OpenComponent<MudTooltip>(353);
                                    builder.AddAttribute(354, "Text", "Скачать метрики в текстовый файл");
                                    builder.AddAttribute(355, "ChildContent", (RenderFragment)(builder =>
                                    {
                                        builder.OpenComponent<MudFab>(356);
                                        builder.AddAttribute(357, "Label", "Скачать");
                                        builder.AddAttribute(358, "Disabled", workSpace.MonitorStatus != true);
                                        builder.AddAttribute(359, "Style", "text-transform:none;width:200px");
                                        builder.AddAttribute(360, "Color", Color.Default);
                                        builder.AddAttribute(361, "Size", Size.Small);
                                        builder.AddAttribute(362, "DropShadow", false);
                                        // Saves the metrics text through DownloadMetricsFromUrl.
                                        // The button is disabled while the monitor is not running,
                                        // though the download itself never checks the monitor.
                                        builder.AddAttribute(363, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, DownloadMetricsFromUrl));
                                        builder.CloseComponent();
                                    }));
                                    builder.CloseComponent();

                                    // Периодический сбор диагностической информации монитора
                                    builder.OpenComponent<MudText>(365);
                                    builder.AddAttribute(366, "Typo", Typo.button);
                                    builder.AddAttribute(367, "ChildContent", (RenderFragment)(builder => builder.AddContent(368, "Сделать несколько \"снимков\" диагностической информации")));
                                    builder.CloseComponent();

                                    builder.OpenComponent<MudStack>(370);
                                    builder.AddAttribute(371, "Row", true);
                                    builder.AddAttribute(372, "Style", "align-items: end; width: fit-content;gap:0.2rem !important;");
                                    builder.AddAttribute(373, "ChildContent", (RenderFragment)(builder =>
                                    {
                                        // Snapshot count. Each change is stored at once and
                                        // becomes the first number of the request Description on
                                        // the next Start or Stop.
                                        builder.OpenComponent<MudTextField<int>>(374);
                                        builder.AddAttribute(375, "class", "custom-textfeeld");
                                        builder.AddAttribute(376, "Style", "width:45px;height:20px;");
                                        builder.AddAttribute(377, "Variant", Variant.Outlined);
                                        builder.AddAttribute(378, "Value", _monitorDiagnosticMaxCollect);
                                        builder.AddAttribute(379, "ValueChanged", EventCallback.Factory.Create<int>(this, (int e) =>
                                        {
                                            _monitorDiagnosticMaxCollect = e;
                                            Refresh();
                                        }));
                                        builder.CloseComponent();

                                        builder.OpenComponent<MudText>(381);
                                        builder.AddAttribute(382, "Typo", Typo.button);
                                        builder.AddAttribute(383, "Class", "mt-0 ml-2 mr-2");
                                        builder.AddAttribute(384, "ChildContent", (RenderFragment)(builder => builder.AddContent(385, " раз  с интервалом ")));
                                        builder.CloseComponent();

                                        // Interval, labelled in minutes. It is sent as the second
                                        // number of the same Description.
                                        builder.OpenComponent<MudTextField<int>>(387);
                                        builder.AddAttribute(388, "class", "custom-textfeeld");
                                        builder.AddAttribute(389, "Style", "width:45px;height:20px;");
                                        builder.AddAttribute(390, "Variant", Variant.Outlined);
                                        builder.AddAttribute(391, "Value", _monitorDiagnosticCollectInterval);
                                        builder.AddAttribute(392, "ValueChanged", EventCallback.Factory.Create<int>(this, (int e) =>
                                        {
                                            _monitorDiagnosticCollectInterval = e;
                                            Refresh();
                                        }));
                                        builder.CloseComponent();

                                        builder.OpenComponent<MudText>(394);
                                        builder.AddAttribute(395, "Typo", Typo.button);
                                        builder.AddAttribute(396, "Class", "mt-0 ml-2");
                                        builder.AddAttribute(397, "ChildContent", (RenderFragment)(builder => builder.AddContent(398, " мин ")));
                                        builder.CloseComponent();

                                        builder.OpenComponent<MudItem>(400);
                                        builder.AddAttribute(401, "Class", "ml-3 mt-3");
                                        builder.AddAttribute(402, "ChildContent", (RenderFragment)(builder =>
                                        {
                                            builder.OpenComponent<MudFab>(403);
                                            // One button toggles the collection. It reads Start
                                            // while idle and Stop while running, and passes the
                                            // opposite of the current flag, so a click while idle
                                            // starts collecting and a click while running stops
                                            // it.
                                            builder.AddAttribute(404, "Label", !_monitorDiagnosticProcessing ? "Старт" : "Стоп");
                                            builder.AddAttribute(405, "Disabled", workSpace.MonitorStatus != true);
                                            builder.AddAttribute(406, "Style", "text-transform:none;width:100px");
                                            builder.AddAttribute(407, "Color", Color.Default);
                                            builder.AddAttribute(408, "Size", Size.Small);
                                            builder.AddAttribute(409, "DropShadow", false);
                                            builder.AddAttribute(410, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => MonitorDiagnosticCollect(!_monitorDiagnosticProcessing)));
                                            builder.CloseComponent();
                                        }));
                                        builder.CloseComponent();

                                        // The spinner shows from Start until the monitor's answer
                                        // or a Stop clears the flag.
                                        if (_monitorDiagnosticProcessing)
                                        {
                                            builder.OpenComponent<MudTooltip>(411);
                                            builder.AddAttribute(412, "Text", "Выполняется..");
                                            builder.AddAttribute(413, "ChildContent", (RenderFragment)(builder =>
                                            {
                                                builder.OpenComponent<MudProgressCircular>(414);
                                                builder.AddAttribute(415, "Size", Size.Small);
                                                builder.AddAttribute(416, "Style", "color: var(--mud-palette-dark); width:1.4rem; height:1.4rem;");
                                                builder.AddAttribute(417, "Indeterminate", true);
                                                builder.CloseComponent();
                                            }));
                                            builder.CloseComponent();
                                        }
                                    }));
                                    builder.CloseComponent();

                                    // Links are listed only after the run has ended and the answer
                                    // named files. Each link captures its own path from the
                                    // foreach variable, so two paths give two links that download
                                    // different files.
                                    if (!_monitorDiagnosticProcessing && _monitorDiagnosticFilePath.Count > 0)
                                    {
                                        foreach (var filePath in _monitorDiagnosticFilePath)
                                        {
                                            builder.OpenComponent<MudTooltip>(418);
                                            builder.AddAttribute(419, "Text", "Скачать");
                                            builder.AddAttribute(420, "ChildContent", (RenderFragment)(builder =>
                                            {
                                                builder.OpenComponent<MudNavLink>(421);
                                                builder.AddAttribute(422, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => Load(filePath)));
                                                builder.AddAttribute(423, "Class", "custom-text-link-navlink");
                                                builder.AddAttribute(424, "Style", "border-radius:0.2rem;min-width:300px;min-height:30px");
                                                builder.AddAttribute(425, "ChildContent", (RenderFragment)(builder =>
                                                {
                                                    builder.OpenComponent<MudStack>(426);
                                                    builder.AddAttribute(427, "Row", true);
                                                    builder.AddAttribute(428, "ChildContent", (RenderFragment)(builder =>
                                                    {
                                                        builder.OpenComponent<MudText>(429);
                                                        builder.AddAttribute(430, "Class", "pl-2 custom-text-link");
                                                        builder.AddAttribute(431, "Typo", Typo.body2);
                                                        builder.AddAttribute(432, "ChildContent", (RenderFragment)(builder => builder.AddContent(433, filePath)));
                                                        builder.CloseComponent();
                                                    }));
                                                    builder.CloseComponent();
                                                }));
                                                builder.CloseComponent();
                                            }));
                                            builder.CloseComponent();
                                        }
                                    }
                                }));
                                builder.CloseComponent();
                            }));
                            builder.CloseComponent();
                        }));
                        builder.CloseComponent();
                    }));
                    builder.CloseComponent();
                }));
                builder.CloseComponent();
            }));
            builder.CloseComponent();
        }

    }
}
