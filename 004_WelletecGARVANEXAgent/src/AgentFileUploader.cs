/*
 * Streams files from this agent to a requesting monitor actor in chunks of at most 1 MiB. A
 * Copyfromstart request picks the source and opens it. The source can be a day's agent log built
 * from journalctl on Linux or from rolled log files on Windows, a Windows event-log export, or a
 * plain path. The agent then sends the first chunk and arms a five-minute TimeoutStop. Each later
 * CopyWaiting pulls the next chunk and re-arms the timer, CopyResend repeats the last chunk, and
 * an empty chunk ends the transfer. The stream, buffer, byte count, host id and timer are instance
 * fields, so one actor instance carries one transfer at a time.
 */
using Welletec.GARVANEX.Grpc;
using FakeAgent.Helpers;
using Google.Protobuf;
using Microsoft.Extensions.Logging;
using Proto;
using Welletec.GARVANEX.Common;
using Welletec.GARVANEX.DCTX;
using Welletec.GARVANEX.DCTX.Events.Windows;
using Microsoft.Win32;
using System.Linq;
using Proto.Timers;
using System.Globalization;
using System.IO;
using StringExtensions = Welletec.GARVANEX.Common.StringExtensions;
using System.Text;

namespace Welletec.GARVANEX.Agent
{
    /// <summary>
    /// A new Copyfromstart overwrites the stream, buffer contents and timer left by any earlier
    /// transfer on the same instance.
    /// </summary>
    public class AgentFileUploader : IActor
    {
        private readonly ILogger logger;
        /// <summary>
        /// Upper bound for one chunk and the size of the shared buffer: 1048576 bytes is 1 MiB.
        /// </summary>
        private const int _bufferlenght = 1048576; // for chunked file exchange
        /// <summary>
        /// Open from Copyfromstart until the final empty chunk, a TimeoutStop or an error; each
        /// CopyWaiting continues reading from where the previous read stopped.
        /// </summary>
        private FileStream _fileStream;
        /// <summary>
        /// Number of valid bytes in the buffer from the latest read; CopyResend resends exactly
        /// this many, so it must stay unchanged until the next read.
        /// </summary>
        private int _bytesread;
        /// <summary>
        /// Echoed on every chunk; only Copyfromstart and CopyResend set it, and CopyWaiting reuses
        /// the stored value.
        /// </summary>
        private int hostId;
        private Scheduler _scheduler;
        /// <summary>
        /// Handle of the single pending TimeoutStop, cancelled before each next chunk so that only
        /// one timeout is ever pending.
        /// </summary>
        private CancellationTokenSource _token;
        // Объявление буфера для файла
        byte[] buffer = new byte[_bufferlenght];

        /// <summary>
        /// Collects journalctl output and error notes; process callbacks write it and GetLinuxLog
        /// returns it once the exit event fires.
        /// </summary>
        string logContent = "";
        public AgentFileUploader()
        {
            logger = CommonData.LoggerFactory.CreateLogger<AgentFileUploader>();
        }

        /// <summary>
        /// Completes synchronously, so all file opening, log assembly and reading happen inside
        /// this call, and the actor takes no other message until it returns.
        /// </summary>
        public Task ReceiveAsync(IContext context)
        {
            switch (context.Message)
            {
                // Fires when the monitor has not asked for the next chunk within five minutes, and
                // releases the file handle.
                case TimeoutStop:
                    CommonData.LogWarning(logger, "Ожидаем отправки файла к клиенту!");
                    _fileStream?.Close();
                    _fileStream?.Dispose();
                    break;
                case Grpc.DOWNLOAD download:
                    {
                        CommonData.LogWarning(logger, $"получена команда {download}");
                        string monitorHost = AgentSettingsService.AgentSettings.MonitorHost;
                        // The reply target uses the configured monitor host, the fixed port 7182
                        // and the sender's actor id; SenderAddr from the request only appears in a
                        // log line.
                        PID clientpid = PID.FromAddress($"{monitorHost}:7182", download.SenderId);

                        try
                        {
                            switch (download.Command)
                            {
                                // The only branch that opens a file, sends the first chunk and
                                // arms the timer.
                                case DownLoadCommand.Copyfromstart:
                                    hostId = download.HostId;

                                    // Проверяем спец имена
                                    if (download.LocalFileName.StartsWith("CommonLog_"))
                                    {
                                        // Drops the 10-character prefix, leaving only the stamp.
                                        var sdt = download.LocalFileName[10..];
                                        CommonData.LogWarning(logger, $"Обработка имени лога-файла {sdt}");
                                        // Без учета регионов                                    
                                        var formatProvider = CultureInfo.InvariantCulture;
                                        // An exact format with the invariant culture makes the
                                        // colons and two-digit year parse the same under any
                                        // regional settings. Any other text, including trailing
                                        // characters, fails and becomes an Error reply through the
                                        // catch.
                                        if (DateTime.TryParseExact(sdt, "dd:MM:yy HH:mm", formatProvider, DateTimeStyles.None, out var start))
                                        {
                                            var file = "";
                                            // A non-empty AgentId selects the per-agent log from
                                            // FASeparateFileLogger instead of the host logs; if
                                            // none is found, file stays empty and the request
                                            // fails below.
                                            if (!string.IsNullOrEmpty(download.AgentId)) // для фейк агентов 
                                            {
                                                var fakelogger = FASeparateFileLogger.GetFileLogger(download.AgentId);
                                                if (fakelogger != null)
                                                    file = fakelogger.GetLog(start);
                                                CommonData.LogWarning(logger, $"Фейковый лог заборщика журнала. Файл: {file}");
                                            }
                                            else
                                            {
                                                if (System.OperatingSystem.IsLinux())
                                                {
                                                    // The path is needed before the first chunk, so the
                                                    // asynchronous Linux collector is run to completion
                                                    // here.
                                                    file = AsyncHelper.RunSync(() => GetLinuxLogFile(start));                                                    
                                                }
                                                else // Для Windows
                                                {
                                                    file = GetWindowsLog(start);
                                                }
                                            }

                                            // An empty path and a missing file both end in an
                                            // exception, which the catch block turns into an Error
                                            // reply.
                                            if (!string.IsNullOrEmpty(file) && File.Exists(file))
                                            {
                                                CommonData.LogWarning(logger, $"Заработала тотал выгрузка и отправка на монитор. Target: '{download.SenderAddr}:{download.SenderId}'");
                                                _fileStream = new FileStream(file, FileMode.Open, FileAccess.Read);
                                                // An empty file gives an empty first chunk, the same
                                                // shape as the final chunk CopyWaiting sends.
                                                _bytesread = _fileStream.Read(buffer, 0, _bufferlenght);
                                                context.Send(clientpid,
                                                    new DOWNLOAD()
                                                    {
                                                        Command = DownLoadCommand.Copy,
                                                        Data = ByteString.CopyFrom(buffer, 0, _bytesread),
                                                        HostId = hostId,
                                                        SenderAddr = context.Self.Address,
                                                        SenderId = context.Self.Id
                                                    });
                                                // SendOnce returns the token kept in _token, which
                                                // CopyWaiting and the catch block use to cancel the
                                                // timeout.
                                                _scheduler = new Scheduler(context);
                                                _token = _scheduler.SendOnce(TimeSpan.FromMinutes(5), context.Self, new TimeoutStop());
                                            }
                                            else
                                            {
                                                throw new Exception("Не удалось выгрузить лог-файл для передачи");
                                            }
                                        }
                                        else
                                        {
                                            throw new Exception("Не удалось обработать дату сборщика тотал - неверный формат команды");
                                        }
                                    }
                                    else if (download.LocalFileName.StartsWith("EventLog_", StringComparison.InvariantCultureIgnoreCase))
                                    {
                                        var sdt = download.LocalFileName[9..];
                                        CommonData.LogWarning(logger, $"Обработка имени журналов событий Windows {sdt}");

                                        // Без учета регионов 

                                        // Дата начала из имени
                                        var formatProvider = CultureInfo.InvariantCulture;
                                        var start_string = sdt[..14];
                                        sdt = sdt[15..];
                                        var end_string = sdt[..14];
                                        sdt = sdt[15..];

                                        // Both stamps must parse; nothing here checks that end
                                        // comes after start.
                                        if (DateTime.TryParseExact(start_string, "dd:MM:yy HH:mm", formatProvider, DateTimeStyles.None, out var start)
                                            && DateTime.TryParseExact(end_string, "dd:MM:yy HH:mm", formatProvider, DateTimeStyles.None, out var end))
                                        {
                                            // Имя логов из имени
                                            var eventlogname = sdt;

                                            // On Linux the request is only logged, so no stream is
                                            // opened, no timer is armed and no reply is sent.
                                            if (System.OperatingSystem.IsLinux()) // для Linux
                                            {
                                                logger?.LogError($"Неправильный запрос: Журналирование событий {CommonData.Hostname}: Linux");
                                            }
                                            else // Для Windows
                                            {
                                                // The tuple carries a success flag, the exported
                                                // file path, and error text that goes into the
                                                // exception message.
                                                var resp = MyEventLogReader.ExportLog(eventlogname, CommonData.AppVersion, start, end);
                                                if (resp.Item1)
                                                {
                                                    var exportpath = resp.Item2;
                                                    CommonData.LogWarning(logger, $"Заработала выгрузка журнала событий и отправка на монитор");
                                                    _fileStream = new FileStream(exportpath, FileMode.Open, FileAccess.Read);
                                                    _bytesread = _fileStream.Read(buffer, 0, _bufferlenght);
                                                    context.Send(clientpid,
                                                        new DOWNLOAD()
                                                        {
                                                            Command = DownLoadCommand.Copy,
                                                            Data = ByteString.CopyFrom(buffer, 0, _bytesread),
                                                            HostId = hostId,
                                                            SenderAddr = context.Self.Address,
                                                            SenderId = context.Self.Id
                                                        });
                                                    _scheduler = new Scheduler(context);
                                                    _token = _scheduler.SendOnce(TimeSpan.FromMinutes(5), context.Self, new TimeoutStop());
                                                }
                                                else
                                                {
                                                    throw new Exception($"Не удалось выгрузить файл журнала событий для передачи: {resp.Item3}");
                                                }
                                            }
                                        }
                                        else
                                        {
                                            throw new Exception("Не удалось обработать запрос журнала событий: неверный формат команды");
                                        }
                                    }
                                    else if (File.Exists(download.LocalFileName)) // Обычный файлы
                                    {
                                        CommonData.LogError(logger, $"Файл найден: {download.LocalFileName} и будет отправлен {clientpid}");
                                        _fileStream = new FileStream(download.LocalFileName, FileMode.Open, FileAccess.Read);
                                        _bytesread = _fileStream.Read(buffer, 0, _bufferlenght);
                                        context.Send(clientpid,
                                        new DOWNLOAD()
                                        {
                                            Command = DownLoadCommand.Copy,
                                            Data = ByteString.CopyFrom(buffer, 0, _bytesread),
                                            HostId = hostId,
                                            SenderAddr = context.Self.Address,
                                            SenderId = context.Self.Id
                                        });
                                        _scheduler = new Scheduler(context);
                                        _token = _scheduler.SendOnce(TimeSpan.FromMinutes(5), context.Self, new TimeoutStop());
                                    }
                                    else
                                    {
                                        CommonData.LogError(logger, $"Файл не найден: {download.LocalFileName}");
                                        context.Send(clientpid,
                                        new DOWNLOAD()
                                        {
                                            Error = $"File not found {download.LocalFileName}",
                                            Command = DownLoadCommand.Copy,
                                            HostId = hostId,
                                            SenderAddr = context.Self.Address,
                                            SenderId = context.Self.Id
                                        });
                                    }
                                    break;
                                // The monitor asks for the next chunk. Cancelling the pending
                                // timeout first keeps TimeoutStop from closing the stream
                                // mid-transfer; this relies on a transfer opened earlier by
                                // Copyfromstart.
                                case DownLoadCommand.CopyWaiting:
                                    {
                                        _token.Cancel();
                                        _token.Dispose();
                                        // Overwrites the buffer, so the previous chunk can no
                                        // longer be resent.
                                        _bytesread = _fileStream.Read(buffer, 0, _bufferlenght);
                                        context.Send(clientpid,
                                            new DOWNLOAD()
                                            {
                                                Command = DownLoadCommand.Copy,
                                                Data = ByteString.CopyFrom(buffer, 0, _bytesread),
                                                HostId = hostId,
                                                SenderAddr = context.Self.Address,
                                                SenderId = context.Self.Id
                                            });
                                        // Zero bytes means end of file. The empty chunk just sent
                                        // is the end marker, and the stream closes without a new
                                        // timer. For a 2.5 MiB file the chunks are 1 MiB at
                                        // Copyfromstart, then 1 MiB, 0.5 MiB and finally 0 bytes
                                        // on the third CopyWaiting.
                                        if (_bytesread == 0)
                                        {
                                            _fileStream?.Close();
                                            _fileStream?.Dispose();
                                        }
                                        else
                                        {
                                            _token = _scheduler.SendOnce(TimeSpan.FromMinutes(5), context.Self, new TimeoutStop());
                                        }
                                    }
                                    break;
                                // Repeats the buffer exactly as last read; the stream position and
                                // timer are untouched, and HostId comes from this request.
                                case DownLoadCommand.CopyResend:
                                    hostId = download.HostId;
                                    context.Send(clientpid,
                                            new DOWNLOAD()
                                            {
                                                Command = DownLoadCommand.Copy,
                                                Data = ByteString.CopyFrom(buffer, 0, _bytesread),
                                                HostId = hostId,
                                                SenderAddr = context.Self.Address,
                                                SenderId = context.Self.Id
                                            });
                                    break;
                            };
                        }
                        catch (Exception ex)
                        {
                            // Any failure cancels the timer, sends the exception text as an Error
                            // reply without HostId, and closes the stream.
                            _token?.Cancel();
                            _token?.Dispose();
                            logger?.LogError($"AgentFileUploader error: {ex.Message}");
                            context.Send(clientpid,
                                new DOWNLOAD()
                                {
                                    Error = ex.Message,
                                    Command = DownLoadCommand.Copy,                                    
                                    SenderAddr = context.Self.Address,
                                    SenderId = context.Self.Id
                                });
                            _fileStream?.Close();
                            _fileStream?.Dispose();
                        }
                    }
                    break;
            }

            return Task.CompletedTask;
        }        

        /// <summary>
        /// Writes the agent journal since start into a fixed folder tree, creating each level with
        /// sudo mkdir. If a level cannot be created, it falls back to the parent, so the file may
        /// land higher up. The name is total_dd.MM.yy_HH.mm.log, rewritten on every request, and
        /// its text is UTF-16 through Encoding.Unicode.
        /// </summary>
        private async Task<string> GetLinuxLogFile(DateTime start)
        {
            var totalFolder = "/etc/welletec/garvanex";

            var logPath = "/etc/welletec/garvanex/log";
            var cmd = $"sudo mkdir -p -m 755 {logPath}";
            // mkdir -p succeeds when the folder already exists, so repeated requests leave
            // existing folders as they are.
            await OrdinaryProcess.ExecuteAsync("CreateFolder", "bash", $"-c \"{cmd}\"", (true, true), "", 1000);

            if (Directory.Exists(logPath))
            {
                totalFolder = logPath;

                logPath = totalFolder + "/total";
                cmd = $"sudo mkdir -p -m 755 {logPath}";
                await OrdinaryProcess.ExecuteAsync("CreateFolder", "bash", $"-c \"{cmd}\"", (true, true), "", 1000);

                if (Directory.Exists(logPath))
                {
                    totalFolder = logPath;
                }
            }

            var totalFileName = totalFolder + $"/total_" + start.ToString("dd.MM.yy_HH.mm") + ".log";

            // Returns whatever text was collected, including timeout or error notes, so a partial
            // journal is still written and sent.
            var result = await GetLinuxLog(start);
            File.WriteAllText(totalFileName, result, Encoding.Unicode);
            CommonData.LogInfo(logger, $"Формирование лог заборщика и выгрузка в файла {totalFileName}");
            return totalFileName;
        }

        /// <summary>
        /// Turns the event-driven process run into an awaitable result. It subscribes to
        /// LogExitedNotify before starting the process so that an early exit is not missed. It then
        /// awaits a TaskCompletionSource that the handler completes with logContent.
        /// </summary>
        private async Task<string> GetLinuxLog(DateTime start)
        {
            logContent = "";
            TaskCompletionSource<string> tcs = new TaskCompletionSource<string>();
            EventHandler handler = (o, args) =>
            {
                CommonData.LogInfo(logger, $"Обработка получения лога");
                // TrySetResult is used because a timeout and an exit can both raise the event, and
                // a second completion is then ignored instead of throwing. The true or false
                // sender is not checked, so a timeout also returns the collected text.
                tcs.TrySetResult(logContent);
            };
            LogExitedNotify += handler;
            // The inner task only starts the process; completion is signalled through the event,
            // not through this await.
            await Task.Run(() => StartLinuxLog(start));
            try
            {
                return await tcs.Task;
            }
            finally
            {
                // Unsubscribing keeps later runs from invoking a handler whose task is already
                // complete.
                LogExitedNotify -= handler;
            }
        }

        /// <summary>
        /// Raised with sender true on a normal exit and false on a timeout or a start failure.
        /// </summary>
        public event EventHandler LogExitedNotify;
        /// <summary>
        /// Runs journalctl for the agent's systemd unit, from start at minute precision to now, and
        /// prints the whole range with no pager. It appends each stdout line to logContent behind a
        /// newline and a space.
        /// </summary>
        private async Task StartLinuxLog(DateTime start)
        {
            var cmd = "/bin/journalctl";
            var options = $"-u welletec-garvanex-agent --since \"{start.ToString("yyyy-MM-dd HH:mm")}\" -e --no-tail --no-pager";
            logContent = "";
            try
            {
                // After 25 seconds the timeout callback adds a note and raises the exit event, so
                // the wait in GetLinuxLog always ends on a timeout.
                int timeoutSec = 25;
                var process = new ProcessWrapper(
                    "ShowLog",
                    cmd,
                    options,
                    timeoutSec, // timeout sec
                    true);
                // delegate - TIMEOUT
                process.TimeoutNotify += (sender, eventArgs) =>
                {
                    logContent += $"\nПревышено время ожидания ({timeoutSec} сек.) - отмена по тайм-ауту";
                    LogExitedNotify.Invoke(false, EventArgs.Empty);
                };

                // delegate - ERROR
                process.ErrorNotify += (sender, eventArgs) =>
                {
                    // The process wrapper passes error text as the sender; anything that is not a
                    // string is recorded under a generic label.
                    var error = sender as string ?? "Redirected error";
                    logContent += "\n Oh, " + error;
                };
                // delegate - OUTPUT
                process.OutputNotify += (sender, eventArgs) =>
                {
                    if (sender != null)
                    {
                        var str = sender as string;
                        if (str != null && !string.IsNullOrEmpty(str))
                            logContent += "\n " + str;
                    }
                };

                // delegate - EXITED
                process.ExitedNotify += (sender, eventArgs) =>
                {
                    LogExitedNotify.Invoke(true, EventArgs.Empty);
                };

                await process.StartProcessAsync();
            }
            catch (Exception ex)
            {
                CommonData.LogError(logger, $@"Ошибка при выгрузке лога: {ex.Message}");
                logContent += $"\n Oh, {ex.Message}";
                // A start failure still raises the event, so the wait in GetLinuxLog ends with the
                // error note in the returned text.
                LogExitedNotify.Invoke(false, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Message type with no data, sent only by this actor to itself through the scheduler.
        /// </summary>
        private class TimeoutStop
        {
        }

        /// <summary>
        /// Finds the agent's rolled log files for the calendar date of start, ignoring the time of
        /// day, in the Windows temp log folder under the app's major version. It returns the single
        /// file's path, a combined file, or an empty string when nothing matches, which makes the
        /// caller fail.
        /// </summary>
        private string GetWindowsLog(DateTime start)
        {
            string logFile = "";
            string windir = Environment.GetEnvironmentVariable("windir") ?? "C:\\Windows";
            if (!string.IsNullOrEmpty(windir))
            {
                var appv = CommonData.AppVersion;
                var loggerdir = $"{windir}\\Temp\\GARVANEX\\{appv.Major}\\Logs\\Agent";
                if (Directory.Exists(loggerdir))
                {
                    DirectoryInfo dir = new DirectoryInfo(loggerdir);
                    FileInfo[] logFiles = dir.GetFiles("Agent*.log");
                    if (logFiles != null && logFiles.Count() > 0)
                    {
                        List<(int, string)> logsToTotal = new List<(int, string)>();
                        var formatProvider = CultureInfo.InvariantCulture;
                        foreach (var file in logFiles)
                        {
                            try
                            {
                                // Expected names are Agent, one character, a 10-character
                                // yyyy-MM-dd date, and an optional numeric roll index. A
                                // 16-character name has no index, while a trailing 3 gives index
                                // 3. Names shorter than 16 characters throw in Substring, and they
                                // are logged and skipped.
                                var skey = Path.GetFileNameWithoutExtension(file.FullName);
                                var namedt = skey.Substring(6, 10);
                                var key = skey.Length > 16 ? skey.Substring(16) : "";
                                var dd = DateTime.ParseExact(namedt, "yyyy-MM-dd", formatProvider);
                                if (dd == start.Date)
                                {
                                    // An unindexed file gets 1000 so it counts as the highest
                                    // index and ends up last in the combined text; a suffix that
                                    // is not a number is skipped silently.
                                    if (key == "") logsToTotal.Add((1000, file.FullName));
                                    else
                                    {
                                        if (int.TryParse(key, out var index))
                                        {
                                            logsToTotal.Add((index, file.FullName));
                                        }
                                    }
                                }
                            }
                            catch (Exception ex)
                            {
                                CommonData.LogErrorPlus("GetWindowsLog.Error " + ex.Message);
                            }
                        }

                        // A single match is sent as it is, without copying.
                        if (logsToTotal.Count() == 1) logFile = logsToTotal[0].Item2;
                        else if (logsToTotal.Count > 1)
                        {
                            // The combined file is named by date alone, so repeated requests for
                            // the same day overwrite it.
                            string totalLogFile = Path.Combine(loggerdir, "total", $"total_{start.ToString("dd.MM.yy")}.log");
                            Directory.CreateDirectory(Path.Combine(loggerdir, "total"));
                            // Empties any previous combined file before the append below.
                            File.WriteAllText(totalLogFile, "", Encoding.Unicode);
                            string log = "";
                            // Goes from the highest index down and prepends each file, so the
                            // output ascends. Indices 1, 2 and an unindexed 1000 are read as 1000,
                            // 2, 1 and written as 1, 2, 1000. Reading stops once the text passes
                            // 262144000 UTF-8 bytes (250 MiB); the file that crosses the limit is
                            // kept, and lower-index files are dropped.
                            foreach (var logFile_ in logsToTotal.OrderByDescending(logFile => logFile.Item1))
                            {
                                var l = File.ReadAllText(logFile_.Item2);
                                log = l + Environment.NewLine + log;
                                var byteCount = Encoding.UTF8.GetByteCount(log);
                                if (byteCount > 262144000) break;
                            }
                            // Opened in append mode, so the text follows whatever the truncating
                            // write above left in the file.
                            using (StreamWriter w = new StreamWriter(totalLogFile, true))
                            {
                                w.Write(log);
                            }
                            logFile = totalLogFile;                            
                        }
                    }
                }
                else
                {
                    // A missing folder is only logged; the empty result makes the caller reply
                    // with an error.
                    CommonData.LogError("Папка не найдена: " + loggerdir);
                }
            }
            return logFile;
        }
    }
} 
