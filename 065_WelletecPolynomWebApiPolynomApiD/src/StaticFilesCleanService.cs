/*
 * Runs for the host's lifetime and, once an hour, deletes the files in the configured files folder
 * that were last accessed more than three days ago. A failure to read the folder or to delete one
 * file is logged as a warning, and the loop goes on.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;
using Welletec.Polynom.Common;
using System.IO;

namespace Welletec.Polynom.Web.Api.PolynomApiDataSource;

public class StaticFilesCleanService : BackgroundService
{
	private ILogger<StaticFilesCleanService> Logger { get; }
	private readonly TimeSpan _timeOut = TimeSpan.FromMinutes(60);
	private readonly string _targetFilePath = Welletec.Polynom.Common.Environment.FilesPath;

	public StaticFilesCleanService(ILogger<StaticFilesCleanService> logger)
	{
		Logger = logger;
	}

	protected override async Task ExecuteAsync(CancellationToken stoppingToken)
	{
		Logger.LogInformation("Static Files Clean Service Start");
		while (!stoppingToken.IsCancellationRequested)
		{
			try
			{
				// Only files directly in the folder are listed, so subfolders and their contents
				// are left alone.
				var files = Directory.GetFiles(_targetFilePath);
				foreach (var file in files)
				{
					try
					{
						// Both times are local; a file last accessed 3 days and 1 minute ago is
						// deleted, and one accessed 2 days ago stays.
						if (File.GetLastAccessTime(file) < DateTime.Now.AddDays(-3))
						{
							File.Delete(file);
						}
					}
					catch (Exception ex) when (ex is IOException || ex is UnauthorizedAccessException)
					{
						Logger.LogWarning(ex, "Could not delete static file {File}", file);
					}
				}
			}
			catch (Exception ex) when (ex is IOException || ex is UnauthorizedAccessException)
			{
				Logger.LogWarning(ex, "Could not read static files folder {Folder}", _targetFilePath);
			}
			// A cancellation during this wait ends the method with a TaskCanceledException; the
			// loop check handles a cancellation that arrives during a pass.
			await Task.Delay(_timeOut, stoppingToken);
		}
		Logger.LogInformation("Static Files Clean Service Stop");
	}
}
