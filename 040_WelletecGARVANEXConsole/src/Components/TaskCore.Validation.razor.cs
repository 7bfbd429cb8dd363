using Welletec.GARVANEX.Common;
using Welletec.GARVANEX.Common.FileRepo;
using Welletec.GARVANEX.Console.ConsoleCommon;
using Welletec.GARVANEX.Console.Data;
using Welletec.GARVANEX.Grpc;
using Welletec.GARVANEX.LinRepo;
using Welletec.GARVANEX.RepoSettings;
using Welletec.GARVANEX.WinRepo;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.Extensions.Configuration;
using MudBlazor;
using System.Linq;

namespace Welletec.GARVANEX.Console.Components
{
	public partial class TaskCore : Data.ComponentPlus
	{
		/// <summary>
		/// Задача
		/// </summary>
		[Parameter]
		public TaskModel job { get; set; }
		/// <summary>
		/// Выбранные пакеты и сценарии
		/// </summary>
		[Parameter]
		public LauncherData selData { get; set; }
		IList<IBrowserFile> files = new List<IBrowserFile>();
		CancellationTokenSource _readRepoCts = new CancellationTokenSource();
		private bool ReposOpened { get; set; } = false;
		[Inject]
		private LinRepositoryService linRepoSrv { get; set; } = null;
		[Inject]
		private WinRepositoryService winRepoSrv { get; set; } = null;
		[Inject]
		private IConfiguration mainConfig { get; set; } = null;
		[Inject]
		private IDialogService DialogService { get; set; } = null;
		private int maxAllowedFiles = 3;
		/// <summary>
		/// The product is computed in int and then widened to long: 1024 * 1024 * 1500 =
		/// 1,572,864,000 bytes. That fits under int.MaxValue (2,147,483,647), but a factor above
		/// 2047 would overflow before the widening.
		/// </summary>
		private long maxUploadFileSize = 1024 * 1024 * 1500;

		/// <summary>
		///  Проверка и формирование задачи
		/// </summary>
		/// <param name="saveOnly">true - только проверка для блокировки команд при некорректных исходных данных</param>
		/// <returns></returns>
		public async Task<bool> Validate(bool saveOnly = false)
		{
			// success is a field and is reset on every call. A locked job, or one without a
			// command type, adds no errors and returns true.
			success = true;
			userValidation?.ClearErrors();
			var p = selData.Package.Item;

			// Формирование описания операции, основного пакета и общего описания
			var descOperation = string.Empty;
			var descMain = string.Empty;
			var descComment = string.Empty;
			List<string> errorsm = new List<string>();

			// For a locked job, job.Comments and the parameter object are left untouched.
			if (job is not null && !job.Locked && job.ConsoleCommandType != null)
			{
				descOperation = "";
				if (job.Parameter != null)
				{
					string? opName = ((Enum)job.ConsoleCommandType).ToName();

					if (!job.Unix)
					{
						// The repository name and id are written before the command-specific
						// checks. With no repository selected they become "" and 0.
						job.Parameter.RepoName = winRepo?.Name ?? "";
						job.Parameter.RepoId = winRepo?.Id ?? 0;
					}
					else
					{
						job.Parameter.RepoName = linRepo?.Name ?? "";
						job.Parameter.RepoId = linRepo?.Id ?? 0;
					}
					job.Parameter.ResetNotFound();
					job.Parameter.Description = string.Empty;

					if (job.ConsoleCommandType == ConsoleCommandType.WinInstallProduct)
					{
						var param = job.Parameter as WinInstallProductParameter;
						if (param != null && param is WinInstallProductParameter)
						{
							if (selData.Package.Item == null)
							{
								errorsm.Add("Не задан пакет установки");
								param.Clear();
							}
							else
							{
								param.PackageFilePath = selData.Package.Item.ShareFilePath;
								param.ScenarioFilePath = string.Empty;
								param.Description = selData.Package.Item.MsiName();
								param.ProductCode = selData.Package.Item.ProductCode;
								param.UpgradeCode = selData.Package.Item.UpgradeCode.ToString();
								descMain = selData.Package.Item.MsiName() ?? "";

								// ScenarioFilePath stays empty (set above) unless the scenario has
								// a non-empty share path.
								if (selData.Scenario is not null && !selData.Scenario.ShareFilePath.Empty())
								{
									param.ScenarioFilePath = selData.Scenario.ShareFilePath;
									// The leading newline puts the scenario on its own line in
									// job.Comments.
									descComment += Environment.NewLine + "Сценарий: " + Path.GetFileName(param!.ScenarioFilePath);
								}

								GetScript(selData.ScriptBefore.Item, param.BeforeScriptParameter, true, ref descComment);
								GetScript(selData.ScriptAfter.Item, param.AfterScriptParameter, false, ref descComment);
							}
						}
					}
					if (job.ConsoleCommandType == ConsoleCommandType.WinRunScript)
					{
						var param = job.Parameter as RunScriptParameter;
						if (param != null && param is RunScriptParameter)
						{

							if (selData.Package.Item == null)
							{
								errorsm.Add("Скрипт не задан");
								param.Clear();
							}
							else if (!string.IsNullOrEmpty(selData.Package.Item.ShareFilePath))
							{
								param.ScriptName = selData.Package.Item.ShareFilePath;
								descMain = Path.GetFileName(param!.ScriptName) ?? "";

								param.Description = Path.GetFileName(param.ScriptName) ?? "";
								param.RepoName = selData.Package.Item.RepoName;
							}
						}
					}
					if (job.ConsoleCommandType == ConsoleCommandType.WinCopyFiles)
					{
						var param = job.Parameter as WinCopyFilesParameter;
						if (param != null && param is WinCopyFilesParameter)
						{
							if (param!.CopySourcePath.Empty())
							{
								errorsm.Add("Не задан исходный файл/директория для копирования");
							}
							if (param!.CopyDestinationPath.Empty())
							{
								errorsm.Add("Не задан целевой файл/директория для копирования");
							}

							// errorsm is filled only by the single branch that matches the command
							// type, so this count holds only this branch's errors.
							if (errorsm.Count == 0)
							{
								param.Description = param!.CopySourcePath + " >> " + param!.CopyDestinationPath;
								descMain += "Исх файл/директория: " + param!.CopySourcePath;
								descMain += Environment.NewLine + "Целевой файл/директория: " + param!.CopyDestinationPath;
							}
							else param.Clear();
						}
					}
					if (job.ConsoleCommandType == ConsoleCommandType.WinRunExe)
					{
						var param = job.Parameter as WinRunExeParameter;
						if (param != null && param is WinRunExeParameter)
						{
							if (selData.Package.Item == null)
							{
								errorsm.Add("Не задан исполняемый файл");
								param.Clear();
							}
							else
							{
								param.ExePath = selData.Package.Item.ShareFilePath;
								descMain = Path.GetFileName(param.ExePath) ?? "";

								param.Description = descMain;
							}
						}
					}
					if (job.ConsoleCommandType == ConsoleCommandType.WinReconfigureProduct)
					{
						var param = job.Parameter as WinReconfigureProductParameter;
						if (param != null && param is WinReconfigureProductParameter)
						{
							// Both lists are emptied first, so calling Validate again does not
							// duplicate component names.
							param.ADDLOCAL.Clear();
							param.REMOVE.Clear();

							if (selData.Package.Item == null)
							{
								errorsm.Add("Не задан продукт, для которого изменяется состав");
								param.Clear();
							}
							else
							{
								// This error leaves param filled in, unlike the other branches,
								// which call Clear on error.
								if (selData.ADDLOCAL.Count == 0 && selData.REMOVE.Count == 0)
								{
									errorsm.Add("Не заданы добавляемые и изменяемые компоненты");
								}
								param.ProductCode = selData.Package.Item.ProductCode;
								param.ProductName = selData.Package.Item.Name;
								param.ProductVersion = selData.Package.Item.Version?.ToString() ?? "";

#if RECONFIGURE_INSTALLER // WinReconfigureProductParameter (041) has no Installer; the agent's reconfigure does not read one
								param.Installer = (int)selData.Package.Item.Installer;
#endif
								param.Description = selData.Package.Item.InstalledProductName();
								descMain = selData.Package.Item.InstalledProductName() ?? "";

								if (selData.ADDLOCAL.Count > 0)
								{
									descMain += Environment.NewLine + "Добавить:";
									selData.ADDLOCAL.ForEach(f =>
									{
										param.ADDLOCAL.Add(f.Name);
										descMain += Environment.NewLine + f.DisplayName;
									});
								}
								if (selData.REMOVE.Count > 0)
								{
									descMain += Environment.NewLine + "Удалить:";
									selData.REMOVE.ForEach(f =>
									{
										param.REMOVE.Add(f.Name);
										descMain += Environment.NewLine + f.DisplayName;
									});
								}

								GetScript(selData.ScriptBefore.Item, param.BeforeScriptParameter, true, ref descComment);
								GetScript(selData.ScriptAfter.Item, param.AfterScriptParameter, false, ref descComment);
							}
						}
					}
					if (job.ConsoleCommandType == ConsoleCommandType.WinUninstallProduct)
					{
						var param = job.Parameter as WinUninstallProductParameter;
						if (param != null && param is WinUninstallProductParameter)
						{
							if (selData.Package.Item == null)
							{
								errorsm.Add("Не задан продукт для деинсталляции");
								param.Clear();
							}
							else
							{
								descMain = selData.Package.Item.InstalledProductName() ?? "";
								param.ProductCode = selData.Package.Item.ProductCode;
								param.ProductName = selData.Package.Item.Name;
								param.ProductVersion = selData.Package.Item.Version?.ToString() ?? "";

								param.Installer = (WinUninstallProductParameter.Types.Installer)(int)selData.Package.Item.Installer;
								param.Description = descMain;

								GetScript(selData.ScriptBefore.Item, param.BeforeScriptParameter, true, ref descComment);
								GetScript(selData.ScriptAfter.Item, param.AfterScriptParameter, false, ref descComment);
							}
						}
					}
					if (job.ConsoleCommandType == ConsoleCommandType.WinReinstallProduct)
					{
						var param = job.Parameter as WinReinstallProductParameter;
						if (param != null && param is WinReinstallProductParameter)
						{
							if (selData.Package.Item == null)
							{
								errorsm.Add("Не задан продукт для восстановления");
								param.Clear();
							}
							else
							{
								descMain = selData.Package.Item.MsiName() ?? "";

								param.PackageFilePath = selData.Package.Item.ShareFilePath;
								param.Description = descMain;

								GetScript(selData.ScriptBefore.Item, param.BeforeScriptParameter, true, ref descComment);
								GetScript(selData.ScriptAfter.Item, param.AfterScriptParameter, false, ref descComment);
							}
						}
					}
					if (job.ConsoleCommandType == ConsoleCommandType.WinInstallPatch)
					{
						var param = job.Parameter as WinInstallPatchParameter;
						if (param != null && param is WinInstallPatchParameter)
						{
							if (selData.Package.Item == null)
							{
								errorsm.Add("Не задан пакет обновлений");
								param.Clear();
							}
							else
							{
								descMain = selData.Package.Item.MspName() ?? "";

								param.HotfixFilePath = selData.Package.Item.ShareFilePath;
								param.Description = descMain;

								GetScript(selData.ScriptBefore.Item, param.BeforeScriptParameter, true, ref descComment);
								GetScript(selData.ScriptAfter.Item, param.AfterScriptParameter, false, ref descComment);
							}

						}
					}

					if (job.ConsoleCommandType == ConsoleCommandType.InstallProduct)
					{
						var param = job.Parameter as InstallProductParameter;
						if (param != null && param is InstallProductParameter)
						{
							if (param!.PackageName.Empty())
							{
								errorsm.Add("Не задан продукт для установки");
								param.Clear();
							}
							if (errorsm.Count() == 0)
							{
								descMain = param!.PackageName + (param!.PackageVersion.Empty() ? "" : " v." + param!.PackageVersion);
								// With no Linux repository selected, the source and key lists are
								// built for PackageFileType.Binary.
								param.RepositorySourcesList = linRepoSrv.GetSourcesList(linRepo?.PackageFileType ?? PackageFileType.Binary);
								param.RepositoryKeyURLsList = linRepoSrv.GetKeyURLsList(linRepo?.PackageFileType ?? PackageFileType.Binary).ToList();
								param.PackageParameters = selData.GetParameters().Select(p => p.Split('=', 2)).DistinctBy(p => p[0]).ToDictionary(p => p[0], p => p.Length > 1 ? p[1] : "");
								param.Description = descMain;

								GetLinuxScript(param, param.BeforeScriptParameter, true, ref descComment);
								GetLinuxScript(param, param.AfterScriptParameter, false, ref descComment);
							}
						}
					}

					if (job.ConsoleCommandType == ConsoleCommandType.UninstallProduct)
					{
						var param = job.Parameter as UninstallProductParameter;
						if (param != null && param is UninstallProductParameter)
						{
							if (selData.Package.Item == null)
							{
								errorsm.Add("Не задан продукт для деинсталляции");
								param.Clear();
							}
							else
							{
								param.ProductName = selData.Package.Item.Name;

								descMain = param!.ProductName ?? "";
								param.Description = descMain;

								GetLinuxScript(param, param.BeforeScriptParameter, true, ref descComment);
								GetLinuxScript(param, param.AfterScriptParameter, false, ref descComment);
							}
						}
					}
					if (job.ConsoleCommandType == ConsoleCommandType.RunScript)
					{
						var param = job.Parameter as RunScriptParameter;
						if (param != null && param is RunScriptParameter)
						{
							// The else-if chain reports only the first problem found, so fixing it
							// may reveal the next one.
							if (param.Empty())
							{
								errorsm.Add("Не задан скрипт для выполнения");
							}
							else if (param!.ScriptName.Empty())
							{
								errorsm.Add("Не задано имя скрипта");
							}
							else if (param!.ScriptAddress.Empty() && param!.ScriptContent.Empty())
							{
								errorsm.Add("Должно быть задано содержимое ИЛИ выбран файл из репозитория скриптов");
							}

							if (errorsm.Count() == 0)
							{
								if (!param!.ScriptAddress.Empty())
								{
									var splitAddress = ConsoleFileRepo.GetRelativePathFromAddress(param!.ScriptAddress);
									param.Description = splitAddress.Item2 + " Репозиторий " + splitAddress.Item1;
								}
								GetLinuxScript(null, param, null, ref descMain);
								param.Description = descMain;
							}
						}
					}
					if (job.ConsoleCommandType == ConsoleCommandType.RunExe)
					{
						var param = job.Parameter as RunExeParameter;
						if (param != null && param is RunExeParameter)
						{
							if (string.IsNullOrEmpty(param!.ExePath)) errorsm.Add("Не указан путь к исполняемому файлу");

							if (errorsm.Count() == 0)
							{
								descMain = param!.ExePath + " " + param!.ExeArguments;
							}
						}
					}
					if (job.ConsoleCommandType == ConsoleCommandType.SetConfig)
					{
						var param = job.Parameter as SetConfigParameter;
						if (param != null && param is SetConfigParameter)
						{
							if (string.IsNullOrEmpty(param!.ConfigFilePath))
							{
								errorsm.Add("Не указан путь к файлу конфигурации");
							}
							if (string.IsNullOrEmpty(param!.ConfigFileContent))
							{
								errorsm.Add("Не указано содержимое файла конфигурации");
							}

							if (errorsm.Count() == 0)
							{
								// The config content is shortened by Left(30, false) before it
								// goes into the description. "..." is appended whatever the
								// length.
								descMain = param!.ConfigFilePath + " => " + param!.ConfigFileContent.Left(30, false) + "...";
								param.Description = descMain;
							}
							else param.Clear();
						}
					}

					if (job.ConsoleCommandType == ConsoleCommandType.RemoveConfig)
					{
						var param = job.Parameter as RemoveConfigParameter;
						if (param != null && param is RemoveConfigParameter)
						{
							if (string.IsNullOrEmpty(param!.ConfigFilePath)) errorsm.Add("Не указан путь к файлу конфигурации");

							if (errorsm.Count() == 0)
							{
								descMain = param!.ConfigFilePath ?? "";
								param.Description = descMain;
							}
							else param.Clear();
						}
					}
					if (job.ConsoleCommandType == ConsoleCommandType.CopyFiles)
					{
						var param = job.Parameter as CopyFilesParameter;
						if (param != null && param is CopyFilesParameter)
						{
							// All four checks run, so every missing field is reported at once.
							if (string.IsNullOrEmpty(param!.CopySourcePath)) errorsm.Add("Не задан исходный файл/директория для копирования");
							if (string.IsNullOrEmpty(param!.CopyDestinationPath)) errorsm.Add("Не задан целевой файл/директория для копирования");
							if (string.IsNullOrEmpty(param!.CopyUser)) errorsm.Add("Не задано имя пользователя, под которым будет выполняться rSync на источнике");
							if (string.IsNullOrEmpty(param!.CopyHost)) errorsm.Add("Не задано имя хоста источника");
							if (errorsm.Count() == 0)
							{
								descMain = "Исх. файл: " + param!.CopySourcePath;
								descMain += Environment.NewLine + "Целевой файл: " + param!.CopyDestinationPath;
								descMain += Environment.NewLine + "Хост: " + param!.CopyHost;
								descMain += Environment.NewLine + "User " + param!.CopyUser;

								param.Description = param!.CopySourcePath;
							}
							else param.Clear();
						}
					}
				}

				// descOperation is always empty in the code above, so the text starts with a
				// space. For example, descMain "app.msi" and descComment "\nСценарий: s.xml" give
				// " app.msi \nСценарий: s.xml".
				job.Comments = $"{descOperation} {descMain} {descComment}";
			}

			if (errorsm.Count > 0)
			{
				// All messages are shown under the single key "Параметры".
				Dictionary<string, List<string>> errors = new Dictionary<string, List<string>>();
				errors.Add("Параметры", errorsm);
				userValidation?.DisplayErrors(errors);
				success = false;
			}

			return success;
		}

		public async Task ShowParseErrors()
		{
			userValidation?.ClearErrors();
			// The errors come from selData.errorsm, not from Validate. The view is refreshed only
			// when there is something to show.
			if (selData.errorsm.Count > 0) 
			{
				Dictionary<string, List<string>> errors = new Dictionary<string, List<string>>();
				errors.Add("Параметры", selData.errorsm);
				userValidation?.DisplayErrors(errors);
				await RefreshAsync("", false);
			}
		}

		public void OpenScripsRepository()	{ }

		#region File Upload on Toolbar
		async Task LoadEXE(InputFileChangeEventArgs e)
		{
			isLoading = true;
			// Only the files from the current selection are kept; earlier selections are
			// discarded.
			files.Clear();

			// GetMultipleFiles throws when more than maxAllowedFiles (3) files are selected. The
			// call sits outside the per-file try, so nothing is written in that case.
			IReadOnlyList<IBrowserFile> selected;
			try
			{
				selected = e.GetMultipleFiles(maxAllowedFiles);
			}
			catch (InvalidOperationException)
			{
				Snackbar.Add($"No more than {maxAllowedFiles} files can be selected", Severity.Error);
				isLoading = false;
				return;
			}
			foreach (var file in selected)
			{
				string? created = null;
				try
				{
					files.Add(file);
					// GetFullPath normalizes the storage root so it has the same canonical form as
					// the target path built below. Without that, the prefix check would compare
					// unlike strings.
					var exeDir = Path.GetFullPath(Path.Combine(mainConfig.GetValue<string>("Devstorage"), "EXE"));
					// Path.GetFileName drops any directory part of the browser-supplied name, so
					// only the bare file name is combined with exeDir. A name that reduces to
					// empty is skipped.
					var fileName = Path.GetFileName(file.Name);
					if (string.IsNullOrEmpty(fileName))
						continue;
					var path = Path.GetFullPath(Path.Combine(exeDir, fileName));
					// The trailing separator is appended before comparing, so a sibling folder
					// whose name starts with "EXE" (for example "EXE2") does not match. Only paths
					// that resolve inside exeDir are written; any other path is skipped without a
					// message.
					if (!path.StartsWith(Path.TrimEndingDirectorySeparator(exeDir) + Path.DirectorySeparatorChar, StringComparison.Ordinal))
						continue;
					// The message is shown before the copy starts, so it appears even when the
					// copy then fails.
					Snackbar.Add($"Destination file: {path}", Severity.Info);

					// FileMode.Create overwrites an existing file with the same name in the EXE
					// folder.
					await using FileStream fs = new(path, FileMode.Create);
					created = path;
					// OpenReadStream throws for a file larger than maxUploadFileSize; the partly
					// written destination file is then removed.
					await file.OpenReadStream(maxUploadFileSize).CopyToAsync(fs);
				}
				catch (Exception ex)
				{
					Snackbar.Add($"Upload of {file.Name} failed: {ex.Message}", Severity.Error);
					if (created != null)
					{
						try { File.Delete(created); } catch (Exception) { }
					}
				}
			}

			isLoading = false;
		}
		#endregion

		void OnSelect() { }
	}
}
