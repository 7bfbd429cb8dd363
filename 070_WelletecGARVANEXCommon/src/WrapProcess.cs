/*
 * Runs one command through ProcessWrapper and gathers its output, error text, timeout and stop
 * notices into a single text. The constructor subscribes to the wrapper's events. StartAsync and
 * Start both run StartProcessAsync and return (success, exit code, text), where success means no
 * error text and no timeout was seen.
 */
using System;
using System.Threading.Tasks;
using Welletec.GARVANEX.Common;
using Microsoft.Extensions.Logging;

namespace Welletec.GARVANEX.Common;

public class WrapProcess
{
	/// <summary>
	/// Set by a timeout or by any non-empty error text, so output on stderr counts as failure even
	/// when the exit code is 0.
	/// </summary>
	public bool Error = false;
	public string Output { get; set; } = "";
	/// <summary>
	/// Stays int.MaxValue when ExitedNotify never supplies an int, for example after a timeout.
	/// </summary>
	public int ExitCode = int.MaxValue;
	private ProcessWrapper process;
	private int linesCount = 0;
	private System.Text.StringBuilder sb = new System.Text.StringBuilder();
	private Microsoft.Extensions.Logging.ILogger? logger;
	public WrapProcess(string caption, string command, string args, int timeoutSec, ILogger? logger = null) 
	{
		this.logger = logger;
		process = new ProcessWrapper(caption, command, args, timeoutSec, System.OperatingSystem.IsLinux(), 
			                         writeConsole: (true, true));
		process.TimeoutNotify += (sender, eventArgs) =>
		{
			Error = true;
			sb.AppendLine("Timeout");
			if (logger != null)
				CommonData.LogInfo(logger, "WrapProcess TIMEOUT");
		};
		process.SomeNotify += (sender, eventArgs) =>
		{
			if (sender != null)
			{
				var str = sender as string;
				if (str != null)
				{
					linesCount += 1;
					sb.AppendLine($"{str}");
					if (logger != null)
						CommonData.LogInfo(logger, "WrapProcess: " + str);
				}
			}
		};
		process.ExitedNotify += (sender, eventArgs) =>
		{
			Task.Delay(500);
			if (sender != null)
			{
				// The exit code arrives boxed in sender, so the type test comes before the cast.
				if (sender is int )
				{
					int processResult = (int)sender;
					ExitCode = processResult;
					if (logger != null)
						CommonData.LogInfo(logger, $"WrapProcess: Exited {processResult}");
				}
			}
		};
		process.StoppedNotify += (sender, eventArgs) =>
		{
			Task.Delay(500);
			sb.AppendLine("Выполнение остановлено");
			if (logger != null)
				CommonData.LogInfo(logger, "WrapProcess: Выполнение остановлено");
		};
		process.ErrorNotify += (sender, eventArgs) =>
		{
			if (sender != null)
			{
				var str = sender as string;
				if (str != null && !str.Empty())
				{
					Error = true;
					linesCount += 1;
					if (logger != null)
						CommonData.LogInfo(logger, "WrapProcess error: " + str);
					sb.AppendLine(str);
				}
			}
		};
		process.OutputNotify += (sender, eventArgs) =>
		{
			if (sender != null)
			{
				var str = sender as string;
				if (str != null && !str.Empty())
				{
					linesCount += 1;
					sb.AppendLine($"{str}");
					if (logger != null)
						CommonData.LogInfo(logger, "WrapProcess output: " + str);
				}
			}
		};		
	}

	public async Task<(bool, int, string)> StartAsync()
	{
		await process!.StartProcessAsync();
		// Logs through the static overload whether or not a logger was given, while Start logs
		// only when one was given.
		CommonData.LogInfo($"WrapProcess Получен результат выполнения: ({linesCount} пакетов)");
		return (!Error, ExitCode, sb.ToString());	
	}

	public (bool, int, string) Start()
	{
		// Blocks the calling thread until the asynchronous run finishes on the thread pool; an
		// exception from StartProcessAsync would surface here wrapped in an AggregateException.
		Task.Run( async () => 
		{
			await process!.StartProcessAsync();
		}).Wait();
		if (logger != null)
			CommonData.LogInfo(logger, $"WrapProcess Получен результат выполнения: ({linesCount} пакетов)");
		return (!Error, ExitCode, sb.ToString());	
	}
}
