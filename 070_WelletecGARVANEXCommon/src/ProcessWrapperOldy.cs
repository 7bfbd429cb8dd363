/*
 * Runs an external command as a subclass of Process with output and error redirected, and reports
 * its progress through events instead of return values. There are three ways to run it. StartAsync
 * raises one event per line and also puts each line in a queue that GetMessages reads.
 * StartProcess reads both streams whole and raises one event per stream after exit.
 * StartProcessAsync forwards each line through named handlers. Each path builds a one-second
 * timer, writes the stored input to stdin, waits with the timeout, and ends with StopWrapper(true)
 * and Close. countdownEvent counts the two end-of-stream markers so that shutdown can wait briefly
 * for both pipes to drain.
 */
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Globalization;
using System.Text;
using Microsoft.Extensions.Logging;

namespace Welletec.GARVANEX.Common;

	/// <summary>
	/// Because IDisposable is listed again, a using block or an IDisposable call reaches the new
	/// Dispose below, while a call through a Process reference reaches the base one.
	/// </summary>
	public class ProcessWrapperOldy : Process, IDisposable
	{
		/// <summary>
		/// One captured line and the pipe it came from; ToString gives text such as "StdErr: disk
		/// full", which is what GetMessages yields.
		/// </summary>
		public class Output
		{
			public string? Message { get; set; }
			public PipeType Pipe {get; set; }
			public override string ToString() => $"{Pipe}: {Message}";
		}	
		public enum PipeType
		{
			StdOut,
			StdErr
		}
		/// <summary>
		/// Payloads travel in the sender argument: text for OutputNotify, ErrorNotify and
		/// SomeNotify, the boxed exit code for ExitedNotify, and the timeout message or this for
		/// TimeoutNotify.
		/// </summary>
		public event EventHandler? OutputNotify;   // Событие - сообщение, пришедшее из stdOut
		public event EventHandler? ExitedNotify;   // -//- - процесс завершился
		public event EventHandler? StoppedNotify;   // -//- - процесс был принудительно остановлен
		public event EventHandler? DisposedNotify; // -//- - ресурс высвобождён
		public event EventHandler? TimeoutNotify;  // -//- - процесс завис
		public event EventHandler? ErrorNotify;   // -//- - возникла ошибка
		public event EventHandler? OneSecNotify;   // -//- - необходимо высветить состояние процесса
		public event EventHandler? SomeNotify;
		/// <summary>
		/// Read from shared settings on every use; when true it suppresses all the log lines below,
		/// whatever _writeConsole says.
		/// </summary>
		private static bool NoConsole => Welletec.GARVANEX.Common.ProcessSettings.NoConsoleOutput;
		private static bool _codePage866Found { get; set; } = false;

		/// <summary>
		/// Item1 enables logging the command line in StartProcess and StartProcessAsync; Item2
		/// enables logging each output line, and in StartAsync the command line too.
		/// </summary>
		private (bool, bool) _writeConsole {get; set;}
		private int _timeoutSec = 10;
		private bool _unix = System.OperatingSystem.IsLinux();
		/// <summary>
		/// Used only as the lock target in the two line handlers of StartProcessAsync; it is never
		/// reassigned, so both handlers lock the same object.
		/// </summary>
		private string outData { get; set; } = "";
		private SimpleTimer? OneSecTimer;
		private readonly string _command;
		private readonly string _arguments;
		private readonly string _caller;
		private readonly string _input;
		private bool _isDisposed = false;
		private bool _runas;
		private Dictionary<string,string>? _processVariables;
		private  Encoding? OutputEncoding;
		private Encoding CultureEncoding = Encoding.UTF8;
		private string _hidePassword = string.Empty;
		private readonly ConcurrentQueue<Output> outputQueue = new ConcurrentQueue<Output>();
		private readonly ManualResetEvent[] waitHandles = new ManualResetEvent[2];
		/// <summary>
		/// Set after each queued line and on disposal, so that GetMessages wakes up to dequeue or
		/// to notice the end.
		/// </summary>
		private readonly ManualResetEvent outputStreamWaitHandle = new ManualResetEvent(false);
		/// <summary>
		/// Recreated with a count of two on each run; each stream's null end marker signals it
		/// once.
		/// </summary>
		private CountdownEvent? countdownEvent;

		/// <summary>
		/// Only stores settings and starts nothing. StartAsync and StartProcessAsync treat
		/// timeoutSec &lt;= 0 as no limit, while StartProcess passes timeoutSec*1000 milliseconds
		/// straight to WaitForExit.
		/// </summary>
		public ProcessWrapperOldy(string caller, string startCommand, string args, int timeoutSec, bool unix,
								string input = "", (bool, bool)? writeConsole = null, string hidePassword = "", 
								Dictionary<string, string>? ProcessVariables = null, 
								Encoding? outputEncoding = null, bool runas = false)
		{
			_caller = caller;
			_command = startCommand;
			_hidePassword = hidePassword;
			_arguments = args;
			_unix = unix;
			_input = input;

			_timeoutSec = timeoutSec;
			_runas = runas;

			_writeConsole = writeConsole ?? (false, false);
			_processVariables = ProcessVariables;
			OutputEncoding = outputEncoding;

			// Registering the code pages provider makes legacy pages such as 866 and the culture's
			// OEM page available; any failure is only logged, so CultureEncoding stays UTF-8.
			try
			{
				Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
				int cp = Console.OutputEncoding.CodePage;
				CommonData.LogInfo($"Current code page: {Encoding.GetEncoding(cp).EncodingName}");
				_codePage866Found = Encoding.GetEncodings().Any(enc => enc.CodePage == 866);
				// This OEM encoding is used by StartProcess and StartProcessAsync only when no
				// outputEncoding was given and the unix flag is false.
				if (OperatingSystem.IsWindows())
					CultureEncoding = Encoding.GetEncoding(CultureInfo.CurrentCulture.TextInfo.OEMCodePage);
			}
			catch (Exception ex)
			{
				CommonData.LogError($"ProcessWrapper.ctor: Current CodePage definition error: {ex.Message}");
			}
		}
		/// <summary>
		/// A lazy iterator, so nothing runs until it is enumerated, normally on another thread
		/// while StartAsync runs. Before the first line it blocks on the handle. It finishes once
		/// Dispose has set _isDisposed and the queue is empty.
		/// </summary>
		public IEnumerable<string> GetMessages()
		{
			while (!_isDisposed || !outputQueue.IsEmpty)
			{
				try
				{
					// The handle is never reset, so after the first line this wait returns at once
					// and the loop keeps polling until disposal and the queue is drained.
					outputStreamWaitHandle.WaitOne();  // to remove busy
				}
				catch{};
				if (outputQueue.TryDequeue(out Output? item))
				{
					yield return item.ToString();
				}
			}
		}

		/// <summary>
		/// The run methods pass true from their finally blocks, so StoppedNotify fires only when a
		/// caller stops the wrapper from outside; exceptions from Dispose are swallowed.
		/// </summary>
		public void StopWrapper(bool onExited = false)
		{
			OneSecTimer?.Stop($"ProcessWrapper.StopWarpper");
			try
			{
				Dispose();
			}
			catch { }
			finally
			{
				if (!onExited)
					StoppedNotify?.Invoke(null, EventArgs.Empty);
			}
		}

		private void OneSecTimerSignal()
		{
			OneSecNotify?.Invoke(this, EventArgs.Empty);	
		}

		/// <summary>
		/// Builds a SimpleTimer with a one-second period whose action raises OneSecNotify;
		/// StopWrapper and Dispose stop it through OneSecTimer.
		/// </summary>
		private void StartOneSecTimer(bool OneSecTimerOnly = true)
		{	
			OneSecTimer = new SimpleTimer(desc: "Output 1 sec", 
										  periodSec: 1,
										  action: OneSecTimerSignal);
		}

		/// <summary>
		/// Writes the input plus a newline and then closes stdin, so the child sees end of input.
		/// StandardInput needs RedirectStandardInput, which StartAsync sets only for non-empty
		/// input, matching this guard.
		/// </summary>
		public void CoersiveInput()
		{
			if (!_input.Empty())
			{
				using StreamWriter writer = StandardInput;
				writer.WriteLine(_input);
				writer.Close();
			}
		}

		/// <summary>
		/// The line-by-line run that feeds GetMessages: every non-empty line is both queued and
		/// raised as an event.
		/// </summary>
		public async Task StartAsync()
		{
			string res = "";

			ProcessStartInfo info = new ProcessStartInfo
			{
				FileName = _command,
				Arguments = _arguments,
				UseShellExecute = false,
				RedirectStandardOutput = true,
				RedirectStandardError = true,
				RedirectStandardInput = !_input.Empty(),
				WindowStyle = ProcessWindowStyle.Hidden
			};
			if (_runas)
			{
				info.Verb = "runas";
			}

			if (OutputEncoding != null)
			{
				info.StandardOutputEncoding = OutputEncoding;
				info.StandardErrorEncoding = OutputEncoding;
			}

			if (_processVariables != null)
			{
				foreach (KeyValuePair<string, string> pair in _processVariables)
				{
					info.EnvironmentVariables[pair.Key] = pair.Value;
				}
			}
			StartInfo = info;

			// A null Data is the end marker of the stream and only signals the countdown. Empty
			// lines are dropped.
			OutputDataReceived += (sender, args) => 
			{
				if (args.Data == null)
				{
					countdownEvent!.Signal();
					return;
				}
				if (args.Data.Length > 0)
				{
					res += args.Data;
					if (!NoConsole)
						if (_writeConsole.Item2)
						CommonData.LogInfo("Process.Output: " + args.Data);
					outputQueue.Enqueue(new Output() { Message = args.Data, Pipe = PipeType.StdOut });
					outputStreamWaitHandle.Set();
					OutputNotify?.Invoke(args.Data, EventArgs.Empty);
				}
			};
			ErrorDataReceived += ((sender, args) =>
			{
				if (args.Data == null)
				{
					countdownEvent!.Signal();
					return;
				}
				if (args.Data.Length > 0)
				{
					res += args.Data;
					if (!NoConsole)
						if (_writeConsole.Item2)
						CommonData.LogInfo("Process.ErrorOutput: " + args.Data);
					outputQueue.Enqueue(new Output() { Message = args.Data, Pipe = PipeType.StdErr });
					outputStreamWaitHandle.Set();	
					ErrorNotify?.Invoke(args.Data, EventArgs.Empty);
				}
			});
			// The exit code is boxed into sender so that subscribers can test it with "is int".
			Exited += ((sender, args) =>
			{
				ExitedNotify?.Invoke(this.ExitCode, args);
			});
			// Created before Start so that the first end marker finds an event to signal.
			countdownEvent = new (2);
			EnableRaisingEvents = true;
			// Masking replaces every occurrence of the hidden text, for example "tool -p s3cr"
			// becomes "tool -p ******".
			string s = $"{DateTime.Now.ToString("HH:mm:ss.ffff")} {_command} {_arguments}";
			if (_hidePassword.NoEmpty())
				s = s.Replace(_hidePassword, "******");
			if (!NoConsole)
				if (_writeConsole.Item2)
					CommonData.LogInfo($"{s}");
			try
			{
				StartOneSecTimer();
				Start();
				CoersiveInput();
				BeginOutputReadLine();
				BeginErrorReadLine();
				// When the timeout expires, the wait throws a cancellation exception. The general
				// catch queues it as a StdErr line, and the finally disposes the wrapper, which
				// kills the child if it is still running.
				if (_timeoutSec > 0)
				{
					//can't change timeout after process started
					using CancellationTokenSource timeoutSignal = new CancellationTokenSource(TimeSpan.FromSeconds(_timeoutSec));
					await WaitForExitAsync(timeoutSignal.Token);
				}
				else
				{
					await WaitForExitAsync();
				}
				// Signal the CountdownEvent from both standard output and standard error
				// streams so we can block and wait for both streams to finish.
				countdownEvent.Wait(TimeSpan.FromMilliseconds(500));
				// The overload without a timeout also waits until the asynchronous readers have
				// reached the end of both redirected streams.
				WaitForExit();
			}
			catch (InvalidOperationException ex)
			{
				// Start throws this when, for example, StartInfo has no file name; such messages
				// are queued with the prefix "invex> ".
				outputQueue.Enqueue(new Output() { Message = $"invex> {ex.Message}", Pipe = PipeType.StdErr });
				ErrorNotify?.Invoke(ex.Message, EventArgs.Empty);
			}
			catch (Exception ex)
			{
				outputQueue.Enqueue(new Output() { Message = $"{ex.Message}", Pipe = PipeType.StdErr });
				ErrorNotify?.Invoke(ex.Message, EventArgs.Empty);
			}
			finally
			{
				// Disposal sets _isDisposed and the wait handle, which lets a GetMessages loop
				// finish once the queue is drained.
				StopWrapper(true);
				Close();
			}
		}

	/// <summary>
	/// A synchronous run: each stream is reported once as a whole string, and EnableRaisingEvents
	/// is false, so ExitedNotify is raised by hand after a normal exit.
	/// </summary>
	public void StartProcess()
	{
		try
		{
			StartInfo = new ProcessStartInfo
			{
				FileName = _command,
				Arguments = _arguments,
				UseShellExecute = false,
				RedirectStandardOutput = true,
				RedirectStandardError = true,
				RedirectStandardInput = true,
				WindowStyle = ProcessWindowStyle.Hidden
			};
			if (OutputEncoding !=null)
			{
				StartInfo.StandardOutputEncoding = OutputEncoding;
				StartInfo.StandardErrorEncoding = OutputEncoding;
			}
			else
			{
				if (!_unix)
				{
					StartInfo.StandardOutputEncoding = CultureEncoding;
					StartInfo.StandardErrorEncoding = CultureEncoding;
				}
			}
			if (_processVariables != null)
			{
				foreach (KeyValuePair<string, string> pair in _processVariables)
				{
					// Unlike the indexer in StartAsync, Add throws when the key already exists in
					// the inherited environment; the outer catch then reports it through
					// ErrorNotify and no process is started.
					StartInfo.EnvironmentVariables.Add(pair.Key, pair.Value);
				}
			}
			countdownEvent = new CountdownEvent(2);
			EnableRaisingEvents = false;
			try
			{
				StartOneSecTimer();
				Start();
				CoersiveInput();
				if (!NoConsole)
					if (_writeConsole.Item1)
					{
						string s = _command + " " + _arguments;
						if (_hidePassword.NoEmpty())
							s = s.Replace(_hidePassword, "******");
						CommonData.LogInfo(s);
					}
				Task<string> outputTask = StandardOutput.ReadToEndAsync();
				Task<string> errorTask = StandardError.ReadToEndAsync();
				// With timeoutSec 10 this waits 10000 ms. On timeout only TimeoutNotify fires, and
				// the child keeps running until Dispose in the finally kills it after a further
				// 500 ms wait.
				if (WaitForExit(_timeoutSec * 1000))
				{
					// Both pipes are read while the process runs, so a program that fills a pipe
					// buffer does not block.
					String outputString = outputTask.Result;
					String errorString = errorTask.Result;
					// Wait for process to finish
					WaitForExit();
					outputString += StandardOutput.ReadToEnd();
					errorString += StandardError.ReadToEnd();
					if (!outputString.Empty())
					{
						// Subscribers get the whole stdout text as one multi-line string here, not
						// one event per line.
						OutputNotify?.Invoke(outputString, EventArgs.Empty);
						if (!NoConsole)
							if (_writeConsole.Item2)
								CommonData.LogInfo("Output: " + outputString);
					}
					if (!errorString.Empty())
					{
						ErrorNotify?.Invoke(errorString, EventArgs.Empty);
						if (!NoConsole)
							if (_writeConsole.Item2)
								CommonData.LogInfo("ErrorOutput: " + errorString);
					}
					ExitedNotify?.Invoke(this.ExitCode, EventArgs.Empty);
				}
				else
				{
					TimeoutNotify?.Invoke(this, EventArgs.Empty);
				}
			}
			catch(TaskCanceledException ex)
			{
				ErrorNotify?.Invoke(ex.Message, EventArgs.Empty);
			}
			catch (Exception ex)
			{
				ErrorNotify?.Invoke(ex.Message, EventArgs.Empty);
			}
			finally
			{
				StopWrapper(true);
				Close();
			}
		}
		catch (Exception ex)
		{
			ErrorNotify?.Invoke(ex.Message, EventArgs.Empty);
		}
	}
	/// <summary>
	/// Per-line events without the queue. Here stdin is written after both reads have begun, and a
	/// timeout arrives as TaskCanceledException, which is reported through TimeoutNotify with the
	/// message as sender.
	/// </summary>
	public async Task StartProcessAsync()
	{
		try
		{
			StartInfo = new ProcessStartInfo
			{
				FileName = _command,
				Arguments = _arguments,
				UseShellExecute = false,
				RedirectStandardOutput = true,
				RedirectStandardError = true,
				RedirectStandardInput = true,
				WindowStyle = ProcessWindowStyle.Hidden
			};
			if (OutputEncoding !=null)
			{
				StartInfo.StandardOutputEncoding = OutputEncoding;
				StartInfo.StandardErrorEncoding = OutputEncoding;
			}
			else
			{
				if (!_unix)
				{
					StartInfo.StandardOutputEncoding = CultureEncoding;
					StartInfo.StandardErrorEncoding = CultureEncoding;
				}
			}
			if (_processVariables != null)
			{
				foreach (KeyValuePair<string, string> pair in _processVariables)
				{
					StartInfo.EnvironmentVariables.Add(pair.Key, pair.Value);
				}
			}
			
			countdownEvent = new CountdownEvent(2);
			EnableRaisingEvents = true;
			Exited += OnProcessExited;
			OutputDataReceived += OnOutputDataReceived;
			ErrorDataReceived += OnErrorDataReceived;

			try
			{
				StartOneSecTimer();
				Start();
				if (!NoConsole)
					if (_writeConsole.Item1)
					{
						string s = _command + " " + _arguments;
						if (_hidePassword.NoEmpty())
							s = s.Replace(_hidePassword, "******");
						CommonData.LogInfo(s);
					}
				BeginOutputReadLine();
				BeginErrorReadLine();
				CoersiveInput();
				
				if (_timeoutSec > 0)
				{
					//can't change timeout after process started
					using CancellationTokenSource timeoutSignal = new CancellationTokenSource(TimeSpan.FromSeconds(_timeoutSec));
					await WaitForExitAsync(timeoutSignal.Token);
					timeoutSignal.Dispose();
				}
				else
				{
					await WaitForExitAsync();
				}
				// Signal the CountdownEvent from both standard output and standard error
				// streams so we can block and wait for both streams to finish.
				countdownEvent.Wait(TimeSpan.FromMilliseconds(500));
				WaitForExit();
			}
			catch(TaskCanceledException ex)
			{
				TimeoutNotify?.Invoke(ex.Message, EventArgs.Empty);
			}
			catch (Exception ex)
			{
				ErrorNotify?.Invoke(ex.Message, EventArgs.Empty);
			}
			finally
			{
				StopWrapper(true);
				Close();
			}
		}
		catch (Exception ex)
		{
			ErrorNotify?.Invoke(ex.Message, EventArgs.Empty);
		}
	}
	/// <summary>
	/// Unlike the handler in StartAsync, this one forwards empty lines too and passes the
	/// DataReceivedEventArgs along as the event argument.
	/// </summary>
	private void OnOutputDataReceived(object sender, DataReceivedEventArgs e)
	{
		if (e.Data != null)
		{
			lock (outData)
			{
				if (!NoConsole)
					if (_writeConsole.Item2)
						CommonData.LogInfo("Output: " + e.Data);
				OutputNotify?.Invoke(e.Data, e);
			}
		}
		else
		{
			countdownEvent!.Signal();
		}
	}	
	private void OnErrorDataReceived(object sender, DataReceivedEventArgs e)
	{
		if (e.Data != null)
		{
			lock (outData)
			{
				if (!NoConsole)
					if (_writeConsole.Item2)
						CommonData.LogInfo("ErrorOutput: " + e.Data);
				ErrorNotify?.Invoke(e.Data, e);
			}
		}
		else
		{
			countdownEvent!.Signal();
		}
	}
	/// <summary>
	/// Reads stdout lines for as long as Peek reports a character, and raises SomeNotify for each
	/// non-empty line with a "!!Output+  " prefix.
	/// </summary>
	private void GetOutput()
	{
		while (StandardOutput.Peek() > -1)
		{
			string reason = StandardOutput.ReadLine();
			if (!reason.Empty())
			{
				SomeNotify?.Invoke("!!Output+  " + reason, EventArgs.Empty);
			}
		}
	}
	private void OnProcessExited(object? sender, EventArgs eArgs)
	{
		ExitedNotify?.Invoke(this.ExitCode, EventArgs.Empty);
	}
	
	/// <summary>
	/// Runs once, guarded by _isDisposed. If the child is still running, it waits 500 ms, kills it,
	/// waits another 500 ms, and then waits up to 500 ms for both end markers, so it can take about
	/// 1.5 s. If no process was ever started, HasExited throws and the catch skips straight to base
	/// disposal.
	/// </summary>
	public new void Dispose()
		{
			if (!_isDisposed)
			{
				try
				{
					try
					{
						StandardInput?.Flush();
						StandardInput?.Close();
					}
					catch { }
					OneSecTimer?.Stop($"ProcessWrapper.Dispose");
					if (!HasExited)
					{
						if (!WaitForExit(500))
						{
							Kill();
						}
						if (WaitForExit(500))
						{
							countdownEvent!.Wait(TimeSpan.FromMilliseconds(500));
						}
					}
				}
				catch (Exception ex)
				{
					string errorStr = ex.Message;
				}
				if (!_isDisposed)
				{
					base.Dispose();
					_isDisposed = true;
					outputStreamWaitHandle.Set();
				}
				// Raised once per object, even when the cleanup above failed.
				DisposedNotify?.Invoke(null, EventArgs.Empty);
			}
		}
	}
