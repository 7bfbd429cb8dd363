using System.Diagnostics;
using System.Text;
using System.Globalization;
using Microsoft.Extensions.Logging;
using System.Net;
using System.Security;

namespace Welletec.GARVANEX.Common
{
    public static class OrdinaryProcess
    {
        private static ILogger? logger;
        private static bool NoConsole => ProcessSettings.NoConsoleOutput;

        public static void Init(ILogger? _logger)
        {
            logger = _logger;
            try
            {
                Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
                int currentCodePage = Console.OutputEncoding.CodePage;
                CommonData.LogInfo("Current code page: " + Encoding.GetEncoding(currentCodePage).EncodingName);
                // This only records whether code page 866 is available once the provider is
                // registered.
                CodePage866Found = Encoding.GetEncodings().Any(enc => enc.CodePage == 866);
            }
            catch (Exception e)
            {
                if (logger is not null)
                    CommonData.LogError(logger, "Current CodePage definition error: " + e.Message);
            }
        }

        /// <summary>
        /// The OS is checked once, when the type is initialized.
        /// </summary>
        private static bool Linux = OperatingSystem.IsLinux();
        private static bool CodePage866Found { get; set; } = false;

        /// <summary>
        /// Асинхронная версия RunScript с поддержкой per-command cancellation
        /// </summary>
        /// <param name="source">Источник вызова RunScriptAsync</param>
        /// <param name="processName">Имя процесса или файла</param>
        /// <param name="processArguments">Аргументы процесса</param>
        /// <param name="writeConsole">Настройки записи команды и результата</param>
        /// <param name="input">Ввод для процесса</param>
        /// <param name="timeoutMsec">Максимальное время выполнения процесса в миллисекундах</param>
        /// <param name="hidePassword">Пароль для маскирования в логах и консоли</param>
        /// <param name="processVariables">Словарь с переменными окружения процесса</param>
        /// <param name="runas">Запускать с повышенными правами</param>
        /// <param name="outputEncoding">Кодировка системной консоли</param>
        /// <param name="credential">Учетные данные пользователя</param>
        /// <param name="cancellationToken">Токен отмены для этой конкретной команды (поддержка per-command cancellation и graceful reload)</param>
        /// <returns>Код завершения и результат выполнения процесса</returns>
        public static async Task<ProcessResult> ExecuteAsync(
            string source, string processName, string processArguments,
            (bool writeCommand, bool writeOutput)? writeConsole = null,
            string input = "", int timeoutMsec = 0, string hidePassword = "",
            Dictionary<string, string>? processVariables = null, bool runas = false,
            Encoding? outputEncoding = null, NetworkCredential? credential = null,
            CancellationToken cancellationToken = default
        )
        {
            if (string.IsNullOrWhiteSpace(processName))
                throw new ArgumentException("Process name cannot be null or whitespace", nameof(processName));

            var writeConsoleSettings = writeConsole ?? (false, false);
            // Masking is done before anything is logged, so the password reaches no log or console
            // text. Masking is a plain substring replace of every occurrence.
            var maskedCommand = MaskPassword(processName + " " + processArguments, hidePassword);
            // The bracketed prefix is cut to 15 characters, keeping result lines short.
            var packedCommand = CommonFunc.Left($"[{maskedCommand}", 15, appendString: true) + "]";

            // Registering the code-pages provider is repeated on every call, so Init does not have
            // to run first.
            Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
            var cultureEncoding = GetSystemEncoding();

            // Disposing this source at the end of the method stops the timer from firing after the
            // command has finished.
            using var linkedCts = CreateLinkedCancellationTokenSource(timeoutMsec, cancellationToken);
            
            try
            {
                using var process = CreateProcess(processName, processArguments, outputEncoding, cultureEncoding, runas, credential);
                
                // Установка переменных окружения
                if (processVariables != null)
                    foreach (var variable in processVariables)
                        process.StartInfo.EnvironmentVariables[variable.Key] = variable.Value;

                LogCommand(source, maskedCommand, writeConsoleSettings.writeCommand);
                
                process.Start();

                // Обработка ввода
                if (!string.IsNullOrEmpty(input))
                    await WriteInputAsync(process, input, linkedCts.Token);
                else
                    process.StandardInput.Close();

                // Чтение вывода задачи параллельно с ожиданием завершения
                var outputTask = ReadOutputAsync(process, linkedCts.Token);
                // The exit wait starts only after the reads have begun, so a full pipe cannot
                // stall the child while nothing is reading it.
                var exitCodeTask = WaitForExitAsync(process, linkedCts.Token);

                // Ждем завершения процесса и чтения вывода
                var exitCode = await exitCodeTask;
                var (output, error) = await outputTask;
                var combinedOutput = CombineOutput(output, error);

                LogResult(packedCommand, exitCode, process.HasExited, combinedOutput, writeConsoleSettings.writeOutput);
                
                return (exitCode, combinedOutput);
            }
            catch (OperationCanceledException ex)
            {
                // Различаем таймаут и внешнюю отмену
                var message = timeoutMsec > 0 && !cancellationToken.IsCancellationRequested
                    ? $"Process timeout after {timeoutMsec}ms: {maskedCommand}"
                    : $"Process cancelled by external token: {maskedCommand}";
                    
                logger?.LogError(ex, message);
                // -1 marks both timeout and cancellation, and the message is returned in place of
                // the output.
                return (-1, message);
            }
            catch (Exception ex)
            {
                var result = $"{ex.Message} << {source}";
                logger?.LogError(ex, "Process execution failed: {ProcessName} {Arguments}", processName, MaskPassword(processArguments, hidePassword));
                // For other failures the HResult becomes the exit code, and the message names the
                // source of the call.
                return (ex.HResult, result);
            }
        }

        /// <summary>
        /// Создание связанного токена отмены с поддержкой таймаута
        /// </summary>
        private static CancellationTokenSource CreateLinkedCancellationTokenSource(int timeoutMsec, CancellationToken externalToken)
        {
            CancellationTokenSource timeoutCts;
            
            // With both a timeout and an external token, they are linked so that either one
            // cancels the command. The timer source is not disposed here, only the returned linked
            // source.
            if (timeoutMsec > 0 && externalToken.CanBeCanceled)
            {
                timeoutCts = new CancellationTokenSource();
                timeoutCts.CancelAfter(timeoutMsec);
                return CancellationTokenSource.CreateLinkedTokenSource(timeoutCts.Token, externalToken);
            }
            else if (timeoutMsec > 0)
            {
                timeoutCts = new CancellationTokenSource();
                timeoutCts.CancelAfter(timeoutMsec);
                return timeoutCts;
            }
            else if (externalToken.CanBeCanceled)
            {
                return CancellationTokenSource.CreateLinkedTokenSource(externalToken);
            }
            else
            {
                // A fresh source that is never cancelled gives code below a token that does not
                // need a null check.
                return new CancellationTokenSource(); // Пустой токен без отмены
            }
        }

        /// <summary>
        /// Создание процесса с настройками
        /// </summary>
        private static Process CreateProcess(string processName, string processArguments, 
            Encoding? outputEncoding, Encoding cultureEncoding, bool runas, NetworkCredential? credential)
        {
            var process = new Process
            {
                StartInfo = new ProcessStartInfo
                {
                    UseShellExecute = false,
                    CreateNoWindow = true,
                    WindowStyle = ProcessWindowStyle.Hidden,
                    RedirectStandardOutput = true,
                    RedirectStandardError = true,
                    RedirectStandardInput = true,
                    FileName = processName,
                    Arguments = processArguments
                }
            };

            // Настройка кодировок
            if (outputEncoding != null)
            {
                process.StartInfo.StandardOutputEncoding = outputEncoding;
                process.StartInfo.StandardErrorEncoding = outputEncoding;
            }
            else if (!Linux)
            {
                process.StartInfo.StandardOutputEncoding = cultureEncoding;
                process.StartInfo.StandardErrorEncoding = cultureEncoding;
            }

            // Настройка учетных данных
            if (credential != null)
            {
                process.StartInfo.Domain = credential.Domain;
                process.StartInfo.UserName = credential.UserName;
                // An empty or null password gives an empty SecureString that is not made
                // read-only.
                process.StartInfo.Password = ConvertToSecureString(credential.Password);
            }

            // Запуск с повышенными правами (только на Windows)
            if (runas && OperatingSystem.IsWindows())
                process.StartInfo.Verb = "runas";

            return process;
        }

        /// <summary>
        /// Конвертация строки в SecureString
        /// </summary>
        private static SecureString? ConvertToSecureString(string? password)
        {
            var securePassword = new SecureString();
            
            if (!string.IsNullOrEmpty(password))
            {
                foreach (var c in password)
                    securePassword.AppendChar(c);
                securePassword.MakeReadOnly();
            }
            
            return securePassword;
        }

        /// <summary>
        /// Асинхронная запись ввода в процесс
        /// </summary>
        private static async Task WriteInputAsync(Process process, string input, CancellationToken cancellationToken)
        {
            // Disposing the writer closes stdin. A child that reads until end of input can then
            // finish. Only one line of input can be sent this way.
            using var writer = process.StandardInput;
            
            await writer.WriteLineAsync(input.AsMemory(), cancellationToken);
            await writer.FlushAsync(cancellationToken);
        }

        /// <summary>
        /// Асинхронное чтение вывода процесса
        /// </summary>
        private static async Task<(string output, string error)> ReadOutputAsync(Process process, CancellationToken cancellationToken)
        {
            // Both streams are drained at the same time. Reading one to the end before the other
            // can deadlock if the child fills the other pipe's buffer.
            var outputTask = process.StandardOutput.ReadToEndAsync(cancellationToken);
            var errorTask = process.StandardError.ReadToEndAsync(cancellationToken);
            
            // WaitAsync makes the wait itself observe the token, so cancellation returns even
            // while a read is still blocked.
            await Task.WhenAll(outputTask, errorTask).WaitAsync(cancellationToken);
            
            var output = await outputTask;
            var error = await errorTask;
            
            return (output, error);
        }

        /// <summary>
        /// Асинхронное ожидание завершения процесса
        /// </summary>
        private static async Task<int> WaitForExitAsync(Process process, CancellationToken cancellationToken)
        {
            try
            {
                // On timeout or external cancellation the whole process tree is killed. Child
                // processes started by a script would otherwise keep running.
                await process.WaitForExitAsync(cancellationToken);
                return process.ExitCode;
            }
            catch (OperationCanceledException)
            {
                if (!process.HasExited)
                {
                    try
                    {
                        logger?.LogDebug("Killing process due to cancellation or timeout");
                        process.Kill(entireProcessTree: true);
                        // This wait has no token, so the kill finishes before the exception is
                        // rethrown. It is not bounded by any timeout.
                        await process.WaitForExitAsync();
                    }
                    catch (Exception ex)
                    {
                        logger?.LogWarning(ex, "Error killing process after cancellation");
                    }
                }
                // The original OperationCanceledException is rethrown so ExecuteAsync can report
                // it as a timeout or as an external cancellation.
                throw;
            }
        }

        /// <summary>
        /// Объединение stdout и stderr
        /// </summary>
        private static string CombineOutput(string output, string error)
        {
            if (string.IsNullOrEmpty(error))
                return output ?? string.Empty;
            
            if (string.IsNullOrEmpty(output))
                return error;
                
            // stderr is appended after stdout, so the caller gets both in one string. Interleaving
            // in time is not kept.
            return output + "\n" + error;
        }

        /// <summary>
        /// Маскирование пароля в команде
        /// </summary>
        private static string MaskPassword(string command, string hidePassword)
        {
            if (!string.IsNullOrEmpty(hidePassword))
                return command.Replace(hidePassword, "******");
            return command;
        }

        /// <summary>
        /// Получение системной кодировки с fallback
        /// </summary>
        private static Encoding GetSystemEncoding()
        {
            // On systems other than Windows UTF-8 is assumed. On Windows the OEM code page of the
            // current culture is used, because that is how console programs encode their output
            // there.
            if (!OperatingSystem.IsWindows())
                return Encoding.UTF8;
            try
            {
                return Encoding.GetEncoding(System.Globalization.CultureInfo.CurrentCulture.TextInfo.OEMCodePage);
            }
            catch
            {
                return Encoding.UTF8;
            }
        }

        /// <summary>
        /// Логирование запускаемой команды
        /// </summary>
        private static void LogCommand(string source, string command, bool writeCommand)
        {
            if (writeCommand && !NoConsole)
            {
                CommonData.LogInfo(
                    "++++++++++++++++++++++++++++++++++++++ КОНСОЛЬНАЯ КОМАНДА +++++++++++++++++++++++++++++++++++++++++++++++++"
                    + "\n" + command +
                    "\n+++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++"
                    + "\nИсточник: " + source);
            }
        }

        /// <summary>
        /// Логирование результата выполнения
        /// </summary>
        private static void LogResult(string packedCommand, int exitCode, bool hasExited, string output, bool writeOutput)
        {
            if (writeOutput && !NoConsole)
            {
                var outputStr = string.IsNullOrEmpty(output) ? "EMPTY" :
                    (output.SplitIntoLines().Length > 1 ? "\n" + output : " " + output);
                CommonData.LogInfo($"{packedCommand} ExitCode {exitCode}{(hasExited ? "" : "(No exited!)")} Output:{outputStr}");
            }
        }


        /// <summary>
        /// Запуск скрипта. Если указаны ProcessVariables, то запуск этого скрипта
        /// с доп. переменными (добавляются в существующие переменные системы.)
        /// </summary>
        /// <param name="fileName">Имя файла</param>
        /// <param name="args">Аргументы</param>
        /// <param name="timeoutMin">Максимальное время выполнения в минутах</param>
        /// <param name="writeOutput">Выводить результат выполнения</param>
        /// <param name="outputEncoding">Кодировка системной консоли</param>
        /// <param name="ProcessVariables">Переменные процесса</param>
        /// <param name="runas">Выполнять process c runas</param>
        public static (string output, string error, int exitCode) RunScript(
            string fileName, string args,
            int timeoutMin = 10, bool writeOutput = true,
            Encoding? outputEncoding = null, 
            Dictionary<string, string>? ProcessVariables = null,
            bool runas = false)
        {
            var output = "";
            var error = "";
            var exitCode = 0;
            //--Кодировка 866 - это OEM-кодировки, по умолчанию консольные приложения не поддерживают эти кодировки. Поэтому нам нужно зарегистрировать поставщик кодировки.
            Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
            Encoding cultureEncoding = Encoding.GetEncoding(CultureInfo.CurrentCulture.TextInfo.OEMCodePage);
            Console.WriteLine($"Выполнение скрипта powershell {fileName}. System.Encoding: {Encoding.Default.EncodingName} CultureEncoding: {cultureEncoding.EncodingName}");
            using Process process = new Process();

            try
            {
                process.StartInfo.FileName = fileName;
                process.StartInfo.Arguments = args;
                process.StartInfo.CreateNoWindow = true;
                process.StartInfo.UseShellExecute = false;
                process.StartInfo.RedirectStandardOutput = true; // Any output, generated by application will be redirected back
                process.StartInfo.RedirectStandardError = true; // Any error in standard output will be redirected back (for example exceptions)

                // This runs before any encoding is assigned, so it reports the runtime default.
                if (process.StartInfo.StandardOutputEncoding != null)
                    Console.WriteLine($"Process.StandardOutputEncoding: {process.StartInfo.StandardOutputEncoding.EncodingName} ({process.StartInfo.StandardOutputEncoding.CodePage})");
                else
                    Console.WriteLine("Process.StandardOutputEncoding is null");


                if (outputEncoding == null)
                {
                    process.StartInfo.StandardOutputEncoding = cultureEncoding;
                    process.StartInfo.StandardErrorEncoding = cultureEncoding;
                }
                else
                {
                    process.StartInfo.StandardOutputEncoding = outputEncoding;
                    process.StartInfo.StandardErrorEncoding = outputEncoding;
                }

                if (ProcessVariables != null)
                    foreach (var variable in ProcessVariables)
                        process.StartInfo.EnvironmentVariables[variable.Key] = variable.Value;

                process.Start();

                // Do not wait for the child process to exit before
                // reading to the end of its redirected stream.
                // read the output stream first and then wait.
                var outputTask = process.StandardOutput.ReadToEndAsync();
                var errorTask = process.StandardError.ReadToEndAsync();

                // Wait for the process to exit or time out.
                process.WaitForExit(timeoutMin * 60 * 1000);
                if (!process.HasExited)
                {
                    process.Kill();
                    process.Close();
                    throw new Exception($"Скрипт выполняется больше {timeoutMin} минут. Выполнение скрипта прервано.");
                }
                output = outputTask.GetAwaiter().GetResult();
                error = errorTask.GetAwaiter().GetResult();
                exitCode = process.ExitCode;
            }
            catch (Exception e)
            {
                error = "Ошибка при выполнении скрипта:\n" + e.Message;
                Console.WriteLine(error);
                exitCode = e.HResult;
            }
            Console.WriteLine("Запущен процесс " + fileName +" Аргументы " + args);
            if (writeOutput)
                Console.WriteLine("Вывод:\n" + output + (string.IsNullOrEmpty(error) ? "" : "\n" + "Ошибка:\n" + error));
            return (output, error, exitCode);
        }


        /// <summary>
        /// Асинхронная Запуск скрипта с потоковым выводом. 
        /// Если указаны ProcessVariables, то запуск этого скрипта с доп. переменными (добавляются в существующие переменные системы.)
        /// </summary>
        /// <param name="fileName">Имя файла</param>
        /// <param name="args">Аргументы</param>
        /// <param name="timeoutMin">Максимальное время выполнения в минутах</param>
        /// <param name="outputEncoding">Кодировка системной консоли</param>
        /// <param name="ProcessVariables">Переменные процесса</param>
        /// <param name="runas">Выполнять process c runas</param>
        public static async Task<(string fullOutput, string output, string errorOutput, int exitCode)> RunScriptAsync(
            string fileName, string args,
            int timeoutMin = 10,
            Encoding? outputEncoding = null, 
            Dictionary<string, string>? ProcessVariables = null,
            bool runas = false)
        {
            var fullOutput = "";
            var output = "";
            var errorOutput = "";
            var exitCode = 0;
            // Seconds are passed here. Example: timeoutMin 10 gives timeoutSec 600.
            var processWrapper = new ProcessWrapper("RunScriptAsync", fileName, args, 
                timeoutSec: timeoutMin*60, unix: OperatingSystem.IsLinux(), ProcessVariables: ProcessVariables,
                writeConsole: (false, false),
                outputEncoding: outputEncoding, runas: runas);
            processWrapper.TimeoutNotify += (sender, eventArgs) =>
            {
                // This exception is thrown inside the event handler, not in this method.
                throw new Exception($"Скрипт выполняется больше {timeoutMin} минут. Выполнение скрипта прервано.");
            };
            processWrapper.ExitedNotify += (sender, eventArgs) =>
            {
                Task.Delay(1000);
                fullOutput += $"\nВыполнение завершено";
                output += $"\nВыполнение завершено";
                // The exit code reaches this method as the event sender, not through the event
                // arguments.
                if(sender is int ec)
                    exitCode = ec;
            };
            // Stop messages go into the standard output text. Error lines go into both fullOutput
            // and errorOutput.
            processWrapper.StoppedNotify += (sender, eventArgs) =>
            {
                if (sender != null)
                {
                    var str = sender as string;
                    if (str != null)
                        if (!string.IsNullOrEmpty(str))
                        {
                            fullOutput = fullOutput + "\n " + str;
                            output = output + "\n " + str;
                        }
                }
            };
            processWrapper.ErrorNotify += (sender, eventArgs) =>
            {
                if (sender != null)
                {
                    var str = sender as string;
                    if (str != null)
                        if (!string.IsNullOrEmpty(str))
                        {
                            errorOutput = errorOutput + "\n " + str;
                            fullOutput = fullOutput + "\n " + str;
                        }
                }
            };
            processWrapper.OutputNotify += (sender, eventArgs) =>
            {
                if (sender != null)
                {
                    var str = sender as string;
                    if (str != null)
                        if (!string.IsNullOrEmpty(str))
                        {
                            fullOutput = fullOutput + "\n " + str;
                            output = output + "\n " + str;
                        }
                }
            };

            await processWrapper.StartProcessAsync();
            return (fullOutput, output, errorOutput, exitCode);
        }
    }
    /// <summary>
    /// Класс для работы с выводом команд в консоли по столбцам строго по ширине столбца
    /// </summary>
    public class OutCols
    {
        private ILogger? logger { get; set; }
        public OutCol[] Items { get; private set; }

        public OutCols(ILogger? _logger, (string name, int width)[] columns)
        {
            logger = _logger;
            Items = new OutCol[columns.Length];
            var i = 0;
            foreach (var col in columns)
                Items[i++] = new OutCol(col.name, col.width);
        }
        /// <summary>
        /// Columns are cut by fixed width from left to right, and each is trimmed. A string shorter
        /// than the total width gives the short column what remains, and later columns an empty
        /// Value.
        /// </summary>
        public OutCol[] ParseString(string str)
        {
            var srcStr = str;
            foreach (var item in Items)
            {
                try
                {
                    var width = Math.Min(item.Width, str.Length);
                    item.Value = str.Substring(0, width).Trim();
                    str = str[width..];
                }
                catch (Exception e)
                {
                    if (logger is not null)
                        CommonData.LogError(logger, $"OutCol.ParseString extract {item.Name} {item.Width}: {e.Message}\nSource string: {srcStr}");
                }

            }
            // The same OutCol instances are returned on every call, so the values are overwritten
            // by the next parse.
            return Items;
        }
    }
    public class OutCol
    {
        public string Name { get; set; }
        public int Width { get; set; }
        public string Value { get; set; } = string.Empty;
        public OutCol(string name, int width)
        {
            Name = name;
            Width = width;
        }
    }

    /// <summary>
    /// Класс получения информации о памяти процесса
    /// </summary>
    public class ProcessMemory
    {
        public event EventHandler? WarningNotify;
        public event EventHandler? DangerousNotify;
        public ProcessApp? App;
        private readonly ILogger? logger;
        private readonly string ProcessName;

        public ProcessMemory(string processName, ILoggerFactory? loggerFactory)
        {
            logger = loggerFactory?.CreateLogger<ProcessMemory>();
            ProcessName = processName;
        }
        public async Task GetProcessMemory(bool log = true)
        {
            var step = "";
            try
            {
                // The step marker records how far the method got, so the error log shows which
                // stage failed.
                step = "#1";
                List<ProcInfo>? procInfos;
                if(OperatingSystem.IsWindows())
                {
                    step = "#1.1";
                    procInfos = await WelletecGARVANEXProcess.GetWinProcessesAsync(logger, "");
                }
                else
                {
                    step = "#1.2";
                    procInfos = await WelletecGARVANEXProcess.PsProcesses(logger, "");
                }
                step = "#2";
                if (procInfos != null && procInfos.Count > 0)
                    foreach (var procInfo in procInfos.Where(proc => proc.Name.Contains(ProcessName, StringComparison.InvariantCultureIgnoreCase)))
                    {
                        step = "#2.1";
                        // The first match creates App. Later matches, in this call and in later
                        // calls, go through Add.
                        if (App == null)
                            App = new ProcessApp(procInfo);
                        else
                            App.Add(procInfo);
                        if (log && logger != null)
                        {
                            string msg;
                            var ch = "(↑↑)";
                            msg = "📈 MEMORY: ";
                            msg += $"Private {CommonFunc.BytesTo(procInfo.PrivateMemorySize64 ?? 0)} ";
                            // The marker shows growth of more than 10% over the previous sample.
                            if (App.PrivateMemorySize64Increase > 10)
                                msg += ch;
                            msg += $"Virtual {CommonFunc.BytesTo(procInfo.VirtualMemorySize64 ?? 0)} ";
                            if (App.VirtualMemorySize64Increase > 10)
                                msg += ch;
                            msg += $"CPU {procInfo.CpuPercent}% ";
                            // A CPU rise is only marked when the current load is above 20%. Small
                            // absolute values would otherwise give large percentage jumps.
                            if (App.CpuIncrease > 10 && procInfo.CpuPercent > 20)
                                msg += ch;
                            msg += $"Total {procInfo.CpuPercentTotal}% ";
                            msg += $"Threads: {procInfo.ThreadCount ?? 0}";
                            CommonData.LogInfo(logger, msg);
                        }
                    }
            }
            catch (Exception e)
            {
                if (logger != null)
                    CommonData.LogError(logger, "GetProcessMemory error(step " + step + "): " + e.Message);
            }

        }
    }

    /// <summary>
    /// Класс суммарной статистики использования памяти процессом
    /// </summary>
    public class ProcessTotal
    {
        /// <summary>
        /// Номер сьемки
        /// </summary>
        public int PeriodId { get; set; }
        /// <summary>
        /// Месяц
        /// </summary>
        public int Month { get; set; }
        /// <summary>
        /// Год
        /// </summary>
        public int Year { get; set; }
        /// <summary>
        /// Время сьемки
        /// </summary>
        public DateTime SnapTime { get; set; }
        /// <summary>
        /// Название группы процессов из конфигурации 
        /// </summary>
        public string GARVANEXName { get; set; } = string.Empty;
        /// <summary>
        /// Максимальная память процессов
        /// </summary>
        public long MemoryMax { get; set; }
        /// <summary>
        /// Минимальная память процессов
        /// </summary>
        public long MemoryMin { get; set; }
        /// <summary>
        /// Средняя память процессов
        /// </summary>
        public long MemoryAvg { get; set; }
        /// <summary>
        /// .ctor
        /// </summary>
        public ProcessTotal()
        {
        }
    }

    /// <summary>
    /// Класс суммарной статистики использования памяти процессом
    /// </summary>
    public class ProcessData
    {
        /// <summary>
        /// Номер сьемки
        /// </summary>
        public int PeriodId { get; set; }
        /// <summary>
        /// Время сьемки
        /// </summary>
        public DateTime SnapTime { get; set; }
        /// <summary>
        /// Количество памяти
        /// </summary>
        public long MemorySize { get; set; }
        /// <summary>
        /// Количество памяти виртуальное
        /// </summary>
        public long VirtualMemorySize { get; set; }
        /// <summary>
        /// Средняя память процессов
        /// </summary>
        public long MemoryAvg { get; set; }
        /// <summary>
        /// Рост памяти от предыдущей съемки
        /// </summary>
        public long DeltaAvg { get; set; }
        /// <summary>
        /// Счетчик повторений роста памяти
        /// </summary>
        public int IncreaseCounter { get; set; }
        /// <summary>
        /// .ctor
        /// </summary>
        public ProcessData()
        {
        }
    }
    /// <summary>
    /// Класс статистики использования памяти процессом
    /// </summary>
    public class ProcessApp
    {
        /// <summary>
        /// Количество наблюдений
        /// </summary>
        public long Counter { get; set; } = 1L;
        /// <summary>
        /// Название группы процессов из конфигурации 
        /// </summary>
        public string? GARVANEXName { get; set; }
        /// <summary>
        /// Средняя память процессов
        /// </summary>
        public long AvgPrivateMemorySize64 { get; set; } // MemoryAverage
        /// <summary>
        /// Средняя память процессов виртуальная
        /// </summary>
        public long AvgVirtualMemorySize64 { get; set; } // MemoryAverage
        /// <summary>
        /// Минимальная память процесса
        /// </summary>
        public long MinPrivateMemorySize64 { get; set; }
        /// <summary>
        /// Максимальная память процесса
        /// </summary>
        public long MaxPrivateMemorySize64 { get; set; }
        /// <summary>
        /// Минимальная память процесса виртуальная
        /// </summary>
        public long MinVirtualMemorySize64 { get; set; }
        /// <summary>
        /// Максимальная память процесса виртуальная
        /// </summary>
        public long MaxVirtualMemorySize64 { get; set; }
        /// <summary>
        /// Минимальный CPU% процесса
        /// </summary>
        public int MinCpu { get; set; }
        /// <summary>
        /// Максимальный CPU% процесса
        /// </summary>
        public int MaxCpu { get; set; }
        /// <summary>
        /// Средний CPU% процесса
        /// </summary>
        public int AvgCpu { get; set; }
        /// <summary>
        /// Увеличение памяти процесса
        /// </summary>
        public long PrivateMemorySize64Increase { get; set; }
        /// <summary>
        /// Увеличение памяти процесса виртуальной
        /// </summary>
        public long VirtualMemorySize64Increase { get; set; }
        /// <summary>
        /// Увеличение CPU процесса
        /// </summary>
        public long CpuIncrease { get; set; }
        /// <summary>
        /// Потребление памяти процесса
        /// </summary>
        public long? PrivateMemorySize64 { get; set; } //CurrentMemory
        /// <summary>
        /// Потребление памяти процесса виртуальной
        /// </summary>
        public long? VirtualMemorySize64 { get; set; }
        /// <summary>
        /// Потребление CPU% процесса
        /// </summary>
        public int? CpuPercent { get; set; }
        /// <summary>
        /// Потребление CPU% всех процессов
        /// </summary>
        public int? CpuPercentTotal { get; set; }
        /// <summary>
        /// Потребление памяти от всей памяти %
        /// </summary>
        public double? MemPercent { get; set; }

        /// <summary>
        /// .ctor
        /// </summary>
        public ProcessApp(ProcInfo procInfo)
        {
            GARVANEXName = procInfo.Name;
            AvgPrivateMemorySize64 = procInfo.PrivateMemorySize64 ?? 0;
            AvgVirtualMemorySize64 = procInfo.VirtualMemorySize64 ?? 0;
            MinPrivateMemorySize64 = AvgPrivateMemorySize64;
            MaxPrivateMemorySize64 = AvgPrivateMemorySize64;
            MinVirtualMemorySize64 = AvgVirtualMemorySize64;
            MaxVirtualMemorySize64 = AvgVirtualMemorySize64;
            AvgCpu = procInfo.CpuPercent ?? 0;
            MinCpu = AvgCpu;
            MaxCpu = AvgCpu;
            MemPercent = procInfo.MemPercent;
        }
        public void Add(ProcInfo procInfo)
        {
            // The previous values are captured before being overwritten, because the increase
            // fields compare the new sample against them. On the first Add they are still null, so
            // no increase is computed for it.
            Counter++;
            var prevPrivateMemorySize64 = PrivateMemorySize64;
            var prevVirtualMemorySize64 = VirtualMemorySize64;
            var prevCpuPercent = CpuPercent;

            // The constructor never sets the current-sample properties, so they stay null until
            // the first Add. Min, max and average are seeded from the first sample, but the
            // current values are not.
            PrivateMemorySize64 = procInfo.PrivateMemorySize64;
            VirtualMemorySize64 = procInfo.VirtualMemorySize64;
            CpuPercent = procInfo.CpuPercent;
            CpuPercentTotal = procInfo.CpuPercentTotal;
            MemPercent = procInfo.MemPercent;
            PrivateMemorySize64Increase = 0;
            VirtualMemorySize64Increase = 0;
            CpuIncrease = 0;
            // Samples with zero or missing memory are skipped, so a process that reports nothing
            // does not pull the minimum down to zero. The increase stays at the zero set above.
            if ((PrivateMemorySize64 ?? 0) > 0)
            {
                if (MinPrivateMemorySize64 > (PrivateMemorySize64 ?? 0))
                    MinPrivateMemorySize64 = PrivateMemorySize64 ?? 0;
                if (MaxPrivateMemorySize64 < (PrivateMemorySize64 ?? 0))
                    MaxPrivateMemorySize64 = PrivateMemorySize64 ?? 0;

                // The "average" is the midpoint of the running minimum and maximum, not a mean
                // over samples. Example: min 100 MB, max 300 MB gives 200 MB whatever the other
                // samples were.
                AvgPrivateMemorySize64 = (MinPrivateMemorySize64 + MaxPrivateMemorySize64) / 2;
                if (prevPrivateMemorySize64 != null && (prevPrivateMemorySize64 ?? 0) > 0)
                    if (PrivateMemorySize64 > prevPrivateMemorySize64)
                        PrivateMemorySize64Increase = (long)Math.Round(((double)PrivateMemorySize64! - (double)prevPrivateMemorySize64) * 100 / (long)prevPrivateMemorySize64, 1);
            }
            if ((VirtualMemorySize64 ?? 0) > 0)
            {
                if (MinVirtualMemorySize64 > (VirtualMemorySize64 ?? 0))
                    MinVirtualMemorySize64 = VirtualMemorySize64 ?? 0;
                if (MaxVirtualMemorySize64 < (VirtualMemorySize64 ?? 0))
                    MaxVirtualMemorySize64 = VirtualMemorySize64 ?? 0;

                AvgVirtualMemorySize64 = (MinVirtualMemorySize64 + MaxVirtualMemorySize64) / 2;
                if (prevVirtualMemorySize64 != null && (prevVirtualMemorySize64 ?? 0) > 0)
                    if (VirtualMemorySize64 > prevVirtualMemorySize64)
                        VirtualMemorySize64Increase = (long)Math.Round(((double)VirtualMemorySize64! - (double)prevVirtualMemorySize64) * 100 / (long)prevVirtualMemorySize64, 1);
            }
            // CPU uses the same rules as memory. A reading of 0% is ignored, so MinCpu never drops
            // to zero after the first sample.
            if ((CpuPercent ?? 0) > 0)
            {
                if (MinCpu > (CpuPercent ?? 0))
                    MinCpu = CpuPercent ?? 0;
                if (MaxCpu < (CpuPercent ?? 0))
                    MaxCpu = CpuPercent ?? 0;

                AvgCpu = (MinCpu + MaxCpu) / 2;
                // Growth from a previous reading of 0 is not computed, which also avoids dividing
                // by zero.
                if (prevCpuPercent != null && (prevCpuPercent ?? 0) > 0)
                    if (CpuPercent > prevCpuPercent)
                        CpuIncrease = (long)Math.Round(((double)CpuPercent - (double)prevCpuPercent) * 100 / (long)prevCpuPercent, 1);
            }
        }
    }
    /// <summary>
    /// Класс с параметрами запускаемого процесса
    /// </summary>
    public class ProcessParameters
    {
        /// <summary>
        /// Заголовок для комбобокса выбора параметров запуска процесса 
        /// </summary>  
        public readonly string Caption;
        /// <summary>
        /// Файл запуска
        /// </summary>
        public readonly string Command;
        /// <summary>
        /// Аргументы процесса
        /// </summary>
        public readonly string Arguments;
        /// <summary>
        /// Платформа
        /// </summary>
        public bool? Unix;
        /// <summary>
        /// Признак принудительного выхода (для старых версий, когда не кроссплатформенный)
        /// </summary>
        public bool? CoerseExit;
        /// <summary>
        /// Разрешено ли редактировать самостоятельно
        /// </summary>
        public bool ArgumentsEditAllow;
        /// <summary>
        /// Для аргументов доступно задать опцию скрытия пароля
        /// </summary>
        public bool ArgumentsHidden;
        /// <summary>
        /// Пользовательский
        /// </summary>
        public bool Custom { get; set; }
        /// <summary>
        /// Запускать асинхронно (без ожидания завершения процесса)
        /// </summary>
        public bool RunAsync;
        /// <summary>
        /// ToString.override
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            return Command;
        }
        public ProcessParameters(string capt, string command, string args, bool? unix, bool argsEditAllow = true, bool? coerseExit = false, bool runAsync = false, bool argumentsHidden = false)
        {
            Caption = capt;
            Command = command;
            Arguments = args;
            Unix = unix;
            CoerseExit = coerseExit;
            ArgumentsEditAllow = argsEditAllow;
            ArgumentsHidden = argumentsHidden;
            // A parameter set with neither a command nor arguments counts as a custom entry.
            Custom = (string.IsNullOrEmpty(command) && string.IsNullOrEmpty(args));
            RunAsync = runAsync;
            ArgumentsHidden = argumentsHidden;
        }
    }
}
