/*
 * Blazor code-behind for the task editor. It lets the user pick a Windows or Linux repository, an
 * installer item, a scenario, an installed product or a Linux package and version, and it fills
 * the current job's parameter with uploaded config or script content. Each selection is written
 * into the shared selData.Package and then goes through OnParameterChanged, which clears not-found
 * markers, validates and redraws. Workspace, job and repo-select events only trigger a Refresh.
 * Refresh also pushes the redraw down to each child script and repository component that has been
 * bound.
 */
using Welletec.GARVANEX.Console.ConsoleCommon;
using Welletec.GARVANEX.Console.Data;
using Welletec.GARVANEX.Common;
using Welletec.GARVANEX.Grpc;
using Welletec.GARVANEX.WinRepo;

using Microsoft.AspNetCore.Components.Forms;
using MudBlazor;
using Welletec.GARVANEX.LinRepo;
using Welletec.GARVANEX.Common.FileRepo;

namespace Welletec.GARVANEX.Console.Components;

public partial class TaskCore : ComponentPlus {
	private IBrowserFile? configSourceFile;
	private bool isLoading;
	private bool success;
	private CustomValidation? userValidation;
	/// <summary>
	/// References to the bound MudBlazor autocompletes, so HotMaxItemsReload can reopen a specific
	/// list.
	/// </summary>
	private MudAutocomplete<WinRepository>? _winRepoAutocomplete;
	private MudAutocomplete<LinRepository>? _linRepoAutocomplete;
	private MudAutocomplete<StorageItem>? _storageItemAutocomplete;
	private MudAutocomplete<string>? _debPackageAutocomplete;
	/// <summary>
	/// Child component references; Refresh and RefreshAsync forward to each one that is non-null.
	/// </summary>
	private WinRepoSelect? winRepoSelect;
	private WindowsScript? winScript;
	private WindowsScripts? winScripts;
	private LinuxScripts? linScripts;
	private LinuxScript? linScript;
	private ReconfigureProduct? reconfigCore;

	/// <summary>
	/// Proxies to selData.Package, so the chosen repository lives in the shared selection data
	/// rather than in this component.
	/// </summary>
	private LinRepository? linRepo {
		get { return selData.Package.linRepo; }
		set { selData.Package.linRepo = value; }
	}

	private WindowsRepo? winRepo {
		get { return selData.Package.winRepo; }
		set { selData.Package.winRepo = value; }
	}

	/// <summary>
	/// Skipped while Overwhelmed unless required is set. Otherwise it redraws this component and
	/// then each bound child with the same source and flag.
	/// </summary>
	public override void Refresh(string source = "", bool required = false) {
		if (Overwhelmed && !required) return;
		base.Refresh(source, required);
		if (winRepoSelect != null) winRepoSelect.Refresh(source, required);
		if (winScript != null) winScript.Refresh(source, required);
		if (winScripts != null) winScripts.Refresh(source, required);
		if (linScripts != null) linScripts.Refresh(source, required);
		if (linScript != null) linScript.Refresh(source, required);
		if (reconfigCore != null) reconfigCore.Refresh(source, required);
	}

	/// <summary>
	/// Same as Refresh, but awaits the base refresh before the children are refreshed
	/// synchronously.
	/// </summary>
	public override async Task RefreshAsync(string source = "", bool required = false) {
		if (Overwhelmed && !required) return;
		await base.RefreshAsync(source, required);
		if (winRepoSelect != null) winRepoSelect.Refresh(source, required);
		if (winScript != null) winScript.Refresh(source, required);
		if (winScripts != null) winScripts.Refresh(source, required);
		if (linScripts != null) linScripts.Refresh(source, required);
		if (linScript != null) linScript.Refresh(source, required);
		if (reconfigCore != null) reconfigCore.Refresh(source, required);
	}

	protected override async Task OnParametersSetAsync() {
		base.OnParametersSet();
		// A job parsed from a source has its parse errors shown before the first redraw.
		if (job != null) {
			if (job.FromSource) {
				await ShowParseErrors();
			}
		}
		Refresh();
	}

	/// <summary>
	/// Public hook that reruns parameter processing on demand.
	/// </summary>
	public async Task ForceParameters() {
		await OnParametersSetAsync();
	}

	protected override async void OnInitialized() {
		logger = loggerFactory?.CreateLogger<TaskCore>();
		// Every workspace, job and repo-select handler below ends in a Refresh, so this component
		// redraws whenever any of these sources changes.
		workSpace.MonitorStatusChangedNotify += OnMonitorStatusNotify;
		workSpace.RepoUpdatedNotify += OnRepoUpdate;
		workSpace.RepoRemovedNotify += OnRepoRemoved;
		workSpace.RepoAddNotify += OnRepoAdd;
		if (job != null) {
			job.SendNotify += OnJobSend;
			job.SaveNotify += OnJobSave;
		}
		if (selData != null) selData.Package.RepoSelectNotify += OnRepoSelectNotify;
		Refresh();
		await base.OnInitializedAsync();
	}

	public override void Dispose() {
		base.Dispose();
		// Cancels any repository read still started by SelectLinuxRepo.
		_readRepoCts?.Cancel();
		_readRepoCts?.Dispose();
		if (session?.area?.IsRunning ?? false) {
			if (job != null) {
				job.SendNotify -= OnJobSend;
				job.SaveNotify -= OnJobSave;
			}
			workSpace.MonitorStatusChangedNotify -= OnMonitorStatusNotify;
			workSpace.RepoUpdatedNotify -= OnRepoUpdate;
			workSpace.RepoRemovedNotify -= OnRepoRemoved;
			workSpace.RepoAddNotify -= OnRepoAdd;
			selData.Package.RepoSelectNotify -= OnRepoSelectNotify;
		}
	}

	private void OnRepoUpdate(object? sender, EventArgs eArgs) {
		// With session.Chummy set, it also shows a snackbar and prints each Windows repo's Use,
		// Enabled and Removed state to the console. A null Enabled is printed as No/Null.
		if (session.Chummy) {
			Snackbar.Add("Repo Updated Notify", Severity.Info);
			string msg = "WorkSpaceRepoUpdatedNotify: ";
			winRepoSrv.Repos.Values.ToList().ForEach(repo => {
				msg += $"\nrepo {repo.Name} Use {(repo.Use ? "Yes" : "No")} Enabled {(repo.Enabled.GetValueOrDefault() ? "Yes" : "No/Null")} Removed {(repo.Removed ? "Yes" : "No")}";
			});
			System.Console.WriteLine(msg);
		}
		Refresh();
	}

	/// <summary>
	/// Changing the repository invalidates earlier not-found results on the job parameter.
	/// </summary>
	private void OnRepoSelectNotify(object? sender, EventArgs eArgs) {
		if (job != null) {
			job.Parameter?.ResetNotFound();
		}
		Refresh();
	}

	private void OnRepoRemoved(object? sender, EventArgs eArgs) {
		Refresh();
	}

	private void OnRepoAdd(object? sender, EventArgs eArgs) {
		Refresh();
	}

	/// <summary>
	/// A locked job offers only the currently selected item (or an empty list), so the selection
	/// cannot change. With no Windows repo selected, repo id 0 is passed. An empty filter lists all
	/// MSI items.
	/// </summary>
	private async Task<IEnumerable<StorageItem>?> SearchMsi(string value, CancellationToken token) {
		if (job != null) {
			if (job.Locked) {
				List<StorageItem> msi = new();
				if (selData.Package.Item != null) {
					msi.Add(selData.Package.Item);
				}
				return msi;
			}
			await Task.Delay(5);
			if (string.IsNullOrEmpty(value)) return winRepoSrv?.MsiItems(winRepo?.Id ?? 0);
			return winRepoSrv?.MsiItems(winRepo?.Id ?? 0, value);
		}
		return null;
	}


	/// <summary>
	/// Offers the selected item's scenarios, filtered by a case-insensitive name match. Returns an
	/// empty array when the job is missing or locked, or when the item has no scenarios.
	/// </summary>
	private IEnumerable<StorageItem>? SearchScenario(string value) {
		if (job != null && !job.Locked && selData != null && selData.Package.Item != null && selData?.Package?.Item?.Scenarios.Count > 0) {
			if (string.IsNullOrEmpty(value)) return selData?.Package?.Item?.Scenarios;
			return selData?.Package?.Item?.Scenarios.Where(sc => sc.Name.Contains(value, StringComparison.InvariantCultureIgnoreCase));
		}
		return Array.Empty<StorageItem>(); ;
	}

	/// <summary>
	/// Returns null when there is no job or it is locked. Repo id 0 is used when no Windows repo is
	/// selected.
	/// </summary>
	private async Task<IEnumerable<StorageItem>?> SearchMsp(string value, CancellationToken token) {
		if (job != null && !job.Locked) {
			await Task.Delay(5);
			if (string.IsNullOrEmpty(value)) return winRepoSrv?.MspItems(winRepo?.Id ?? 0);
			return winRepoSrv?.MspItems(winRepo?.Id ?? 0, value);
		}
		return null;
	}

	private async Task<IEnumerable<StorageItem>?> SearchExe(string value, CancellationToken token) {
		if (job != null && !job.Locked) {
			await Task.Delay(5);
			if (string.IsNullOrEmpty(value)) return winRepoSrv?.ExeItems(winRepo?.Id ?? 0);
			return winRepoSrv?.ExeItems(winRepo?.Id ?? 0, value);
		}
		return null;
	}

	/// <summary>
	/// Lists only repositories that are in use and not removed, matched by case-insensitive name.
	/// Returns null when the job is locked or the service has no repos.
	/// </summary>
	private async Task<IEnumerable<LinRepository>?> SearchLinuxRepo(string value, CancellationToken token) {
		if (job != null && !job.Locked && linRepoSrv != null && linRepoSrv.Repos != null) {
			await Task.Delay(5);
			if (string.IsNullOrEmpty(value)) return linRepoSrv.Repos.Values.Where(r => r.Use && !r.Removed);
			return linRepoSrv.Repos.Values.Where(r => r.Use && !r.Removed && r.Name.Contains(value, StringComparison.InvariantCultureIgnoreCase));
		}
		return null;
	}

	private async Task<IEnumerable<WindowsRepo>?> SearchWindowsRepo(string value) {
		if (job != null && !job.Locked && winRepoSrv != null && winRepoSrv.Repos != null) {
			await Task.Delay(5);
			if (string.IsNullOrEmpty(value)) return winRepoSrv.Repos.Values.Where(r => r.Use && !r.Removed);
			return winRepoSrv.Repos.Values.Where(r => r.Use && !r.Removed && r.Name.Contains(value, StringComparison.InvariantCultureIgnoreCase));
		}
		return null;
	}

	/// <summary>
	/// Uninstall is blocked for items with a real installer unless they support a quiet uninstall.
	/// Reinstall and reconfigure are blocked for any installer other than None.
	/// </summary>
	bool UninstallDisabled(StorageItem product) {
		return product.Installer != Installers.None && !product.QuietUninstall;
	}

	bool ReinstallDisabled(StorageItem product) {
		return product.Installer != Installers.None;
	}

	bool ReconfigDisabled(StorageItem product) {
		return product.Installer != Installers.None;
	}

	/// <summary>
	/// A locked job shows only the chosen product. A processed job returns null. Otherwise the
	/// products come from selData filtered by the text.
	/// </summary>
	private async Task<IEnumerable<StorageItem>?> SearchInstalledProducts(string value, CancellationToken token) {
		if (job != null) {
			if (job.Locked) {
				List<StorageItem> installedProduct = new();
				if (selData.Package.Item != null) {
					installedProduct.Add(selData.Package.Item);
				}
				return  installedProduct; 
			}
			if (job.Processed) return null;
			return selData.GetProducts(value);
		}
		return null;
	}

	/// <summary>
	/// Clears the item limit, then toggles the menu off and back on around a refresh so the list is
	/// rebuilt after the limit change. It then scrolls to list item 50.
	/// </summary>
	private async Task HotMaxItemsReload<T>(MudAutocomplete<T>? autocomplete) {
		selData.MaxAutocompleteItems = null;
		if (autocomplete != null) {
			await autocomplete.ToggleMenuAsync();
			await RefreshAsync();
			await autocomplete.ToggleMenuAsync();
			await autocomplete.ScrollToListItemAsync(50);
		}
		Refresh();
	}

	/// <summary>
	/// Green only for a non-null repo that is enabled (null counts as not enabled), in use and not
	/// removed. Anything else is red.
	/// </summary>
	Color GetRepoColor(RepoSettings.Repository repo) {
		return repo != null && repo.Enabled.GetValueOrDefault() && repo.Use && !repo.Removed ? Color.Success : Color.Error;
	}

	async Task OnMsiSelectedChanged(StorageItem? sel) {
		// Clearing the MSI also clears the package state and the scenario.
		if (sel == null) {
			selData.Package?.Reset(false);
			selData.Scenario = null;
		} else {
			if (selData == null || (selData != null && selData.Package == null)) {
				Snackbar.Add("AAAAAAAAAAAAAA", Severity.Error);
				return;
			}
			// Picking a different item resets the package and the scenario. Reselecting the same
			// item keeps them.
			if (sel != selData.Package?.Item) {
				selData.Package?.Reset(false);
				selData.Scenario = null;
			}
			selData.Package.Item = sel;
			// The first scenario is preselected when the item has any.
			if (selData.Package.Item.Scenarios.Count > 0) selData.Scenario = selData.Package.Item.Scenarios.First();
		}
		await OnParameterChanged(true);
	}

	async Task OnExeSelectedChanged(StorageItem? sel) {
		selData.Package.Item = sel;
		await OnParameterChanged(true);
	}

	/// <summary>
	/// Unlike the EXE handler, clearing the MSP resets the package instead of just storing null.
	/// </summary>
	async Task OnMspSelectedChanged(StorageItem? sel) {
		if (sel == null) {
			selData.Package.Reset(false);
		} else {
			selData.Package.Item = sel;
		}
		await OnParameterChanged(true);
	}

	private async Task OnSelectProduct(StorageItem? product) {
		selData.Package.Item = product;
		if (job != null) {
			// For an inner reconfigure command, the reconfigure child also receives the product.
			if (job.ConsoleCommandType == ConsoleCommandType.InnerReconfigureApp && reconfigCore != null) {
				await reconfigCore.OnSelectProduct(product);
			}
		}
		await OnParameterChanged(true);
	}

	public async void ValidateParameter() {
		await OnParameterChanged(true);
	}

	public async void OnScriptUpdated() {
		if (job != null) {
			await OnParameterChanged(true);
		}
	}

	/// <summary>
	/// Shared end point of the selection handlers. Package validation runs only when requested or
	/// when the job is composite. The job is then notified of the required-parameter change and the
	/// view redraws. Nothing happens without a job.
	/// </summary>
	public async Task OnParameterChanged(bool validatePackage = false) {
		if (job != null) {
			if (job.Parameter != null) {
				job.Parameter.ResetNotFound();
			}
			await Validate(false);
			if (validatePackage || job.Composite) {
				job.Validate(selData);
			}
			job.RequiredParameterChanged();
			Refresh();
		}
	}

	void OnScenarioSelectedChanged(StorageItem? sel) {
		if (sel == null) {
			selData.Scenario = null;
		} else {
			selData.Scenario = sel;
		}
		// A scenario change only clears not-found markers for an inner Windows install; it does
		// not run full validation.
		if (job != null && job.ConsoleCommandType == ConsoleCommandType.InnerInstallProduct && job.Parameter is WinInstallProductParameter) {
			job.Parameter.ResetNotFound();
		}
		Refresh();
	}

	void OnJobSend(object? sender, EventArgs eArgs) {
		Refresh();
	}

	void OnJobSave(object? sender, EventArgs eArgs) {
		Refresh();
	}

	public void OnMonitorStatusNotify(object? sender, EventArgs eArgs) {
		Refresh();
	}

	/// <summary>
	/// Inserts a blank entry at the list position index and renumbers every entry 0..n-1. Example:
	/// indexes 0,1,2 and AddParameter(1) gives four entries numbered 0..3, with the new one at 1.
	/// List.Insert throws when index is greater than Count.
	/// </summary>
	public void AddParameter(int index) {
		if (selData.Parameters.Count() == 0) {
			selData.Parameters.Add(new IndexedString {
				Index = 0,
				Value = string.Empty
			});
		} else {
			selData.Parameters.Insert(index, new IndexedString {
				Index = index,
				Value = string.Empty
			});
			int idx = 0;
			selData.Parameters.ForEach(p => p.Index = idx++);
		}
		Refresh();
	}

	/// <summary>
	/// Removes every entry carrying that index, then renumbers. Example: 0,1,2 minus 1 leaves two
	/// entries renumbered 0,1.
	/// </summary>
	public void DeleteParameter(int index) {
		selData.Parameters.RemoveAll(p => p.Index == index);
		int idx = 0;
		selData.Parameters.ForEach(p => p.Index = idx++);
		Refresh();
	}

	/// <summary>
	/// Send is allowed only for a job in the Desktop state while the monitor status is true; a null
	/// status counts as false.
	/// </summary>
	bool ButtonSendDisabled() {
		if (job == null || job?.state != TaskState.Desktop ||
			!workSpace.MonitorStatus.GetValueOrDefault()) {
			return true;
		}
		return false;
	}

	private async Task LoadConfigContent(InputFileChangeEventArgs e) {
		files.Clear();
		// OpenReadStream throws if the file exceeds 512000 bytes. The text is stored only when the
		// parameter is a SetConfigParameter.
		using (Stream fs = e.File.OpenReadStream(512000)) {
			using (StreamReader sr = new StreamReader(fs)) {
				string content = await sr.ReadToEndAsync();
				if (job != null && job.Parameter != null) {
					if (job.Parameter is SetConfigParameter) {
						((SetConfigParameter)job.Parameter).ConfigFileContent = content;
						await RefreshAsync();
					}
				}

			}
		}
	}

	/// <summary>
	/// The selection is stored and shown first. Then any earlier read is cancelled and a new token
	/// is created, so only the latest selection keeps loading.
	/// </summary>
	private async Task SelectLinuxRepo(LinRepository selectRepo) {
		linRepo = selectRepo;
		await RefreshAsync();
		if (linRepo != null) {
			_readRepoCts?.Cancel();
			_readRepoCts = new CancellationTokenSource();
			// A disabled repo gets one connect attempt. If it is still disabled afterwards, a
			// warning is shown instead of loading packages.
			if (!linRepo.Enabled.GetValueOrDefault()) {
				await linRepo.Connect($"TaskCore.SelectLinuxRepo {linRepo.Name} Id {linRepo.Id}", true, _readRepoCts.Token);
			}
			if (!linRepo.Enabled.GetValueOrDefault()) {
				Snackbar.Add("Выбранный репозиторий недоступен", Severity.Warning);
			} else {
				await linRepo.GetAllPackages(_readRepoCts.Token);
			}
		}
		Refresh();
	}

	/// <summary>
	/// Choosing a different package name clears the chosen version, because it belonged to the old
	/// package.
	/// </summary>
	private async Task OnLinuxPackageSelect(string package) {
		if (linRepo != null && job != null && job.ConsoleCommandType == ConsoleCommandType.InstallProduct && job.Parameter is InstallProductParameter instParam && instParam != null) {
			if (!(instParam.PackageName ?? "").Equals(package ?? "")) {
				instParam.PackageVersion = string.Empty;
			}
			instParam.PackageName = package ?? string.Empty;
			await OnParameterChanged(true);
		}
		Refresh();
	}

	private async Task OnLinuxPackageVersionSelect(string version) {
		if (linRepo != null && job != null && job.ConsoleCommandType == ConsoleCommandType.InstallProduct && job.Parameter is InstallProductParameter instParam && instParam != null) {
			instParam.PackageVersion = version ?? "";
			await OnParameterChanged(true);
		}
	}

	/// <summary>
	/// Returns distinct package names matching the filter. The list is empty when no Linux repo is
	/// selected.
	/// </summary>
	private async Task<IEnumerable<string>> GetLinuxPackages(string filter,CancellationToken token) {
		List<string> packages = new();
		if (linRepo != null) {
			IEnumerable<string>? res = (await linRepo.GetPackages(filter))?.Select(p => p.Name)?.Distinct();
			if (res != null) res.ToList().ForEach(p => packages.Add(p));
		}
		return packages;
	}

	/// <summary>
	/// Collects the distinct versions of the named package, matched case-insensitively, only for an
	/// InstallProduct job with loaded packages. A non-empty vers missing from the list is appended
	/// so the current value stays selectable. Example: 1.0, 1.1 with vers 2.0 gives 1.0, 1.1, 2.0.
	/// </summary>
	private List<string> GetPackageVersions(string package,string vers="") {
		List<string> versions = new();
		bool l = vers == "";
		if(linRepo != null) {
			if (linRepo.packages != null && linRepo.packages.Count() > 0 && job != null && job.ConsoleCommandType == ConsoleCommandType.InstallProduct && job.Parameter is InstallProductParameter instParam && instParam != null) {
				IEnumerable<string>? res = (linRepo.packages.Where(p=> p.Name.Equals(package,StringComparison.InvariantCultureIgnoreCase))).Select(p => p.Version)?.Distinct();
				if (res != null) res.ToList().ForEach(p => versions.Add(p));
			}
		}
		if (vers != "") {
			l = versions.Any(v => v==vers);
			if (!l) {
				versions.Add(vers);
			}
		}
		return versions;
	}

	/// <summary>
	/// Oversized files are rejected with an error snackbar. Otherwise the file is recorded in
	/// files, read whole, and its text goes to ConfigFileContent or ScriptContent depending on the
	/// parameter type. Validation then runs without package checks.
	/// </summary>
	private async void UploadFiles(IBrowserFile file, object parameter) {
		if (file.Size > maxUploadFileSize) {
			Snackbar.Add("Размер файла превышает максимально допустимое значение (15 Мб)", Severity.Error);
			return;
		}
		files.Add(file);
		using (Stream fs = file.OpenReadStream(file.Size)) {
			using (StreamReader sr = new StreamReader(fs)) {
				string content = await sr.ReadToEndAsync();
				if (parameter != null) {
					if (parameter is SetConfigParameter) {
						((SetConfigParameter)parameter).ConfigFileContent = content;
					}
					else if (parameter is RunScriptParameter) {
						((RunScriptParameter)parameter).ScriptContent = content;
					}
					await OnParameterChanged();
				}
			}
		}
	}

	/// <summary>
	/// An item with a share path fills the parameter's name, description and repo and appends a
	/// before/after line to desc, which the caller accumulates by ref. Otherwise the parameter is
	/// cleared.
	/// </summary>
	private void GetScript(StorageItem? script, RunScriptParameter param, bool before, ref string desc) {
		if (script != null && !string.IsNullOrEmpty(script.ShareFilePath)) {
			param.ScriptName = script.ShareFilePath;
			param.Description = script.Name;
			param.RepoName = script.RepoName;
			desc += $"{Environment.NewLine}Скрипт {(before ? "До" : "После")}: {Path.GetFileName(script.ShareFilePath)}";
		} else {
			param.Clear();
		}
	}

	/// <summary>
	/// before true copies into the before-script and false into the after-script. A null before
	/// copies nothing but still appends a description line with an empty label. An empty or null
	/// script clears the matching slot instead.
	/// </summary>
	private void GetLinuxScript(LinuxCommandParameter param, RunScriptParameter script, bool? before, ref string desc) {
		if (script != null && !script.Empty()) {
			if (before == true && param != null) {
				param.BeforeScriptParameter.Copy(script);
			} else if (before == false && param != null) {
				param.AfterScriptParameter.Copy(script);
			}
			// The line lists the script name, the repository-relative path when an address is set,
			// a marker when inline content is set, and the arguments when present.
			desc += $"{Environment.NewLine}Скрипт {(before == true ? "До" : (before == false ? "После" : ""))}: {script.ScriptName ?? ""} {(string.IsNullOrEmpty(script.ScriptAddress) ? "" : $"Файл из репозитория {ConsoleFileRepo.GetRelativePathFromAddress(script.ScriptAddress)}")} {(string.IsNullOrEmpty(script.ScriptContent) ? "" : "Задано содержимое скрипта")} {(string.IsNullOrEmpty(script.ScriptArguments) ? "" : "Арг.: "+script.ScriptArguments)}";
		} else {
			if (before == true && param != null) {
				param.BeforeScriptParameter.Clear();
			} else if (before == false && param != null) {
				param.AfterScriptParameter.Clear();
			}
		}
	}
}
