/*
 * Runs the file-transfer, script-list, service-setup and remote-run actions of a task component
 * whose job targets either a Linux or a Windows host. The command handlers set job.Locked before
 * awaiting a repository service call and clear it afterwards. Most then append the returned job
 * result to a log under logs and report the outcome through Toast, Sweet dialogs or
 * navigationManager.ThrowJobStatus. The upload, reinstall and run actions read fields filled
 * earlier by the selection dialogs and parameter objects, so those dialogs must run first.
 */
using Welletec.GARVANEX.Common;
using Welletec.GARVANEX.Console.Data;
using Welletec.GARVANEX.Grpc;
using Welletec.MSILogParser;
using Blazored.LocalStorage;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using MudBlazor;
using Proto;
using Renci.SshNet;
using Renci.SshNet.Sftp;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Timers;
using static System.Text.RegularExpressions.Regex;
using Threading = System.Threading;
namespace Welletec.GARVANEX.Console.Components
{
	public partial class TaskCore
	{
		private CopyFilesParameter copyParam;
		/// <summary>
		/// Downloads a remote Linux file. The fetched file lands in the directory of LocalPath
		/// under its remote name, and it is renamed to OutFileName only when the command returned 0
		/// and that file exists. For example, RemoteFile /var/log/a.log with LocalPath
		/// \\srv\share\dl\x is moved from \\srv\share\dl\a.log to \\srv\share\dl\ plus OutFileName.
		/// </summary>
		private async Task OnDownloadFiles(MouseEventArgs arg)
		{
			job.Locked = true;
			var props = Sweet.GetSettings<DownLoadLinuxFile>(e => e.DisableKeyboard = false);
			// Returning null accepts the item; otherwise the dictionary maps the failing property
			// name to its messages and keeps the dialog open.
			props.Validation = (item) =>
			{
				if (string.IsNullOrWhiteSpace(item.LocalPath))
					return new Dictionary<string, string[]>() { { nameof(item.LocalPath), new[] { "Укажите путь для сохранения!" } } };
				return null;
			};
			var result = await Sweet.FireAsync(props);
			// A cancelled or non-confirmed dialog only releases the lock in the else branch.
			if (result.IsConfirmed && result.Value is DownLoadLinuxFile downLoadLinuxFile)
			{
				var download = new DownloadFileCommand()
				{
					RemoteFile = downLoadLinuxFile.RemoteFile,
					LocalPath = downLoadLinuxFile.LocalPath
				};
				var jobres = await linuxRepoService.ExecuteCommandAsync(download, job.Linux);
				var trusted = StateContainer.GetTrustedLocalShares()?.ToList();
				var outputpath = Path.GetDirectoryName(downLoadLinuxFile.LocalPath);
				var downloadedfile = Path.Combine(outputpath, Path.GetFileName(downLoadLinuxFile.RemoteFile));
				var outfile = Path.Combine(outputpath, downLoadLinuxFile.OutFileName);
				if (jobres != null && jobres.ReturnCode == 0 && File.Exists(downloadedfile))
					File.Move(downloadedfile, outfile);
				// For a UNC path whose directory is not trusted, either with or without a trailing
				// backslash, the server prefix is stored as trusted. For example, \\srv\share\dl\x
				// gives IndexOf('\\', 2) = 5, so the root is \\srv.
				if (downLoadLinuxFile.LocalPath.StartsWith("\\\\") && !(trusted.Contains(outputpath) || trusted.Contains($"{outputpath}\\")))
				{
					var index = downLoadLinuxFile.LocalPath.IndexOf('\\', 2);
					if (index > 0)
					{
						var rootpath = downLoadLinuxFile.LocalPath[..index];
						trusted.Add(rootpath);
						StateContainer.SetTrustedLocalShares(trusted);
					}
				}
				// The result is logged before the lock is released, whether the command succeeded
				// or failed.
				await jobres.AppendToFileAsync(@"logs\command.log");
				job.Locked = false;
				if (jobres != null && jobres.ReturnCode == 0)
				{
					Toast.Add($"Скачивание файла {downLoadLinuxFile.RemoteFile} завершено");
				}
				else
				{
					Toast.Add($"Скачивание файла {downLoadLinuxFile.RemoteFile} завершено с ошибкой {jobres?.ReturnCode}");
					await Sweet.FireAsync("Ошибка выполнения задания", jobres.Error, SweetAlertIcon.Error);
				}
			}
			else
			{
				job.Locked = false;
			}
		}
		/// <summary>
		/// The Linux branch sends uploadLocalPath to uploadRemotePath. The Windows branch needs
		/// WinParameter.Path set and the local file present, then runs the copy tool at
		/// Copy.PathFile. Any exception releases the lock and is shown in a dialog.
		/// </summary>
		private async Task OnUploadFile(MouseEventArgs arg)
		{
			try
			{
				if (job?.Linux != null)
				{
					job.Locked = true;
					var uploadcommand = new UploadFileCommand()
					{
						RemoteFile = uploadRemotePath,
						LocalPath = uploadLocalPath
					};
					var jobres = await linuxRepoService.ExecuteCommandAsync(uploadcommand, job.Linux);
					await jobres.AppendToFileAsync(@"logs\command.log");
					job.Locked = false;
					if (jobres != null && jobres.ReturnCode == 0)
					{
						Toast.Add($"Загрузка файла {Path.GetFileName(uploadLocalPath)} завершена");
					}
					else
					{
						Toast.Add($"Загрузка файла {Path.GetFileName(uploadLocalPath)} завершена с ошибкой {jobres?.ReturnCode}");
						await Sweet.FireAsync("Ошибка выполнения задания", jobres.Error, SweetAlertIcon.Error);
					}
				}
				else if (job?.Windows != null)
				{
					if (string.IsNullOrWhiteSpace(WinParameter.Path))
					{
						await Sweet.FireAsync("Ошибка выполнения задания", $"Укажите путь файла-источника!", SweetAlertIcon.Error);
					}
					else if (File.Exists(UploadLocalPath))
					{
						job.Locked = true;
						// The rewritten value is stored back, so later reads see the expanded path
						// instead of the env: form.
						if (UploadRemotePath.StartsWith("env:"))
						{
							UploadRemotePath = UploadRemotePath.CorrectMacro();
						}
						// Both paths are quoted so that paths with spaces reach the copy tool as
						// single arguments.
						CopyFile copy = new CopyFile()
						{
							Copy = new Copy()
							{
								Arguments = $"\"{UploadLocalPath}\" \"{UploadRemotePath}\"",
								Path = $"\"{Copy.PathFile}\""
							}
						};
						await winRepoService.CopyFileHost(copy, job.Windows);
						job.Locked = false;
						Toast.Add($"Загрузка файла {Path.GetFileName(uploadLocalPath)} завершена");
					}
					else
					{
						await Sweet.FireAsync("Ошибка выполнения задания", $"Указанный файл {UploadLocalPath} не найден!", SweetAlertIcon.Error);
					}
				}
			}
			catch (Exception ex)
			{
				if (job != null) job.Locked = false;
				WriteLine(ex);
				await Sweet.FireAsync("Ошибка выполнения задания", ex.Message, SweetAlertIcon.Error);
			}
		}
		/// <summary>
		/// downloadLocalPath changes only when the dialog returns a DirSelectedWin; otherwise it
		/// keeps its previous value.
		/// </summary>
		private async Task SelectDownloadLocalDirectory(MouseEventArgs arg)
		{
			var resultcoped = await Sweet.FireAsync(DestinationDownloadFolderSelectionDialogWindow);
			if (resultcoped.Value is DirSelectedWin storageCoped)
			{
				downloadLocalPath = storageCoped.SelectedDir;
			}
			await Task.CompletedTask;
		}
		private async Task SelectUploadLocalPath(MouseEventArgs arg)
		{
			var resultcoped = await Sweet.FireAsync(FileUploadSelectionDialogWindow);
			if (resultcoped.Value is FileSelectedWin storageCoped)
			{
				uploadLocalPath = storageCoped.SelectedFile;
				// Only the file name of the chosen local file is kept and joined to
				// job.Linux.DefaultUploadFolder, so job.Linux must be set here.
				uploadRemotePath = Path.Combine(job.Linux.DefaultUploadFolder, Path.GetFileName(uploadLocalPath));
				await InvokeAsync(StateHasChanged);
			}
			await Task.CompletedTask;
		}

		/// <summary>
		/// A new list is built on each read; the configured TargetItems are appended after scripts
		/// only while IsShowCommands is on.
		/// </summary>
		private List<Script> Scripts => (IsShowCommands ? scripts.Concat(conf.TDisp?.TargetItems) : scripts).ToList();

		private bool IsShowCommands;
		private string CommandEditor;

		private void ShowCommands()
		{
			// The assignment toggles the flag and the condition tests its new value, so the toast
			// describes the state after the toggle.
			if (IsShowCommands = !IsShowCommands)
			{
				ShowToast("Всего показано existing + embedded команд.", MudBlazor.Severity.Info);
			}
			else
			{
				ShowToast("Всего показано existing команд.", MudBlazor.Severity.Info);
			}
		}

		[Inject] private ILocalStorageService storage { get; set; }
		[Inject] private NavigationManager navigationManager { get; set; }

		/// <summary>
		/// Runs the embedded Install task on the Linux host and logs it to tasks.log. The result
		/// goes to ThrowJobStatus instead of a toast.
		/// </summary>
		private async Task ConfigureBash(MouseEventArgs arg)
		{
			try
			{
				job.Locked = true;
				var jobres = await linuxRepoService.EmbeddedCommandAsync(job.Linux, TaskType.Install);
				await jobres.AppendToFileAsync(@"logs\tasks.log");
				job.Locked = false;

				navigationManager.ThrowJobStatus(jobres);
			}
			catch (Exception ex)
			{
				if (job != null) job.Locked = false;
				WriteLine(ex);
				await Sweet.FireAsync("Ошибка выполнения задания", ex.Message, SweetAlertIcon.Error);
			}
		}

		/// <summary>
		/// This is the Windows counterpart of ConfigureBash and uses winRepoService with
		/// job.Windows.
		/// </summary>
		private async Task ConfigureWinsvc(MouseEventArgs arg)
		{
			try
			{
				job.Locked = true;
				var jobres = await winRepoService.EmbeddedCommandAsync(job.Windows, TaskType.Install);
				await jobres.AppendToFileAsync(@"logs\tasks.log");
				job.Locked = false;
				navigationManager.ThrowJobStatus(jobres);
			}
			catch (Exception ex)
			{
				if (job != null) job.Locked = false;
				WriteLine(ex);
				await Sweet.FireAsync("Ошибка выполнения задания", ex.Message, SweetAlertIcon.Error);
			}
		}


		/// <summary>
		/// Returns true only when StateContainer holds a current task.
		/// </summary>
		private bool ValidateTask()
		{
			return StateContainer.CurrentTask != null;

		}

		/// <summary>
		/// Checks that the install directory exists and contains cscsetup.exe before locking.
		/// Either failure shows an error toast and returns with job.Locked untouched.
		/// </summary>
		private async Task ReinstallProduct(MouseEventArgs arg)
		{
			if (!Directory.Exists(wreinstParam.InstallPath))
			{
				Toast.Add($"Путь {wreinstParam.InstallPath} не существует!", Severity.Error);
				return;
			}
			if (!File.Exists(Path.Combine(wreinstParam.InstallPath, "cscsetup.exe")))
			{
				Toast.Add($"В каталог {wreinstParam.InstallPath} не найден файл cscsetup.exe!", Severity.Error);
				return;
			}
			job.Locked = true;
			var command = new WinReinstallProductCommand(wreinstParam.InstallPath);
			var jobres = job != null ? await winRepoService.ExecuteCommandAsync(command, job.Windows) : null;
			await jobres.AppendToFileAsync(@"logs\command.log");
			job.Locked = false;
			if (jobres != null && jobres.ReturnCode == 0)
			{
				Toast.Add($"Интсаллятор запущен!");
			}
			else
			{
				Toast.Add($"Интсаллятор запущен с ошибкой {jobres.ReturnCode}");
				Dialog.Show($"Ошибка выполнения задания {jobres.Error}");
			}
		}

		/// <summary>
		/// The executable must exist locally before the lock is taken. Its path, arguments and
		/// IsExpectedResult flag go unchanged into WinRunExeCommand, and the success toast reports
		/// the return code.
		/// </summary>
		private async Task ExecuteFile(MouseEventArgs arg)
		{
			if (!File.Exists(exeParam.Exe))
			{
				Toast.Add($"Файл {exeParam.Exe} не существует!", Severity.Error);
				return;
			}
			job.Locked = true;
			var command = new WinRunExeCommand(exeParam.Exe, exeParam.Arguments, exeParam.IsExpectedResult);
			var jobres = job != null ? await winRepoService.ExecuteCommandAsync(command, job.Windows) : null;
			await jobres.AppendToFileAsync(@"logs\command.log");
			job.Locked = false;
			if (jobres != null && jobres.ReturnCode == 0)
			{
				Toast.Add($"Файл {exeParam.Exe} выполнился до конца, код\\return {jobres.ReturnCode}");
			}
			else
			{
				Toast.Add($"Ошибка выполнения файла {exeParam.Exe}");
				Dialog.Show($"Ошибка выполнения задания {jobres.Error}");
			}
		}
	}
}
