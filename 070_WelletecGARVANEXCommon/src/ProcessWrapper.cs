/*
 * Runs an external command as a child process, redirecting its output, error and input streams,
 * and reports everything through events whose sender carries the data. A caller constructs the
 * wrapper with the command settings and then calls one start method. StartAsync and
 * StartProcessAsync hand each line to an asynchronous reader as the child writes it. StartProcess
 * reads each stream to its end and raises one event per stream with the whole text. Each start
 * method links the caller's token with a timeout token, and a registered callback kills a
 * still-running child and raises TimeoutNotify. Each start method ends through StopWrapper and
 * Dispose.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace Welletec.GARVANEX.Common {
    /// <summary>
    /// Derives from Process, so the start methods configure, start and wait on this object itself
    /// rather than on a separate process. For ExitedNotify the sender is the exit code boxed as an
    /// int. For output and error events it is the text. Otherwise it is the wrapper or null.
    /// </summary>
    public class ProcessWrapper : Process, IDisposable {
        public enum PipeType {
            StdOut,

            StdErr
        }

        /// <summary>
        /// One captured line and the pipe it came from, as queued by StartAsync; ToString gives a
        /// line such as "StdErr: access denied".
        /// </summary>
        public class Output {
            public string Message { get; set; }
            public PipeType Pipe { get; set; }

            public override string ToString() {
                return $"{Pipe}: {Message}";
            }
        }

        private static bool NoConsole => ProcessSettings.NoConsoleOutput;

        /// <summary>
        /// Only stores settings; no process starts here. A null writeConsole becomes (false,
        /// false), so nothing is logged by default. Registering the code-pages provider lets
        /// Encoding.GetEncoding resolve OEM code pages. On Windows, CultureEncoding becomes the
        /// current culture's OEM code page; on other systems, or if this block throws, it stays
        /// UTF-8.
        /// </summary>
        public ProcessWrapper(string caller, string startCommand, string args, int timeoutSec,
            bool unix, string input = "", (bool writeConsoleStart, bool writeConsoleOutput)? writeConsole = null,
            string hidePassword = "",
            Dictionary<string, string> ProcessVariables = null,
            Encoding outputEncoding = null, bool runas = false) {
            
            _internalCts = null;
            _caller = caller;
            _command = startCommand;
            this._hidePassword = hidePassword;
            _arguments = args;
            _unix = unix;
            _input = input;
            _timeoutSec = timeoutSec;
            _runas = runas;
            _writeConsole = writeConsole ?? (false, false);
            _processVariables = ProcessVariables;
            OutputEncoding = outputEncoding;
            try {
                Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
                var codePag = Console.OutputEncoding.CodePage;
                CommonData.LogInfo("Current code page: " + Encoding.GetEncoding(codePag).EncodingName);
                _codePage866Found = Encoding.GetEncodings().Any(enc => enc.CodePage == 866);

                //https://stackoverflow.com/questions/735488/capturing-standard-outputstuff-within-c-sharp
                if (OperatingSystem.IsWindows())
                    CultureEncoding = Encoding.GetEncoding(CultureInfo.CurrentCulture.TextInfo.OEMCodePage);
            }
            catch (Exception ce) {
                CommonData.LogError("ProcessWrapper.ctor: Current CodePage definition error: " + ce.Message);
            }
        }

        private static bool _codePage866Found { get; set; }
        private string _command { get; }

        private string _arguments { get; }

        private string _caller { get; }

        private string outData { get; set; } = "";

        private (bool writeConsoleStart, bool writeConsoleOutput) _writeConsole { get; set; }

        // Timeout for exit process - implemented by couction to 0.1 sec
        private int _timeoutSec = 10;

        /// <summary>
        /// The constructor always assigns this field, so the initializer is only a placeholder
        /// value before construction finishes.
        /// </summary>
        private bool _unix = OperatingSystem.IsLinux();

        // null or empty - no input
        private string _input { get; }
        private bool _isDisposed;

        private Encoding OutputEncoding;
        /// <summary>
        /// StartProcess and StartProcessAsync use this only when no explicit OutputEncoding was
        /// given and the host is not unix; StartAsync does not use it.
        /// </summary>
        private Encoding CultureEncoding = Encoding.UTF8;
        /// <summary>
        /// Holds the linked timeout-and-caller source while StartAsync or StartProcessAsync runs,
        /// so that Cancel and Dispose can stop the run. It is reset to null in their finally
        /// blocks, and StartProcess never sets it.
        /// </summary>
        private CancellationTokenSource _internalCts = null;
        private string _hidePassword = string.Empty;
        private bool _runas;
        private Dictionary<string, string> _processVariables;
        /// <summary>
        /// StartAsync enqueues every non-empty line here, and also the messages of exceptions it
        /// catches, tagged as StdErr.
        /// </summary>
        private readonly Queue<Output> outputQueue = new();
        private readonly ManualResetEvent[] waitHandles = new ManualResetEvent[2];

        /// <summary>
        /// StartAsync sets this whenever a new line has been enqueued.
        /// </summary>
        private readonly ManualResetEvent outputStreamWaitHandle = new(false);
        private SimpleTimer OneSecTimer; // Таймер 1 секунда

        private void OneSecTimerSignal() {
            OneSecNotify?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Replaces OneSecTimer with a new timer whose callback raises OneSecNotify. StopWrapper
        /// and Dispose stop it.
        /// </summary>
        private void StartOneSecTimer(bool OneSecTimerOnly = true) {
            OneSecTimer = new SimpleTimer("Output 1 sec", 1, OneSecTimerSignal, false);
        }

        public event EventHandler OutputNotify;

        public event EventHandler ExitedNotify;

        public event EventHandler StoppedNotify;
        public event EventHandler DisposedNotify;
        public event EventHandler TimeoutNotify;
        public event EventHandler ErrorNotify;

        public event EventHandler OneSecNotify;

        public event EventHandler SomeNotify;
        
        /// <summary>
        /// Starts at 2. Each asynchronous reader signals it once when its stream ends (a null Data
        /// line), so reaching zero means both stdout and stderr are drained. Each start method
        /// creates a fresh one before starting the child.
        /// </summary>
        private CountdownEvent countdownEvent;
        

        /// <summary>
        /// Starts the child with line-by-line capture and waits for it asynchronously. Unlike the
        /// other start methods, it redirects stdin only when there is input, honours runas, and
        /// rethrows cancellation to the caller. Example: with _timeoutSec 30 and no external
        /// cancellation, the linked token cancels after 30 seconds, the callback kills the child,
        /// and the await throws OperationCanceledException.
        /// </summary>
        public async Task StartAsync(CancellationToken externalCancellationToken = default) {
            var output = "";
            var startInfo = new ProcessStartInfo {
                FileName = _command,
                Arguments = _arguments,
                UseShellExecute = false, // обязательно для перенаправления
                RedirectStandardOutput = true, // поток 1 вывод
                RedirectStandardError = true, // поток 2 вывод
                RedirectStandardInput = !_input.Empty(),
                WindowStyle = ProcessWindowStyle.Hidden
            };
            if (_runas) {
                startInfo.Verb = "runas";
            }
            if (OutputEncoding != null) {
                startInfo.StandardOutputEncoding = OutputEncoding;
                startInfo.StandardErrorEncoding = OutputEncoding;
            }
            if (_processVariables != null) 
                foreach (var pv in _processVariables) 
                    startInfo.EnvironmentVariables[pv.Key] = pv.Value;
            
            StartInfo = startInfo;
            // A timeout of 0 or less creates no timer source, so only the caller's token can end
            // the wait.
            using var timeoutCts = _timeoutSec > 0 
                ? new CancellationTokenSource(TimeSpan.FromSeconds(_timeoutSec)) 
                : null;

            using var linkedCts = CancellationTokenSource.CreateLinkedTokenSource(
                externalCancellationToken, 
                timeoutCts?.Token ?? CancellationToken.None);
            var internalCt = linkedCts.Token;
            // Stored so that Cancel and Dispose can cancel this run from outside.
            _internalCts = linkedCts; // Сохраняем для возможности отмены
            // Lines that arrive after cancellation are dropped. Empty lines are skipped but still
            // not counted as end of stream, because only null Data signals the countdown.
            OutputDataReceived += (sender, args) => {
                if (internalCt.IsCancellationRequested) {
                    return;
                }
                if (args.Data == null) {
                    countdownEvent.Signal();
                    return;
                }
                if (args.Data.Length > 0) {
                    // The line is appended without a separator, so "a" followed by "b" gives "ab".
                    output += args.Data;
                    if (!NoConsole && _writeConsole.writeConsoleOutput)
                        CommonData.LogInfo("Process.Output: " + args.Data);
                    outputQueue.Enqueue(new Output { Message = args.Data, Pipe = PipeType.StdOut });
                    outputStreamWaitHandle.Set(); // Новые данные для записи
                    OutputNotify?.Invoke(args.Data, EventArgs.Empty);
                }
            };
            ErrorDataReceived += (sender, args) => {
                if (internalCt.IsCancellationRequested) {
                    return;
                }
                if (args.Data == null) {
                    countdownEvent.Signal();
                    return;
                }
                if (args.Data.Length > 0) {
                    output += args.Data;
                    if (!NoConsole && _writeConsole.writeConsoleOutput)
                        CommonData.LogInfo("Process.ErrorOutput: " + args.Data);
                    outputQueue.Enqueue(new Output { Message = args.Data, Pipe = PipeType.StdErr });
                    outputStreamWaitHandle.Set(); // Новые данные для записи
                    ErrorNotify?.Invoke(args.Data, EventArgs.Empty);
                }
            };
            Exited += (sender, args) => {
                ExitedNotify?.Invoke(ExitCode, args);
            };
            countdownEvent = new CountdownEvent(2); // Для stdout и stderr
            EnableRaisingEvents = false;

            // Builds the start log line and replaces the password text with asterisks, so "tool -p
            // secret" logs as "tool -p ******".
            var startLine = $"{DateTime.Now.ToString("HH:mm:ss.ffff")} {_command} {_arguments}";
            if (_hidePassword.NoEmpty()) startLine = startLine.Replace(_hidePassword, "******");
            if (!NoConsole && _writeConsole.writeConsoleStart) CommonData.LogInfo(startLine ?? "");

            try {
                StartOneSecTimer();

                // Регистрация ЕДИНОЖДЫ с проверкой состояния
                using var registration = internalCt.Register(() => {
                    CommonData.LogInfo("Process cancellation requested for: " + _command);
                    if (!HasExited) {
                        try {
                            this.Kill();
                            TimeoutNotify?.Invoke(this, EventArgs.Empty);
                        }
                        catch (Exception ex) {
                            CommonData.LogError("Error killing process on cancellation: " + ex.Message);
                        }
                    }
                });
                Start();
                // The readers start before input is written, so the child's output is drained
                // while it consumes stdin.
                BeginOutputReadLine(); // Начать асинхронное чтение stdout
                BeginErrorReadLine(); // Начать асинхронное чтение stderr
                CoersiveInput();
                await WaitForExitAsync(internalCt); 
                // This waits briefly for both end-of-stream markers raised by the asynchronous
                // readers.
                countdownEvent.Wait(TimeSpan.FromMilliseconds(500)); 
                // The parameterless WaitForExit also waits for the redirected asynchronous streams
                // to finish, after the bounded 500 ms wait above.
                WaitForExit();
            }
            catch (OperationCanceledException) {
                CommonData.LogInfo("Process was cancelled: " + _command);
                // TimeoutNotify can already have been raised by the registration callback, so
                // listeners may see it twice for one cancellation.
                TimeoutNotify?.Invoke(this, EventArgs.Empty);
                // Cleanup in finally still runs before the exception reaches the caller.
                throw;
            }
            catch (InvalidOperationException ex) {
                // Returned when the process already done - Not a problem
                outputQueue.Enqueue(new Output { Message = "invex> " + ex.Message, Pipe = PipeType.StdErr });
                ErrorNotify?.Invoke(ex.Message, EventArgs.Empty);
            }
            catch (Exception ex) {
                outputQueue.Enqueue(new Output { Message = ex.Message, Pipe = PipeType.StdErr });
                ErrorNotify?.Invoke(ex.Message, EventArgs.Empty);
            }
            finally {
                // onExited: true disposes without raising StoppedNotify; Dispose still raises
                // DisposedNotify.
                StopWrapper(onExited: true);
                Close();
                _internalCts = null;
            }
        }

        /// <summary>
        /// Synchronous variant. It starts the child, polls for exit, and then raises OutputNotify
        /// and ErrorNotify at most once each with the full text of each stream, followed by
        /// ExitedNotify. On timeout or cancellation it raises TimeoutNotify and returns without
        /// throwing, and other exceptions become ErrorNotify.
        /// </summary>
        public void StartProcess(
            CancellationToken cancellationToken = default) {
            try {
                var startInfo = new ProcessStartInfo {
                    FileName = _command,
                    Arguments = _arguments,
                    UseShellExecute = false, // обязательно для перенаправления
                    RedirectStandardOutput = true, // поток 1 вывод
                    RedirectStandardError = true, // поток 2 вывод
                    RedirectStandardInput = true, // Always
                    WindowStyle = ProcessWindowStyle.Hidden
                };
                if (OutputEncoding != null) {
                    startInfo.StandardOutputEncoding = OutputEncoding;
                    startInfo.StandardErrorEncoding = OutputEncoding;
                }
                else if (!_unix) {
                    startInfo.StandardOutputEncoding = CultureEncoding;
                    startInfo.StandardErrorEncoding = CultureEncoding;
                }
                if (_processVariables != null)
                    foreach (var pv in _processVariables)
                        startInfo.EnvironmentVariables[pv.Key] = pv.Value;
                
                StartInfo = startInfo;
                EnableRaisingEvents = false;
                countdownEvent = new CountdownEvent(2); // Для stdout и stderr
                using var timeoutCts = _timeoutSec > 0
                    ? new CancellationTokenSource(TimeSpan.FromSeconds(_timeoutSec))
                    : null;

                using var linkedCts = CancellationTokenSource.CreateLinkedTokenSource(
                    cancellationToken,
                    timeoutCts?.Token ?? CancellationToken.None);
                var internalCt = linkedCts.Token;
                try {
                    StartOneSecTimer();
                    // Регистрация ЕДИНОЖДЫ с проверкой состояния
                    using var registration = internalCt.Register(() => {
                        if (!HasExited) {
                            this.Kill();
                            TimeoutNotify?.Invoke(this, EventArgs.Empty);
                        }
                    });
                    Start();
                    // Both reads start before the wait loop, so each pipe keeps draining while the
                    // child runs.
                    var oTask = StandardOutput.ReadToEndAsync();
                    var eTask = StandardError.ReadToEndAsync();
                    CoersiveInput();
                    if (!NoConsole && _writeConsole.writeConsoleStart) {
                        var cs = _command + " " + _arguments;
                        if (_hidePassword.NoEmpty()) cs = cs.Replace(_hidePassword, "******");
                        CommonData.LogInfo(cs);
                    }
                    // Ждем завершения с таймаутом
                    var exited = false;
                    // The loop polls every 100 ms, so timeoutSec 10 means up to 100 checks of
                    // about 10 seconds total. A zero timeout waits until exit or cancellation.
                    for (var i = 0; (_timeoutSec <= 0 || i < _timeoutSec * 10) && !exited && !internalCt.IsCancellationRequested; i++)
                        exited = WaitForExit(100); // Проверяем каждые 100мс

                    // Covers both the timeout token and the caller's token. Returning here still
                    // runs the finally cleanup, and no output events are raised for a cancelled
                    // run.
                    if (internalCt.IsCancellationRequested) {
                        TimeoutNotify?.Invoke(this, EventArgs.Empty);
                        return;
                    }

                    if (exited) {
                        // Output is read from the start of the run, so the pipe buffer does not
                        // fill and block the child.
                        var o = oTask.Result;
                        var e = eTask.Result;
                        WaitForExit();
                        // Appends anything still left in the streams after the completed reads.
                        o += StandardOutput.ReadToEnd(); // В некоторых случаях данные приходят после ExitCode
                        e += StandardError.ReadToEnd();
                        if (!o.Empty()) {
                            // The whole stdout text, newlines included, arrives as a single sender
                            // string.
                            OutputNotify?.Invoke(o, EventArgs.Empty);
                            if (!NoConsole && _writeConsole.writeConsoleOutput) CommonData.LogInfo("Output: " + o);
                        }
                        if (!e.Empty()) {
                            ErrorNotify?.Invoke(e, EventArgs.Empty);
                            if (!NoConsole && _writeConsole.writeConsoleOutput) CommonData.LogInfo("ErrorOutput: " + e);
                        }
                        // The exit code is only reported when the child exited within the polling
                        // window.
                        ExitedNotify?.Invoke(ExitCode, EventArgs.Empty);
                    }
                    else {
                        // Reached when the poll count ran out before exit while the token had not
                        // yet cancelled.
                        TimeoutNotify?.Invoke(this, EventArgs.Empty);
                    }
                }
                catch (TaskCanceledException te) {
                    ErrorNotify?.Invoke(te.Message, EventArgs.Empty);
                }
                catch (OperationCanceledException) {
                    TimeoutNotify?.Invoke(this, EventArgs.Empty);
                }
                catch (Exception ex) {
                    ErrorNotify?.Invoke(ex.Message, EventArgs.Empty);
                }
                finally {
                    StopWrapper(true);
                    Close();
                }
            }
            catch (Exception e) {
                ErrorNotify?.Invoke(e.Message, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Stops the timer and disposes the wrapper, ignoring any error from Dispose. Only an
        /// outside call (onExited false) raises StoppedNotify, with a null sender. The start
        /// methods pass true.
        /// </summary>
        public void StopWrapper(bool onExited = false) {
            OneSecTimer?.Stop("ProcessWrapper.StopWarpper");
            try {
                this.Dispose();
            }
            catch {
                // неважно - на этом завершился
            }
            finally {
                if (!onExited) StoppedNotify?.Invoke(null, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Must run after Start, because StandardInput exists only then. Non-empty input is written
        /// as one line followed by a newline, and the writer is closed so the child sees end of
        /// input. Without input, a redirected stdin is closed at once. When stdin is not
        /// redirected, as in StartAsync with empty input, nothing happens.
        /// </summary>
        public void CoersiveInput() {
            if (!_input.Empty())
                using (var inputWriter = StandardInput) {
                    inputWriter.WriteLine(_input);
                    inputWriter.Close();
                }
            else if (StartInfo.RedirectStandardInput)
                StandardInput.Close();
        }

        /// <summary>
        /// Line-by-line variant, like StartAsync, but it uses the named handlers below. It always
        /// redirects stdin, applies CultureEncoding on non-unix hosts, and reports cancellation
        /// through TimeoutNotify instead of throwing, so the returned task completes normally.
        /// </summary>
        public async Task StartProcessAsync(
            CancellationToken externalCancellationToken = default) {
            try {
                StartInfo = new ProcessStartInfo {
                    FileName = _command,
                    Arguments = _arguments,
                    UseShellExecute = false, // обязательно для перенаправления
                    RedirectStandardOutput = true, // поток 1 вывод
                    RedirectStandardError = true, // поток 2 вывод
                    RedirectStandardInput = true, // Always
                    WindowStyle = ProcessWindowStyle.Hidden
                };
                if (OutputEncoding != null) {
                    StartInfo.StandardOutputEncoding = OutputEncoding;
                    StartInfo.StandardErrorEncoding = OutputEncoding;
                }
                else if (!_unix) {
                    StartInfo.StandardOutputEncoding = CultureEncoding;
                    StartInfo.StandardErrorEncoding = CultureEncoding;
                }
                if (_processVariables != null)
                    foreach (var pv in _processVariables)
                        StartInfo.EnvironmentVariables[pv.Key] = pv.Value;
                countdownEvent = new CountdownEvent(2); // Для stdout и stderr
                EnableRaisingEvents = false;
                using var timeoutCts = _timeoutSec > 0
                    ? new CancellationTokenSource(TimeSpan.FromSeconds(_timeoutSec))
                    : null;

                using var linkedCts = CancellationTokenSource.CreateLinkedTokenSource(
                    externalCancellationToken,
                    timeoutCts?.Token ?? CancellationToken.None);
                var cancellationToken = linkedCts.Token;
                _internalCts = linkedCts;
                
                // The handlers are attached on each call and are not removed here.
                Exited += OnProcessExited;
                OutputDataReceived += OnOutputDataReceived;
                ErrorDataReceived += OnErrorDataReceived;
                try {
                    StartOneSecTimer();
                    using var registration = cancellationToken.Register(() => {
                        CommonData.LogInfo("Process cancellation requested for: " + _command);
                        if (!HasExited) {
                            try {
                                this.Kill();
                                TimeoutNotify?.Invoke(this, EventArgs.Empty);
                            }
                            catch (Exception ex) {
                                CommonData.LogError("Error killing process on cancellation: " + ex.Message);
                            }
                        }
                    });
                    Start();
                    if (!NoConsole && _writeConsole.writeConsoleStart) {
                        var cs = _command + " " + _arguments;
                        if (_hidePassword.NoEmpty()) cs = cs.Replace(_hidePassword, "******");
                        CommonData.LogInfo(cs);
                    }
                    BeginOutputReadLine(); // Начать асинхронное чтение stdout
                    BeginErrorReadLine(); // Начать асинхронное чтение stderr
                    CoersiveInput();
                    await WaitForExitAsync(cancellationToken);
                    // Gives the readers up to 500 ms to deliver their end-of-stream signals before
                    // the final parameterless wait.
                    countdownEvent.Wait(TimeSpan.FromMilliseconds(500));
                    WaitForExit();
                }
                catch (TaskCanceledException te) {
                    // Here the sender is the exception message, whereas other cancellations send
                    // the wrapper itself.
                    TimeoutNotify?.Invoke(te.Message, EventArgs.Empty);
                }
                catch (OperationCanceledException) {
                    TimeoutNotify?.Invoke(this, EventArgs.Empty);
                }
                catch (Exception ex) {
                    ErrorNotify?.Invoke(ex.Message, EventArgs.Empty);
                }
                finally {
                    StopWrapper(true);
                    Close();
                    _internalCts = null;
                }
            }
            catch (Exception ex) {
                ErrorNotify?.Invoke(ex.Message, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Forwards each line, empty ones included, to OutputNotify, with the line as sender and
        /// the original event arguments. A null line marks the end of stdout and counts down the
        /// stream counter.
        /// </summary>
        private void OnOutputDataReceived(object sender, DataReceivedEventArgs e) {
            if (e.Data != null) {
                lock (outData) {
                    if (!NoConsole && _writeConsole.writeConsoleOutput) CommonData.LogInfo("Output: " + e.Data);
                    OutputNotify?.Invoke(e.Data, e);
                }
            }
            else {
                countdownEvent.Signal();
            }
        }

        /// <summary>
        /// Same as the output handler, for stderr: each line goes to ErrorNotify, and a null line
        /// counts the stream as finished.
        /// </summary>
        private void OnErrorDataReceived(object sender, DataReceivedEventArgs e) {
            if (e.Data != null) {
                lock (outData) {
                    if (!NoConsole && _writeConsole.writeConsoleOutput)
                        CommonData.LogInfo("ErrorOutput: " + e.Data);
                    ErrorNotify?.Invoke(e.Data, e);
                }
            }
            else {
                countdownEvent.Signal();
            }
        }

        /// <summary>
        /// Reads lines synchronously from stdout for as long as Peek reports data, and raises
        /// SomeNotify with a "!!Output+  " prefix for each non-empty line.
        /// </summary>
        private void GetOutput() {
            while (StandardOutput.Peek() > -1) {
                var ss = StandardOutput.ReadLine();
                if (!ss.Empty()) SomeNotify?.Invoke("!!Output+  " + ss, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Sends the exit code as the sender, like the other exit paths.
        /// </summary>
        private void OnProcessExited(object sender, EventArgs eArgs) {
            ExitedNotify?.Invoke(ExitCode, EventArgs.Empty);
        }

        #region ========================== DISPOSABLE

        /// <summary>
        /// Runs at most once per instance. It cancels the stored linked source, which can trigger
        /// the kill callback, and closes stdin, ignoring errors. If the child is still running, it
        /// waits up to 500 ms, kills it if needed, and then waits up to 500 ms more for exit and
        /// another 500 ms for both streams to end. Errors in these steps are swallowed. The base
        /// process is then disposed and DisposedNotify is raised with a null sender.
        /// </summary>
        public void Dispose() {
            if (!_isDisposed) {
                // Заберем остатки потоков для вывода
                try {
                    _internalCts?.Cancel();
                    _internalCts?.Dispose();
                    try {
                        StandardInput?.Flush();
                        StandardInput?.Close();
                    }
                    catch { }
                    OneSecTimer?.Stop("ProcessWrapper.Dispose");
                    if (!HasExited) {
                        if (!WaitForExit(500)) Kill();
                        if (WaitForExit(500)) countdownEvent.Wait(TimeSpan.FromMilliseconds(500));
                    }
                }
                catch (Exception e) {
                    var s = e.Message;
                }
                if (!_isDisposed) {
                    base.Dispose();
                    _isDisposed = true;
                }
                DisposedNotify?.Invoke(null, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Has an effect only while StartAsync or StartProcessAsync is running; at other times, or
        /// during StartProcess, _internalCts is null.
        /// </summary>
        public void Cancel()=> _internalCts?.Cancel();

        #endregion
    }
}
