/*
 * Razor code-behind for a tools page with three tools: a DNS check that lists monitor candidates
 * with errors and warnings, a temporary-password generator for a client and date range, and
 * analysis of an uploaded MSI log. Tool selection stores the active index, and index 2 starts the
 * DNS check at once. An uploaded log is written to a per-user temp folder and then passed to
 * GetLogAnalytics. Long-running steps set a busy flag and await RefreshAsync before the work
 * starts, then clear the flag and call Refresh.
 */
using Welletec.GARVANEX.Common;
using Welletec.GARVANEX.Common.Licenses;
using Welletec.GARVANEX.Console.Data;
using Welletec.MSILogParser;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;
using MudBlazor;
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;

namespace Welletec.GARVANEX.Console.Components
{
	public partial class ConsoleToolkit : ComponentPlus
	{
		[Inject]
		IJSRuntime js { get; set; } = null;

		[Inject]
		private NavigationManager navigator { get; set; } = null;

		[Inject]
		private IDialogService DialogService { get; set; } = null;

		private MudDatePicker BegDatePicker;
		private MudDatePicker EndDatePicker;
		private MudTextField<string> PasswordTextField;

		/// <summary>
		/// The default password validity runs from now to three months later.
		/// </summary>
		private DateTime? BegDate { get; set; } = DateTime.Now;
		private DateTime? EndDate { get; set; } = DateTime.Now.AddMonths(3);

		private string TempPassword { get; set; } = string.Empty;
		private string TempPasswordClient { get; set; } = string.Empty;

		private TemporaryPassword PasswordObject = null;

		private string LogAnalytics { get; set; } = string.Empty;
		private string LogAnalyticsError { get; set; } = string.Empty;

		private bool CheckDNSProcessed { get; set; } = false;
		private bool ShowCheckDNSTotal { get; set; } = false;
		private List<MonitorPretender> monitorPretenders = new();
		private MonitorPretender myDNS = null;

		private bool dragableCheckDNSWindowJoined { get; set; } = false;
		/// <summary>
		/// Element 0 and element 1 hold the coordinates that the script returns when the DNS window
		/// is closed.
		/// </summary>
		private double[] checkDNSWindowPos = new double[2];

		private List<(string text, bool error)> dnsErrors { get; set; } = new List<(string text, bool error)>();
		private List<(string text, bool error)> dnsWarnings { get; set; } = new List<(string text, bool error)>();

		private List<BreadcrumbItem> _items = new()
		{
			new(string.Empty, href: "#",false,  icon: "i-xl i-home-2"),
			new("Инструменты", disabled: true)
		};

		private bool GetAnalyticsProcessed { get; set; } = false;
		private int SelectedIndex { get; set; }

		/// <summary>
		/// The index is stored and rendered before the DNS check starts, so the tab switch does not
		/// wait for the check to finish.
		/// </summary>
		private async Task OnToolSelect(int idx)
		{
			SelectedIndex = idx;
			await RefreshAsync();
			if (idx == 2)
				await CheckDNS();
			Refresh();
		}

		private async Task CheckDNS()
		{
			ShowCheckDNSTotal = false;
			CheckDNSProcessed = true;
			await RefreshAsync();
			// CheckDNS runs synchronously here, so the busy flag set above must already have been
			// pushed out with RefreshAsync.
			var ret = NetworkFunctions.CheckDNS();
			monitorPretenders = ret.pretenders;
			// The entry marked ItsMe becomes myDNS, or null if no entry has that mark.
			myDNS = monitorPretenders.Find(p => p.ItsMe);
			dnsErrors = ret.dnsErrors;
			dnsWarnings = ret.dnsWarnings;
			ShowCheckDNSTotal = true;
			CheckDNSProcessed = false;
			Refresh();
		}

		private async Task CloseCheckDNSWindow()
		{
			// The window position is read before the window is hidden, and only the first two
			// values of the result are used.
			double[] result = await js.InvokeAsync<double[]>("get_dragable_window_pos", "checkdns");
			checkDNSWindowPos[0] = result[0];
			checkDNSWindowPos[1] = result[1];
			ShowCheckDNSTotal = false;
			Refresh();
		}

		public async Task OnBegDateKeyDown(KeyboardEventArgs e)
		{
			// Enter in one date picker moves focus to the other, so the two pickers cycle.
			if (e.Code == "Enter" || e.Code == "NumpadEnter")
				if (EndDatePicker != null)
					await EndDatePicker.FocusAsync();
		}

		private async Task OnEndDateKeyDown(KeyboardEventArgs e)
		{
			if (e.Code == "Enter" || e.Code == "NumpadEnter")
				if (BegDatePicker != null)
					await BegDatePicker.FocusAsync();
		}

		private void GeneratePassword()
		{
			// The password is cleared first, so a missing date leaves it empty instead of keeping
			// a stale value.
			TempPassword = string.Empty;
			if (BegDate.HasValue && EndDate.HasValue)
				TempPassword = TemporaryPassword.GeneratePassword(TempPasswordClient, BegDate, EndDate);
			Refresh();
		}

		public async Task GetLogAnalytics(string filePath)
		{
			LogAnalytics = string.Empty;
			LogAnalyticsError = string.Empty;
			if (File.Exists(filePath))
			{
				GetAnalyticsProcessed = true;
				await RefreshAsync();
				try
				{
					var logParser = new Welletec.MSILogParser.MSILogParser();
					string res = await logParser.ParsingFileAsync(filePath);
					// An empty parser result is replaced with a message that the log holds no
					// error description.
					if (res.Empty())
						LogAnalytics = "Текст LOG-файла не содержит описания ошибки";
					else
						LogAnalytics = res;
				}
				catch (Exception ex)
				{
					LogAnalyticsError = $"Не удалось создать объект MSILogParser: {ex.Message}";
				}
			}
			else
				LogAnalyticsError = $"Не найден LOG-файл {filePath}";
			// The busy flag is cleared in both branches, including when the file is missing.
			GetAnalyticsProcessed = false;
			Refresh();
		}

		private async Task UploadLog(IBrowserFile file)
		{
			// The limit is 262,144,000 bytes. It is also passed to OpenReadStream below, which
			// raises the read limit of IBrowserFile above its small default.
			int maxFileSize = 1024 * 1024 * 250;
			if (file.Size > maxFileSize)
			{
				Snackbar.Add("Размер файла превышает максимально допустимое значение (250 Мб)", Severity.Error);
				return;
			}
			// Path to save
			string tmpFolder = (await CommonFunc.CreateCombinePath(CommonData.TempPath, "download")).combined;
			// If the download subfolder cannot be built, the temp root is used, and a folder is
			// then added for each user.
			if (tmpFolder.Empty()) tmpFolder = CommonData.TempPath;
			tmpFolder = (await CommonFunc.CreateCombinePath(tmpFolder, session.Username)).combined;
			if (tmpFolder.Empty())
			{
				Snackbar.Add("Не удается создать папку для временного хранения загружаемых файлов", Severity.Error);
				return;
			}

			// Only the last segment of the uploaded name is kept. For example, "a/../x.log"
			// becomes "x.log". The full path must also resolve directly inside the user folder, or
			// the upload is rejected.
			string fileName = Path.GetFileName(file.Name);
			string filePath = Path.GetFullPath(Path.Combine(tmpFolder, fileName ?? string.Empty));
			string tmpFolderFull = Path.GetFullPath(tmpFolder).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);
			if (fileName.Empty() || !string.Equals(Path.GetDirectoryName(filePath), tmpFolderFull, StringComparison.Ordinal))
			{
				Snackbar.Add("Недопустимое имя файла", Severity.Error);
				return;
			}

			GetAnalyticsProcessed = true;
			await RefreshAsync();
			using (var stream = file.OpenReadStream(maxFileSize))
			{
				// FileMode.Create overwrites an earlier upload that has the same name.
				using var fileStream = new FileStream(filePath, FileMode.Create, FileAccess.Write);
				await stream.CopyToAsync(fileStream);
			}
			await GetLogAnalytics(filePath);
			Refresh();
		}
	}
}
