/*
 * Shows the service logs of three apps (Console, Monitor, Agent) in a Blazor page with virtualized
 * scrolling. On Windows it reads the rotated log files of a chosen date from a folder under the
 * Windows directory. On Unix it runs journalctl through bash, in a process wrapper whose events
 * deliver one line at a time. File readers and process events stage lines in _pendingLines under
 * _lock, and FlushPendingLinesAsync moves them in batches into _linesBuffer, which LoadLogLines
 * hands out page by page. Every reload goes through GetLogJournal, which cancels the running load
 * with StopLog before clearing the buffer. An extended filter instead groups lines into TextBlocks
 * kept in _blocks, each started by a matching line.
 */
using Welletec.GARVANEX.Common;
using Welletec.GARVANEX.Common.Licenses;
using Welletec.GARVANEX.Console.Data;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web.Virtualization;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Logging;
using Microsoft.JSInterop;
using MudBlazor;
using MudBlazor.Utilities;
using System.Net;
using MudBlazor.State;

namespace Welletec.GARVANEX.Console.Components
{
	[Route("/console/settings/consolejournal")]
	public partial class ConsoleLogJournal : ComponentPlus, IDisposable
	{
		#region Параметры
		#region Состояние UI(Инициализация)
		/// <summary>
		/// Used for the highlight, scroll, scroll-info and download JavaScript functions called
		/// below.
		/// </summary>
		[Inject]
		IJSRuntime js { get; set; } = null;
		[Inject]
		NavigationManager navigator { get; set; } = null;
		[Inject]
		IDialogService DialogService { get; set; } = null;
		#endregion

		#region Состояние UI (Видимость и режимы отображения)
		//переключение между консольном приложением и монитор-агентом со своими журналами
		LOG_APP currentApp { get; set; } = LOG_APP.Console;
		/// <summary>
		/// Kept in step with currentApp by SelectJournal; it feeds the Windows folder path, the
		/// journalctl unit name and the download file names.
		/// </summary>
		string currentAppName { get; set; } = "Console";//Console, Monitor, Agent
		/// <summary>
		/// Set as a side effect of GetFolderPath, from whether the Agent log folder exists.
		/// </summary>
		bool agentFolderFound { get; set; } = false;

		int tabIdx = 0;

		//активация режима просмотра через фильтр с разверткой
		bool filterFlash { get; set; } = false;
		/// <summary>
		/// Set to true by GetFilterExt after the blocks are built; SelectJournal, GetLogJournal and
		/// ClearFilterExt set it back to false.
		/// </summary>
		bool filterExtMode { get; set; } = false;
		/// <summary>
		/// Guards DownloadLogFile: a second call returns at once while the first is still running.
		/// </summary>
		public bool downloadProcessing { get; set; } = false;

		/// <summary>
		/// The requested state of the console-output switch, which can differ from ProcessSettings
		/// while a password is pending.
		/// </summary>
		bool WantDisplayConsoleCommand { get; set; } = false;
		/// <summary>
		/// While true, DisplayConsole reports WantDisplayConsoleCommand instead of the real
		/// ProcessSettings state.
		/// </summary>
		bool EnterPasswordMode { get; set; } = false;
		string Password { get; set; } = "";
		bool showPsw { get; set; }

		MudBlazor.MudMenu FilterExtMenu;
		MudBlazor.MudMenu SearchMenu;
		MudBlazor.MudDatePicker finishPicker;
		#endregion

		#region Состояние данных (Логирование и журналы)

		string _originalText { get; set; } = "";
		MarkupString FilterPlusMarkupString = new MarkupString();
		/// <summary>
		/// Set by the Enter key in the extended filter field and consumed by OnBlurFilterExt, which
		/// then runs the filter.
		/// </summary>
		bool FilterExtEnter { get; set; } = false;
		bool searchEnter { get; set; } = false;
		string highlightColor = "#536DFE";
		/// <summary>
		/// Maps block IDs of the form text{n} to TextBlock objects; Hashtable.Add throws on a key
		/// that is already present, so IDs must be unique within one fill.
		/// </summary>
		System.Collections.Hashtable _blocks = new System.Collections.Hashtable();

		#endregion

		#region  Параметры фильтрации и поиска

		//используется для обновления виртуализированных компонентов (MudVirtualize/Virtualize) при изменении данных
		int _virtualizeVersion = 0;
		MudAutocomplete<string> _filterAutocomplete;
		/// <summary>
		/// Saved filter strings come from the session; GetWindowsFilterTotalLog adds each new
		/// filter here and the autocomplete lists them.
		/// </summary>
		private List<string> _savedFilters => session.SaveLogFilters;

		string filterText { get; set; } = "";
		string filterExtText { get; set; } = "";
		string searchText { get; set; } = "";

		#endregion

		#region Параметры журнала и дат

		/// <summary>
		/// Start and finish dates only shape the journalctl period on Unix; OnJournalStartDate and
		/// OnJournalFinishDate keep them paired.
		/// </summary>
		DateTime? journalStart { get; set; } = DateTime.Today;
		DateTime? journalFinish { get; set; } = DateTime.Today;
		/// <summary>
		/// Time-of-day offsets added to the start and finish dates; null means the whole day (00:00
		/// or 23:59).
		/// </summary>
		TimeSpan? startTime = null;
		TimeSpan? finishTime = null;

		bool LogLoading { get; set; } = false;
		/// <summary>
		/// Counts lines placed in _linesBuffer by AddLine and FlushPendingLinesAsync; Clear resets
		/// it and the limit checks compare it with _maxLimit.
		/// </summary>
		int _receivedCount { get; set; } = 0;

		/// <summary>
		/// Created by GetLogJournal for each load, cancelled by StopLog, and disposed and set to
		/// null in GetLogJournal's finally block; it is null whenever no load runs.
		/// </summary>
		protected CancellationTokenSource cancelGetLogTokenSource = null;

		bool Clearing { get; set; } = false;
		/// <summary>
		/// Holds the last output or error line received from the journalctl process.
		/// </summary>
		string _lastRow { get; set; } = "";

		/// <summary>
		/// Default for the folder path; GetLogDates replaces it with the major version of the
		/// running app.
		/// </summary>
		int versionMajor { get; set; } = 5;
		/// <summary>
		/// Dates found in the log folder, each with its numbered files in Nums; the last entry
		/// serves as the default date.
		/// </summary>
		List<LogDate> LogDates = new List<LogDate>();
		string logFolderPath { get; set; } = string.Empty;
		/// <summary>
		/// SelectedLogDate and SelectedLogNum pick the file shown; GetLogDates resets them and
		/// UpdateLogNums re-matches them after a rescan.
		/// </summary>
		LogDate SelectedLogDate { get; set; } = null;
		LogDateNum SelectedLogNum { get; set; } = null;
		/// <summary>
		/// Set by GetJournalCtlCommand to the start and end text of the query and used in the Unix
		/// download file name.
		/// </summary>
		string logPeriod { get; set; } = "";

		#endregion

		#region Параметры UI и прогресса (ProgressBar, Flag-переменные, поисковые поля)

		private List<BreadcrumbItem> _items = new List<BreadcrumbItem>
		{
			new BreadcrumbItem("", href: "#",icon: "i-xl i-home-2"),
			new BreadcrumbItem("Администрирование ЦОК", href: "/console/settings"),
			new BreadcrumbItem("Журнал служб ЦОК", href: null, disabled: true),
		};
		ElementReference _scrollContainerRef;
		private Timer _flushTimer;
		/// <summary>
		/// _autoScroll, _isUserScrolling and _lastScrollTime together decide in ScrollToEndIfNeeded
		/// whether new output scrolls the view.
		/// </summary>
		bool _autoScroll = true;
		bool _isUserScrolling = false;
		DateTime _lastScrollTime = DateTime.Now;
		int _batchSize = 100;
		/// <summary>
		/// Staging list shared by process events and file readers, always touched under _lock and
		/// emptied by FlushPendingLinesAsync.
		/// </summary>
		List<string> _pendingLines = new List<string>();
		private readonly object _lock = new(); // для lock
		/// <summary>
		/// Line cap for one load, checked by the output handler, the extended filter reader and the
		/// filtered file reader.
		/// </summary>
		int _maxLimit = 50000;
		private bool _filterLimitReached = false;
		private int _totalItemCount = 0;
		/// <summary>
		/// Auto-scroll waits this many seconds after the last user scroll before it moves the view
		/// again.
		/// </summary>
		private const int SCROLL_TIMEOUT_SECONDS = 3;

		/// <summary>
		/// The lines shown by the virtualized list; Clear replaces it with a new list and
		/// LoadLogLines pages through it.
		/// </summary>
		private List<string> _linesBuffer = new List<string>();//main data buffer

		bool _isUserManuallyScrolling = false; //флаг ручного скролла

		ElementReference ConsoleTextAreaRef;
		/// <summary>
		/// Whichever virtualizer reference is set gets RefreshDataAsync after each flush and at the
		/// end of a load.
		/// </summary>
		private MudVirtualize<string> _mudVirtualizeRef;
		private Microsoft.AspNetCore.Components.Web.Virtualization.Virtualize<string> _virtualizeRef;

		/// <summary>
		/// Cancelled in Dispose; once it is cancelled LoadLogLines returns empty pages.
		/// </summary>
		private CancellationTokenSource _renderCts = new CancellationTokenSource(); // Для отмены задач рендеринга
		/// <summary>
		/// The current journalctl process; GetLinuxLogJournal unsubscribes and disposes the old one
		/// before creating the next.
		/// </summary>
		private ProcessWrapper process;
		#endregion

		#endregion

		#region Методы

		#region Загрузка строк для виртуализации

		public async ValueTask<ItemsProviderResult<string>> LoadLogLines(ItemsProviderRequest request)
		{
			// After Dispose the provider returns nothing and reports a total of zero.
			if (_renderCts.IsCancellationRequested)
				return new ItemsProviderResult<string>(Array.Empty<string>(), 0);
			try
			{
				int count = _linesBuffer.Count;
				int startIndex = request.StartIndex;
				int takeCount = request.Count;
				if (startIndex >= count || count == 0)
					return new ItemsProviderResult<string>(Array.Empty<string>(), count);
				var page = _linesBuffer.Skip(startIndex).Take(takeCount).ToArray();
				return new ItemsProviderResult<string>(page, count);
			}
			catch (Exception ex)
			{
				// On error the page is empty but the real count is kept, so the list keeps its
				// size.
				logger?.LogError(ex, "Ошибка в LoadLogLines");
				return new ItemsProviderResult<string>(Array.Empty<string>(), _linesBuffer.Count);
			}
		}

		#endregion

		#region Вывод консольных команд

		/// <summary>
		/// Turning the switch on enables console output at once for developer users and opens the
		/// password prompt for everyone else; turning it off closes the prompt and disables output.
		/// </summary>
		private async Task DisplayConsoleCommand(bool display)
		{
			WantDisplayConsoleCommand = display;
			// Re-renders before the branch so the switch shows the new requested state at once.
			await RefreshAsync();
			if (display)
			{
				if (session.user.Developer)
				{
					ProcessSettings.SetConsole(true);
					EnterPasswordMode = false;
					Snackbar.Add("Режим вывода консольных команд включен!", Severity.Success);
				}
				else
				{
					// The password field and its visibility are reset each time the prompt opens.
					Password = "";
					showPsw = false;
					EnterPasswordMode = true;
				}
			}
			else
			{
				EnterPasswordMode = false;
				ProcessSettings.SetConsole(false);
			}
			Refresh();
		}

		/// <summary>
		/// While the prompt is open it returns the requested state, so the switch stays on until a
		/// password is entered; otherwise it reports whether ProcessSettings allows console output.
		/// </summary>
		bool DisplayConsole()
		{
			if (EnterPasswordMode)
				return WantDisplayConsoleCommand;
			else
				return !ProcessSettings.NoConsoleOutput;
		}

		/// <summary>
		/// An empty password only closes the prompt, so DisplayConsole goes back to the real
		/// ProcessSettings state and the switch shows off.
		/// </summary>
		private void OnEnterPassword()
		{
			if (Password.Empty())
			{
				EnterPasswordMode = false;
			}
			else
			{
				// The returned result carries Valid and msg; console output is enabled only when
				// Valid is true.
				var result = TemporaryPassword.EncryptPassword(Password);
				if (!result.Valid)
				{
					// On an invalid password the prompt stays open and msg is shown as an error.
					Snackbar.Add(result.msg, Severity.Error);
				}
				else
				{
					ProcessSettings.SetConsole(true);
					EnterPasswordMode = false;
					Snackbar.Add("Режим вывода консольных команд включен!", Severity.Success);
				}
			}
			Refresh();
		}

		#endregion

		#region Стандартные методы

		protected override async Task OnInitializedAsync()
		{
			logger = loggerFactory?.CreateLogger<ConsoleLogJournal>();
			journalStart = DateTime.Today;
			// The default Unix window starts today at ten minutes before now; at 14:30 startTime
			// is 14:20, which GetJournalCtlCommand turns into a --since time of 14:20.
			startTime = DateTime.Now.AddMinutes(-10).TimeOfDay;
			// Log files and dates exist only on Windows; on Unix the journal is queried directly.
			if (!workSpace.IsUnix)
				GetLogDates();
			// The switch starts in the state ProcessSettings reports.
			WantDisplayConsoleCommand = !ProcessSettings.NoConsoleOutput;
			await base.OnInitializedAsync();
		}

		/// <summary>
		/// Cancels _renderCts first so LoadLogLines stops serving pages. The log load is cancelled
		/// only while the session area reports running, and any exception during disposal is
		/// swallowed.
		/// </summary>
		public override void Dispose()
		{
			try
			{
				_renderCts?.Cancel();
				_renderCts?.Dispose();
				if (session?.area?.IsRunning == true)
				{
					cancelGetLogTokenSource?.Cancel();
					cancelGetLogTokenSource?.Dispose();
					cancelGetLogTokenSource = null;
				}
			}
			catch(Exception ex) 
			{
				//we stop here everything is disposed
			}
		}

		/// <summary>
		/// The first load waits for the first render so that component references such as
		/// finishPicker and the virtualizers exist.
		/// </summary>
		protected override async Task OnAfterRenderAsync(bool firstRender)
		{
			if (firstRender)
			{
				await RefreshAsync();
				// On Unix the finish date picker is cleared before the first query.
				if (workSpace.IsUnix)
					if (finishPicker != null)
						await finishPicker.ClearAsync();
				await GetLogJournal();

			}
		}

		#endregion

		#region Markdown Text

		/// <summary>
		/// Calls the JavaScript highlightText function on the element with id console, using
		/// highlightColor.
		/// </summary>
		private async Task Highlight(string text)
		{
			await js.InvokeVoidAsyncIgnoreErrors("highlightText", "console", text, highlightColor);
		}
		/// <summary>
		/// An id not yet in _blocks gets a new TextBlock registered under it; a known id has its
		/// Visible flag flipped. Empty ids do nothing.
		/// </summary>
		private async Task ToggleView(string id)
		{
			if (!id.Empty())
			{
				var block = _blocks[id] as TextBlock;
				if (block == null)
				{
					_blocks.Add(id, new TextBlock { ID = id });
				}
				else
				{
					block.Visible = !block.Visible;
				}
				await RefreshAsync();
			}
		}

		/// <summary>
		/// Returns false for an empty id or one not in _blocks.
		/// </summary>
		bool TextVisible(string id)
		{
			if (!id.Empty())
			{
				var block = _blocks[id] as TextBlock;
				if (block != null)
				{
					return block.Visible;
				}
			}
			return false;
		}

		/// <summary>
		/// Clears the buffer and the blocks, shows the loading state and builds the blocks with the
		/// method for the current OS; both methods also reset LogLoading in their finally blocks.
		/// </summary>
		async Task FilterExtMarkup()
        {
            Clear();
            LogLoading = true;
            Refresh();
            if (OperatingSystem.IsWindows())
                await FilterExtMarkupForWindows();
            else
                await FilterExtMarkupForLinux();
            LogLoading = false;
            Refresh();
        }

        /// <summary>
        /// Groups the lines of the chosen date's files into blocks. A line containing filterExtText
        /// (ignoring case) starts a new block as its Header, and following non-matching lines are
        /// joined to its Text. For lines A, B*, C, D, E* (* = match): text1 has Text A, text2 has
        /// Header B and Text "C\nD", and text3 has Header E.
        /// </summary>
        private async Task FilterExtMarkupForWindows()
        {
            try
            {
                // Falls back from the selected date to the newest date, and then to an empty
                // placeholder for today with no files.
                var logFile = SelectedLogDate ?? LogDates.LastOrDefault() ?? new LogDate { Date = DateTime.Today };
                var filePaths = new List<string>();
                if (logFile.Nums.Count > 0)
                    foreach (var num in logFile.Nums)
                        filePaths.Add(num.FilePath);

                // At most the 50 most recently written files are read, newest first.
                var filesToRead = filePaths
                    .OrderByDescending(f => File.GetLastWriteTime(f))
                    .Take(50)
                    .ToList();

                // totalLines counts across all files against _maxLimit; blockId also runs across
                // files so the IDs stay unique within one run.
                int totalLines = 0;
                int blockId = 0;
                TextBlock currentBlock = null;
                // Основной цикл чтения файлов
                foreach (var filePath in filesToRead)
                {
                    // The token source is null when no load is running, so the null-conditional
                    // call makes this check a no-op then.
                    cancelGetLogTokenSource?.Token.ThrowIfCancellationRequested();

                    if (!File.Exists(filePath))
                        continue;

                    // The limit is checked between files as well as inside each file.
                    if (totalLines >= _maxLimit)
                    {
                        AddBlock($"... Достигнут лимит {_maxLimit:N0} строк. Чтение остановлено ...");
                        break;
                    }
                    // Blocks never span two files: each file starts with no open block.
                    currentBlock = null;
                    try
                    {
                        using (var reader = new StreamReader(filePath, System.Text.Encoding.UTF8))
                        {
                            int batchCounter = 0;
                            string line;
                            while ((line = await reader.ReadLineAsync().ConfigureAwait(false)) != null)
                            {
                                // At the limit, the open block is stored before the notice block
                                // so its lines are not lost.
                                if (totalLines >= _maxLimit)
                                {
                                    if (currentBlock != null)
                                    {
                                        if (!currentBlock.Header.Empty())
                                            currentBlock.spans = currentBlock.Header.SplitContainsAny(filterExtText);
                                        _blocks.Add(currentBlock.ID, currentBlock);
                                        currentBlock = null;
                                    }
                                    AddBlock($"... Достигнут лимит {_maxLimit:N0} строк. Чтение остановлено ...");
                                    break;
                                }
                                var filterSuit = line.Contains(filterExtText, StringComparison.InvariantCultureIgnoreCase);
                                // The first line of a file that does not match still starts a
                                // block, one without a Header.
                                if (filterSuit || currentBlock == null)
                                {
                                    // Если образовался новый тестовый блок, то приатачим к нему его номер
                                    if (currentBlock != null)
                                    {
                                        if (!currentBlock.Header.Empty())
                                            currentBlock.spans = currentBlock.Header.SplitContainsAny(filterExtText);
                                        _blocks.Add(currentBlock.ID, currentBlock);
                                    }

                                    // начнем заполнять следующий
                                    blockId++;
                                    currentBlock = new TextBlock { ID = $"text{blockId}" };

                                    if (filterSuit)
                                    {
                                        currentBlock.Header = line;
                                    }
                                    else
                                    {
                                        currentBlock.Text = line;
                                    }
                                }
                                else if (currentBlock != null)
                                {
                                    // Lines are joined with newline separators and no leading
                                    // separator.
                                    currentBlock.Text += (string.IsNullOrEmpty(currentBlock.Text) ? "" : "\n") + line;
                                }

                                totalLines++;
                                batchCounter++;
                                // Because of ConfigureAwait(false) the loop may run off the
                                // renderer's context, so re-renders go through InvokeAsync, one
                                // every 1000 lines.
                                if (batchCounter % 1000 == 0)
                                {
                                    await InvokeAsync(StateHasChanged);
                                }
                            }
                            // Stores the block left open at the end of the file.
                            if (currentBlock != null)
                            {
                                if (!currentBlock.Header.Empty())
                                    currentBlock.spans = currentBlock.Header.SplitContainsAny(filterExtText);
                                _blocks.Add(currentBlock.ID, currentBlock);
                            }
                        }
                    }
                    catch (OperationCanceledException)
                    {
                        // Cancellation is rethrown so the outer handler rethrows it to the caller
                        // instead of reporting it as an error.
                        throw;
                    }
                    catch (IOException ex)
                    {
                        // A file that cannot be read adds a notice block, and reading goes on with
                        // the next file.
                        logger?.LogWarning(ex, "Не удалось прочитать файл лога: {Path}", filePath);
                        AddBlock($"[Ошибка чтения] {Path.GetFileName(filePath)}: {ex.Message}");
                    }

                }
                // Recomputes spans for every block that has a Header.
                UpdateBlockSpans();
            }
            catch (OperationCanceledException)
            {
                throw;
            }
            catch (Exception ex)
            {
                logger?.LogError(ex, "Ошибка в FilterExtMarkupForWindows");
                AddBlock("Ошибка: " + ex.Message);
            }
            finally
            {
                LogLoading = false;
                Refresh();
            }
        }

        /// <summary>
        /// Builds the ID from the current block count plus one, so with three blocks the new one is
        /// text4.
        /// </summary>
        private void AddBlock(string text = "")
        {
            TextBlock block = new TextBlock { ID = $"text{_blocks.Count + 1}", Text = text };
            // Add текстового блока в список _blocks
            _blocks.Add(block.ID, block);

        }

		/// <summary>
		/// Recomputes spans from each Header using the current filterExtText; blocks without a
		/// Header keep theirs.
		/// </summary>
		private void UpdateBlockSpans()
		{
			foreach(TextBlock block in _blocks.Values)
			{
				if(!block.Header.Empty())
				{
					block.spans = block.Header.SplitContainsAny(filterExtText);
				}
			}
		}

		/// <summary>
		/// Same grouping as the Windows method, but over the output of one journalctl run with grep
		/// filters for filterExtText and up to 1,000,000 entries. Empty lines are skipped here.
		/// </summary>
		private async Task FilterExtMarkupForLinux()
		{
			_blocks.Clear();
			Clear();
			LogLoading = true;
			Refresh();
			try
			{
				var commands = GetJournalCtlCommand(filterExtText, 1000000);
				string command = commands.Item1;
				string args = commands.Item2;

				var result = await OrdinaryProcess.ExecuteAsync("FilterExtMarkup", command, args, (true, false), "", 30000);
				if (result.exitCode != 0)
				{
					// A non-zero exit shows up to 500 characters of output and builds no blocks.
					// With a non-empty filter the pipeline ends in grep, which exits with 1 when
					// nothing matches, so an empty result also lands here.
					Snackbar.Add("Ошибка выполнения journalctl: " + CommonFunc.Left(result.output, 500), Severity.Error);
					return;
				}

				// Построчная обработка вывода
				string[] lines = result.output.SplitIntoLines();
				int blockNum = 0;
				TextBlock block = null;
				foreach (string line in lines)
				{
					if (string.IsNullOrEmpty(line))
						continue;

					var filterSuit = line.Contains(filterExtText, StringComparison.InvariantCultureIgnoreCase);
					if (filterSuit || block == null)
					{
						if (block != null)
						{
							if (!block.Header.Empty())
								block.spans = block.Header.SplitContainsAny(filterExtText);
							_blocks.Add(block.ID, block); 
						}
						blockNum++;
						block = new TextBlock { ID = $"text{blockNum}" };

						if (filterSuit)
						{
							block.Header = line;
						}
						else
						{
							block.Text = line;
						}
					}
					else if (block != null)
					{
						block.Text += (string.IsNullOrEmpty(block.Text) ? "" : "\n") + line;
					}
				}

				// Добавляем последний блок, если он есть
				if (block != null)
				{
					if (!block.Header.Empty())
						block.spans = block.Header.SplitContainsAny(filterExtText);
					_blocks.Add(block.ID, block);
				}
			}
			catch (Exception ex)
			{
				logger?.LogError(ex, "Ошибка в FilterExtMarkupForLinux");
				// Errors go into _linesBuffer, not into _blocks.
				AddLine("Ошибка: " + ex.Message);
			}
			finally
			{
				LogLoading = false;
				Refresh();
			}
		}

		#endregion

		#region Даты Журнала

		/// <summary>
		/// Clearing the date also drops the start time. Picking a start date while no finish date
		/// is set copies it into the finish date, so one picked day gives a one-day window.
		/// </summary>
		private void OnJournalStartDate(DateTime? date)
		{
			journalStart = date;
			if (!date.HasValue)
			{
				startTime = null;
			}
			if (journalStart.HasValue && !journalFinish.HasValue)
			{
				journalFinish = journalStart;
			}
			Refresh();
		}
		/// <summary>
		/// Mirror of OnJournalStartDate for the finish side.
		/// </summary>
		private void OnJournalFinishDate(DateTime? date)
		{
			journalFinish = date;
			if (!date.HasValue)
			{
				finishTime = null;
			}
			if (journalFinish.HasValue && !journalStart.HasValue)
			{
				journalStart = journalFinish;
			}
			Refresh();
		}

		#endregion

		#region Select Journal from ChipSet

		/// <summary>
		/// Picking the app already shown does nothing; otherwise the running load is stopped and
		/// the extended filter is reset before switching.
		/// </summary>
		private async Task SelectJournal(LOG_APP app)
		{
			if (currentApp == app)
			{
				return;
			}
			await StopLog();

			filterExtText = string.Empty;
			filterExtMode = false;
			currentApp = app;
			// The name is used in the Windows log path and in the unit name welletec-garvanex-<name in
			// lower case>. For example, Monitor gives welletec-garvanex-monitor.
			currentAppName = currentApp == LOG_APP.Monitor ? "Monitor" : ((int)currentApp == (int)LOG_APP.Console ? "Console" : "Agent");
			// On Windows the dates are rescanned from the new app's folder before reloading.
			if (!workSpace.IsUnix)
				GetLogDates();
			await GetLogJournal();
			Refresh();
		}

		private async Task OnLogDateChanged(LogDate e)
		{
			SelectedLogDate = e;
			await GetLogJournal();
		}
		#endregion

		#region Get Log Journal
		MarkupString Markupka { get; set; }

		private async Task ShowLog()
		{
			await GetLogJournal();
			Refresh();
		}

		/// <summary>
		/// Cancels the running load and waits delay milliseconds (1000 by default) so readers and
		/// the process can see the cancellation; the field is always set to null afterwards.
		/// </summary>
		private async Task StopLog(int delay=1000)
		{
			if (cancelGetLogTokenSource != null)
            {
				try
				{
					cancelGetLogTokenSource.Cancel();
					await Task.Delay(delay);
				}
				catch(Exception ex)
				{
                    cancelGetLogTokenSource?.Dispose();
                }
				finally
				{
                    cancelGetLogTokenSource = null;
                }
            }
        }
		/// <summary>
		/// Central reload: it stops the previous load, clears the view, creates a new token source
		/// and reads the Windows file or runs journalctl. The finally block always disposes the
		/// source, refreshes both virtualizers, re-renders and scrolls to the end.
		/// </summary>
		private async Task GetLogJournal()
		{
			// StopLog has to run before the new token source is created, or it would cancel the
			// new load.
			await StopLog();

			LogLoading = true;
			_virtualizeVersion++;
			await RefreshAsync();

			Clear();

			string filter = filterText;
			filterExtMode = false;
			cancelGetLogTokenSource = new CancellationTokenSource();
			try
			{
				if (!workSpace.IsUnix)
				{
					// Rescans the folder so newly rotated files and removed dates are reflected
					// before reading.
					UpdateLogNums();
                    await GetWinLogJournal();
					// A StopLog during the read leaves the token cancelled; the refresh is then
					// skipped and only the finally block runs.
					if (cancelGetLogTokenSource.Token.IsCancellationRequested)
						return;
					Refresh();
				}
				else
				{
					await GetLinuxLogJournal();
				}
			}
			finally
			{
				LogLoading = false;
				cancelGetLogTokenSource?.Dispose();
				cancelGetLogTokenSource = null;
				if (_virtualizeRef != null)
					await _virtualizeRef.RefreshDataAsync();
				if (_mudVirtualizeRef != null)
					await _mudVirtualizeRef.RefreshDataAsync();
				_virtualizeVersion++;
				await RefreshAsync("", true);
				await ScrollToEnd(true);
			}
		}

		/// <summary>
		/// Scrolls to the end and reports any error as a snackbar message and in the log.
		/// </summary>
		private async Task OnLogJournalReceived()
		{
			try
			{
				await ScrollToEnd(true);
			}
			catch (Exception ex)
			{
				Snackbar.Add("ConsoleLogJournal.razor.OnLogJournalReceived.error " + ex.Message, Severity.Error);
				if (logger != null)
					CommonData.LogError(logger, "ConsoleLogJournal.razor.OnLogJournalReceived.error " + ex.Message);
			}
		}
		#endregion

		#region Windows
		/// <summary>
		/// Builds the log folder path from windir (falling back to C:\Windows), versionMajor and
		/// currentAppName.
		/// </summary>
		private string GetFolderPath()
		{
			string? programData = Environment.GetEnvironmentVariable("windir") ?? "C:\\Windows";
			// agentFolderFound decides whether the agent chip is shown. For example, with
			// versionMajor 5 the path is {windir}\Temp\GARVANEX\5\Logs\Console.
			agentFolderFound = Directory.Exists($"{programData}\\Temp\\GARVANEX\\{versionMajor}\\Logs\\Agent");
			var path = $"{programData}\\Temp\\GARVANEX\\{versionMajor}\\Logs\\{currentAppName}";
			return path;
		}
		/// <summary>
		/// Reads every file of the chosen date in list order and keeps only lines that contain
		/// filterText, ignoring case. The filter is added to the saved list if no entry equals it
		/// when case is ignored.
		/// </summary>
		private async Task GetWindowsFilterTotalLog(string filter)
		{
			Clear();
			LogLoading = true;
			Refresh();
			List<string> filePaths = new List<string>();
			var logDate = SelectedLogDate ?? LogDates.LastOrDefault() ?? new LogDate { Date = DateTime.Today };
			string logDay = logDate.Date.ToString("yyyy-MM-dd");
			string folderPath = GetFolderPath();
			if (logDate.Nums.Count > 0)
				foreach (var num in logDate.Nums)
					filePaths.Add(num.FilePath);

			// Запоминаем фильтр в списке сохраненных
			if (!_savedFilters.Any(f => f.EqualsIgnoreCase(filter)))
				_savedFilters.Add(filter);

			// Основной цикл чтения файлов
			foreach (var filePath in filePaths)
			{
				// Cancellation is checked between files; ReadLogFileInBatchesFilter also checks it
				// on every line.
				cancelGetLogTokenSource?.Token.ThrowIfCancellationRequested();

				if (!System.IO.File.Exists(filePath))
					continue;
				await ReadLogFileInBatchesFilter(filePath, cancelGetLogTokenSource?.Token);
			}
			LogLoading = false;
			Refresh();
		}

		/// <summary>
		/// Without a filter this shows one file: the selected part, or else the last part of the
		/// chosen date. A non-empty filterText sends the work to GetWindowsFilterTotalLog instead.
		/// </summary>
		private async Task GetWinLogJournal()
		{
			Clear();
			var logDate = SelectedLogDate ?? LogDates.LastOrDefault() ?? new LogDate { Date = DateTime.Today };
			LogDateNum logNum = SelectedLogNum ?? logDate.Nums.LastOrDefault();
			string logDay = logDate.Date.ToString("yyyy-MM-dd");
			if (!filterText.Empty())
			{
				await GetWindowsFilterTotalLog(filterText);
				return;
			}

			// The file is read only if a part is chosen, it has a path, and the file exists.
			if (logNum != null && !string.IsNullOrEmpty(logNum.FilePath) && System.IO.File.Exists(logNum.FilePath))
			{
				try
				{
					var cancellationToken = cancelGetLogTokenSource?.Token ?? CancellationToken.None;
					await this.ReadLogFileInBatches(logNum.FilePath, cancellationToken);
				}
				catch (OperationCanceledException)
				{
					throw;
				}
				catch (IOException ex)
				{
					logger?.LogError(ex, "Ошибка чтения файла лога: {Path}", logNum.FilePath);
					this.AddLine($"[Ошибка] Не удалось прочитать файл : {logNum.FilePath}");
				}
			}
			else
			{
				// When no part is chosen the placeholder text goes into the not-found message;
				// only an empty FilePath gives the prompt to choose a file.
				string fileName = logNum?.FilePath ?? "не определен";
				this.AddLine(!string.IsNullOrEmpty(fileName)
					? $"Файл не найден : {fileName}"
					: "Выберите файл для просмотра.");
			}
			int cnt = _linesBuffer.Count();
			LogLoading = false;
			Refresh();
		}

		/// <summary>
		/// Stops the load, clears the view and deletes every file of every date found, skipping
		/// files that cannot be deleted, then rescans and reloads.
		/// </summary>
		private async Task ClearWindowsLogs()
		{
			await StopLog();
			Clearing = true;
			await RefreshAsync();
			Clear();
			await ScrollToEnd(true);
			// The first rescan makes the deletion cover the files that exist now, not an older
			// list.
			GetLogDates();// для обновления информации в базе данных об удаленных активностях!
			foreach (var dtn in LogDates)
			{
				foreach (var num in dtn.Nums)
				{
					if (System.IO.File.Exists(num.FilePath))
					{
						try
						{
							// Delete the file
							System.IO.File.Delete(num.FilePath);
						}
						catch /* Exception */
						{ 
							// Handle exceptions (e.g., file in use, permission denied)
						}
					}
				}
			}
			// The second rescan resets the selection to the newest date and part left after
			// deletion.
			GetLogDates();// для обновления информации в базе данных об новых активностях!
			Clearing = false;
			try
			{
				await GetWinLogJournal();
				await ScrollToEnd(true);
			}
			catch
			{ 
				//catch exceptions
			}
		}
        #endregion
        #region Linux

        /// <summary>
        /// Rotates the unit's journal, so its active entries move into archived files, then removes
        /// archived entries older than 1 ms with --vacuum-time, and reloads.
        /// </summary>
        private async Task ClearLinuxJournal()
        {
            await StopLog();
            Clearing = true;
            await RefreshAsync();
            Clear();
            await ScrollToEnd(true);

			string command = $"sudo journalctl -u welletec-garvanex-{currentAppName.ToLower()} --rotate";
			await OrdinaryProcess.ExecuteAsync("ClearLinuxJournal(rotate)", "bash", "-c \"" + command + "\"", (true, false), "", 0);
			await Task.Delay(500);
			command = $"sudo journalctl -u welletec-garvanex-{currentAppName.ToLower()} --vacuum-time=1ms";
			var result = await OrdinaryProcess.ExecuteAsync("ClearLinuxJournal", "bash", "-c \"" + command + "\"", (true, false), "", 0);
			await Task.Delay(1500);
			Clearing = false;

            try
            {
                await GetLinuxLogJournal();
            }
            catch
            {
                //catch exceptions
            }
        }
        #endregion

        /// <summary>
        /// Appends straight to _linesBuffer without _pendingLines or the lock, and counts the line
        /// in _receivedCount.
        /// </summary>
        private void AddLine(string line)
		{
			//lock удаляем для работы в блазоре
			_receivedCount++;
			this._linesBuffer.Add(line);
		}

		/// <summary>
		/// Replaces the buffer with a new list and resets the count and the blocks; lines still
		/// waiting in _pendingLines are kept and land in the new buffer at the next flush.
		/// </summary>
		private void Clear()
		{
			_linesBuffer = new List<string>();
			_receivedCount = 0;
			_blocks.Clear();
		}

		/// <summary>
		/// Формирует команду journalctl для запуска через bash с учетом периода и фильтра.
		/// </summary>
		private (string FileName, string Arguments) GetJournalCtlCommand(string? filter = null, int maxLines = 10000)
		{
			// The start and end texts become single-quoted --since and --until values for the
			// current unit.
			string oldLog = "";
			string newLog = "";
			string command = "";

			if (journalStart.HasValue)
			{
				// With no start time the window starts at 00:00 of the start day.
				oldLog = $"{journalStart.Value:yyyy-MM-dd 00:00}";
				if(startTime.HasValue)
					oldLog = $"{journalStart.Value.Date.AddMinutes(startTime.Value.TotalMinutes):yyyy-MM-dd HH:mm}";
			}
			if (journalFinish.HasValue)
			{
				// With no finish time the window ends at 23:59 of the finish day.
				newLog = $"{journalFinish.Value:yyyy-MM-dd 23:59}" ;
				if(finishTime.HasValue)
					newLog = $"{journalFinish.Value.Date.AddMinutes(finishTime.Value.TotalMinutes):yyyy-MM-dd HH:mm}";
			}
			logPeriod = "";
			string oldNew = "";

			if (!oldLog.Empty())
			{
				oldNew = "'" + oldLog + "'";
				logPeriod = oldLog;
			}
			if (!newLog.Empty())
			{
				oldNew += " --until '" + newLog + "'";
				// logPeriod joins the two ends with a hyphen, for example "D 14:20-D 23:59" for a
				// day D.
				logPeriod = logPeriod + "-" + newLog;
			}

			string line = $"-u welletec-garvanex-{currentAppName.ToLower()}";
			if (!oldNew.Empty())
			{
				line += $" --since " + oldNew;
			}

			// The filter is split on '*' and each part becomes its own case-insensitive grep in
			// the pipeline, so a line must contain every part: "error*disk" gives | grep -i
			// 'error' | grep -i 'disk'. The -n limit applies to the journal entries before grep.
			if (!filter.Empty())
			{
				line += $" -n {maxLines} --no-pager";
				var filters = filter.Split('*', StringSplitOptions.TrimEntries | StringSplitOptions.RemoveEmptyEntries);
				foreach (var item in filters)
				{
					line += $" | grep -i '{StripShellChars(item)}'";
				}
			}
			else
			{
				line += $" -n {maxLines} --no-pager";
			}
			// The LANG prefix is added only when a grep pipeline follows.
			line = (filter.Empty() ? "": "LANG=ru_RU.UTF-8 ") + $"journalctl {line}".Trim();
			// The whole command is wrapped as a double-quoted argument to bash -c, and the result
			// is the pair bash plus those arguments.
			line = $"-c \"{line}\"";
			return ("bash", line);
		}

		/// <summary>
		/// Removes single and double quotes, backticks, dollar signs and backslashes from a grep
		/// term, which sits in single quotes inside the double-quoted bash -c string.
		/// </summary>
		private static string StripShellChars(string item)
		{
			return new string(item.Where(c => "'\"`$\\".IndexOf(c) < 0).ToArray());
		}

		bool _maxRowWarning { get; set; }
		/// <summary>
		/// Starts journalctl through a ProcessWrapper. Output arrives through events, not as a
		/// return value.
		/// </summary>
		private async Task GetLinuxLogJournal()
		{
			// Обнуляем состояние
			_lastRow = "";
			_maxRowWarning = false;
			try
			{
				int timeoutSec = 12;
				//RemoveOldHandlers
				UnsubscribeFromProcess();
				var commands = GetJournalCtlCommand(filterText);
				string command = commands.Item1;
				string args = commands.Item2;

				process = new ProcessWrapper("ShowLog", command, args, timeoutSec, workSpace.IsUnix);
				// Outside production the command line itself is shown as the first line.
				if (workSpace.NoProduction)
                {
					AddLine(command + " " + args);
					await ScrollToEnd();
				}

				process.SomeNotify += new EventHandler(OnProcessSomeNotify);
				process.TimeoutNotify += new EventHandler(OnProcessTimeout);
				process.ErrorNotify += new EventHandler(OnProcessError);
				process.OneSecNotify += new EventHandler(OnProcessOneSec);
				process.OutputNotify += new EventHandler(OnProcessOutput);
				process.ExitedNotify += new EventHandler(OnProcessExited);
				await process.StartProcessAsync(cancelGetLogTokenSource?.Token ?? CancellationToken.None);
			}
			catch (Exception ex)
			{
				AddLine("Ошибка: " + ex.Message);
				await OnLogJournalReceived();
			}
		}


		// Обработчики событий процесса
		private void OnProcessSomeNotify(object sender, EventArgs e)
		{
			// Не используется
		}

		/// <summary>
		/// The process handlers are async void, so each catches its own exceptions; none can reach
		/// the code that raised the event.
		/// </summary>
		private async void OnProcessTimeout(object sender, EventArgs e)
		{
			try
			{
				AddLine("Превышено время ожидания - выход по таймауту");
				await OnLogJournalReceived();
			}
			catch (Exception ex)
			{
				logger?.LogError(ex, $"Ошибка в OnProcessTimeout");
			}
		}

		private async void OnProcessError(object sender, EventArgs e)
		{
			try
			{
				// The error text arrives as the sender; anything that is not a string is shown
				// with a generic text.
				var errMsg = sender as string ?? "Redirected error";
				AddLine("Ошибка: " + errMsg);
				this._lastRow = errMsg;
				await ScrollToEnd(true);
			}
			catch (Exception ex)
			{
				logger?.LogError(ex, $"Ошибка в OnProcessError");
			}
		}

		/// <summary>
		/// Re-renders and scrolls on each one-second tick while the process runs.
		/// </summary>
		private async void OnProcessOneSec(object sender, EventArgs e)
		{
			try
			{
				await RefreshAsync();
				await ScrollToEnd();
			}
			catch (Exception ex)
			{
				logger?.LogError(ex, $"Ошибка в OnProcessOneSec");
			}
		}

		/// <summary>
		/// Each output line arrives as the sender. Lines are staged under _lock and flushed in
		/// batches of 50.
		/// </summary>
		private void OnProcessOutput(object sender, EventArgs e)
		{
			try
			{
				if (sender == null) return;
				string line = sender.ToString();
				if (string.IsNullOrEmpty(line)) return;

				// _receivedCount counts only flushed lines, so up to one batch still in
				// _pendingLines can go past the limit.
				if (this._receivedCount <= _maxLimit)
				{
					lock (_lock)
					{
						_pendingLines.Add(line);
						this._lastRow = line;
					}

					// Если накопилось много строк, сразу сбрасываем
					lock (_lock)
					{
						// The flush runs without being awaited; its own lock is taken on this
						// thread before its first await, and C# locks are re-entrant, so the
						// nested lock does not block.
						if (_pendingLines.Count >= 50)  // BATCH_SIZE
						{
							_ = this.FlushPendingLinesAsync();
						}
					}
				}
				else
				{
					// The warning appears once per load, since GetLinuxLogJournal resets
					// _maxRowWarning.
					if (!_maxRowWarning)
					{
						_maxRowWarning = true;
						Snackbar.Add($"Объем текста превышает {_maxLimit:N0} строк. Вывод ограничен.", Severity.Warning);
					}
				}
			}
			catch (Exception ex)
			{
				logger?.LogError(ex, $"Ошибка в OnProcessOutput");
			}
		}

		/// <summary>
		/// The final flush shows the last lines that never filled a batch of 50.
		/// </summary>
		private async void OnProcessExited(object sender, EventArgs e)
		{
			try
			{
				// Принудительный flush перед завершением
				await FlushPendingLinesAsync();

				// Добавляем финальный статус (опционально, для отладки)
				if (session.Chummy)
				{
					lock (_lock)
					{
						_pendingLines.Add($"Вывод завершен (ExitedNotify)");
					}
					await FlushPendingLinesAsync();
				}
				await OnLogJournalReceived();
			}
			catch (Exception ex)
			{
				logger?.LogError(ex, $"Ошибка в OnProcessExited");
			}
		}

		/// <summary>
		/// Takes all staged lines under the lock, then adds them to _linesBuffer on the renderer's
		/// context through InvokeAsync and refreshes the virtualizers. It scrolls only when
		/// auto-scroll is on and the user is not scrolling.
		/// </summary>
		private async Task FlushPendingLinesAsync()
		{
			List<string> linesToAdd;
			lock (_lock)
			{
				// An empty staging list returns at once, so repeated flushes do no work.
				if (_pendingLines.Count == 0) return;
				linesToAdd = new List<string>(_pendingLines);
				_pendingLines.Clear();
			}

			// Обновляем UI
			await InvokeAsync(() =>
			{
				// Добавляем все накопленные строки в основной буфер
				foreach (var line in linesToAdd)
				{
					_linesBuffer.Add(line);
					_receivedCount++;
				}
				Refresh();

				// Принудительно обновляем виртуализированные компоненты
				if (_virtualizeRef != null)
				{
					_virtualizeRef.RefreshDataAsync();
				}

				if (_mudVirtualizeRef != null)
				{
					_mudVirtualizeRef.RefreshDataAsync();
				}
			});

			// Авто-скролл (если включен)
			if (_autoScroll && !_isUserScrolling)
			{
				await ScrollToEndIfNeeded();
			}
		}

		/// <summary>
		/// Removing new EventHandler(Method) works because delegates with the same target and
		/// method are equal. The wrapper is disposed and the field is set to null even if disposal
		/// throws.
		/// </summary>
		private void UnsubscribeFromProcess()
		{
			if (process != null)
			{
				// Отписываемся от событий
				process.SomeNotify -= new EventHandler(OnProcessSomeNotify);
				process.TimeoutNotify -= new EventHandler(OnProcessTimeout);
				process.ErrorNotify -= new EventHandler(OnProcessError);
				process.OneSecNotify -= new EventHandler(OnProcessOneSec);
				process.OutputNotify -= new EventHandler(OnProcessOutput);
				process.ExitedNotify -= new EventHandler(OnProcessExited);

				try
				{
					process.Dispose();
				}
				catch (Exception ex)
				{
					logger?.LogError(ex, "Ошибка при освобождении ProcessWrapper");
				}
				finally
				{
					process = null;
				}
			}
		}
		#region Вычисление файлов лога 

		/// <summary>
		/// Resets the selection, rescans the log folder when windir is set, and selects the newest
		/// date and its last part.
		/// </summary>
		public void GetLogDates()
		{
			SelectedLogDate = null;
			SelectedLogNum = null;
			LogDates.Clear();

			string? programData = Environment.GetEnvironmentVariable("windir") ?? "";
			if (!programData.Empty())
			{
				versionMajor = (int)workSpace.AppVersion.Major;
				logFolderPath = GetFolderPath();
				var filter = currentAppName + "*.log";
				if (Directory.Exists(logFolderPath))
				{
					// On success LogDates is replaced with the folder's date list for the current
					// app.
					LogDates = GARVANEXLog.GetLogFiles(logFolderPath, currentAppName);
				}
				else
				{
					// A missing folder leaves LogDates empty and clears logFolderPath, so
					// UpdateLogNums builds it again later.
					Snackbar.Add("Папка не найдена: " + logFolderPath, Severity.Error);
					logFolderPath = string.Empty;
				}
			}

			if (LogDates.Count() > 0)
			{
				SelectedLogDate = LogDates.LastOrDefault();
				SelectedLogNum = SelectedLogDate?.Nums?.LastOrDefault();
			}
		}

		/// <summary>
		/// Rescans the folder and re-matches the selection by date and by StrNum. It returns true
		/// when the selection changed: the date is gone, its file count changed, or the selected
		/// part is gone. For example, a selected date that had 2 files and now has 3 returns true
		/// and keeps the selected part.
		/// </summary>
		public bool UpdateLogNums()
		{
			bool result = false;
			try
			{

				if (logFolderPath.Empty())
				{
					logFolderPath = GetFolderPath();
				}
				if (Directory.Exists(logFolderPath))
				{
					LogDates = GARVANEXLog.GetLogFiles(logFolderPath, currentAppName);
					if (SelectedLogDate != null)
					{
						var date = LogDates.Find(ld => ld.Date == SelectedLogDate.Date);
						if (date == null)
						{
							result = true;
							SelectedLogDate = null;
							SelectedLogNum = null;
						}
						else
						{
							result = date.Nums.Count != SelectedLogDate.Nums.Count;
							SelectedLogDate = date;
							if (SelectedLogNum != null)
							{
								var num = date.Nums.Find(n => n.StrNum.Equals(SelectedLogNum.StrNum));
								if (num == null)
								{
									result = true;
									// A part that disappeared is replaced with the last part of
									// the refreshed date.
									SelectedLogNum = SelectedLogDate?.Nums?.LastOrDefault();
								}
							}
						}
					}
				}
				else
				{
					Snackbar.Add("Папка не найдена: " + logFolderPath, Severity.Error);
					logFolderPath = string.Empty;
				}
			}
			finally
			{
				Refresh();
			}
			return result;
		}

		/// <summary>
		/// Reloads only when UpdateLogNums reports a change.
		/// </summary>
		private async Task UpdateLogNumsForce()
		{
			if (UpdateLogNums())
			{
				await GetLogJournal();
			}
		}
		#region Загрузка данных

		/// <summary>
		/// Выгружает текущий журнал в файл и передает его браузеру для скачивания.
		/// </summary>
		public async Task DownloadLogFile()
		{
			if (downloadProcessing)
			{
				return;
			}
			downloadProcessing = true;
			await Task.Delay(100);
			Refresh();
			try
			{
				string filename = currentAppName + ".log";
				// On Unix the download is the buffer as shown. An empty logPeriod gives an
				// _AllTime name; otherwise the period text goes into the file name.
				if (workSpace.IsUnix)
				{
					var logContent = string.Join(Environment.NewLine, _linesBuffer);
					using (var stringStream = logContent.ToStream())
					{
						if(string.IsNullOrEmpty(logPeriod))
							filename = currentAppName + "_AllTime.log";
						else
							filename = currentAppName + "_" + logPeriod + ".log";

						using (var streamRef = new DotNetStreamReference(stream: stringStream))
						{
							await js.InvokeVoidAsyncIgnoreErrors("downloadFileFromStream", filename, streamRef);
						}
					}
				}
				else if (!filterText.Empty())
				{
					var logContent = string.Join(Environment.NewLine, _linesBuffer);
					filename = currentAppName + "_filtered.log";
					using (var stringStream = logContent.ToStream())
					{
						using (var streamRef = new DotNetStreamReference(stream: stringStream))
						{
							await js.InvokeVoidAsyncIgnoreErrors("downloadFileFromStream", filename, streamRef);
						}
					}
				}
				else
				{
					// Without a filter the files of the date are read in full from disk instead of
					// from the buffer.
					LogDate logDate = SelectedLogDate ?? LogDates.LastOrDefault() ?? new LogDate { Date = DateTime.Today };
					string logDay = logDate.Date.ToString("yyyy-MM-dd");
					filename = currentAppName + "_" + logDay + ".log";
					string totalText = "";
					if (logDate.Nums.Count == 1)
					{
						totalText = File.ReadAllText(logDate.Nums[0].FilePath);
					}
					else if (logDate.Nums.Count > 1)
					{
						// Parts are read from the highest Num down and each one is put in front of
						// the text, so the result is in ascending order: parts 1, 2 and 3 give
						// "1\n2\n3".
						foreach (LogDateNum log in logDate.Nums.OrderByDescending(logFile => logFile.Num))
						{
							var logContent = File.ReadAllText(log.FilePath);
							totalText = logContent + Environment.NewLine + totalText;
							// Проверяем размер текущего текста
							System.Text.Encoding utf8 = System.Text.Encoding.UTF8;
							// The size is measured over the whole text after each part. Past the
							// limit the parts with lower numbers are left out and a notice is
							// appended at the end.
							int utf8Bytes = utf8.GetByteCount(totalText);

							// Если больше 250МБ - выходим
							if (utf8Bytes > 262144000) // 250 * 1024 * 1024
							{
								totalText += "\n\n... Файл обрезан, превышен лимит 250 МБ ...";
								break;  // Выходим, если уже превысим максимальный размер
							}
						}
					}
					using (var stringStream = totalText.ToStream())
					{
						using (var streamRef = new DotNetStreamReference(stream: stringStream))
						{
							await js.InvokeVoidAsyncIgnoreErrors("downloadFileFromStream", filename, streamRef);
						}
					}
				}
			}
			catch (Exception ex)
			{
				logger?.LogError(ex, "Ошибка при скачивании файла лога");
				Snackbar.Add("Ошибка скачивания: " + ex.Message, Severity.Error);
			}
			finally
			{
				downloadProcessing = false;
				Refresh();
			}
		}
		#endregion
		#endregion 

		#region Методы: фильтр и поиск и навигация

		#region Фильтр

		/// <summary>
		/// Only stores the text; the filter takes effect when ApplyFilter or another reload runs
		/// GetLogJournal.
		/// </summary>
		private async Task FilterTextChanged(string e)
		{
			filterText = e;
			Refresh();
		}
		

		/// <summary>
		/// Returns every saved filter whatever the typed value.
		/// </summary>
		private async Task<IEnumerable<string>> SearchInSavedFilters(string value, CancellationToken token)
		{
			return _savedFilters;
		}
		private async Task ClearFilter()
		{
			filterText = "";
			await GetLogJournal();
		}
		private async Task ApplyFilter()
		{
			await GetLogJournal();

		}

		/// <summary>
		/// Enter only marks the request and closes the menu; OnBlurFilterExt then runs
		/// GetFilterExt.
		/// </summary>
		public void OnFilterExtEnter(KeyboardEventArgs e)
		{
			if (e.Code == "Enter" || e.Code == "NumpadEnter")
			{
				FilterExtEnter = true;
				FilterExtMenu?.CloseMenuAsync();
			}
		}

		/// <summary>
		/// An empty extended filter does nothing; the mode turns on only after the blocks are
		/// built.
		/// </summary>
		private async Task GetFilterExt()
		{
			if (!filterExtText.Empty())
			{
				await FilterExtMarkup();
				filterExtMode = true;
				await RefreshAsync();
			}
		}
		private async Task ClearFilterExt()
		{
			filterExtText = string.Empty;
			filterExtMode = false;
			await RefreshAsync();
		}
		private async Task OnBlurFilterExt(FocusEventArgs fargs)
		{
			if (FilterExtEnter)
			{
				FilterExtEnter = false;
				await GetFilterExt();
			}
		}

		#endregion

		/// <summary>
		/// Calls the JavaScript howToFind function for the console element.
		/// </summary>
		private async Task StandardSearch()
		{
			await js.InvokeVoidAsyncIgnoreErrors("howToFind", "console");
		}

		public void OnSearchEnter(KeyboardEventArgs e)
		{
			if (e.Code == "Enter" || e.Code == "NumpadEnter")
			{
				searchEnter = true;
				FilterExtMenu?.CloseMenuAsync();
			}
		}

		#endregion

		#region Методы прокрутки

		/// <summary>
		/// Asks the getScrollInfo JavaScript function for the container's position. Near the
		/// bottom, auto-scroll turns back on and the user-scroll flag is cleared; elsewhere
		/// auto-scroll turns off. JavaScript errors are ignored, leaving _isUserScrolling set to
		/// true.
		/// </summary>
		private async Task OnUserScroll(EventArgs eargs) 
		{
			if (eargs is ScrollEventArgs e)
			{
				_isUserScrolling = true;
				_lastScrollTime = DateTime.Now;

				// Проверяем, близко ли к концу
				try
				{
					var scrollInfo = await js.InvokeAsync<ScrollInfo>(
						"getScrollInfo", _scrollContainerRef);

					if (scrollInfo.IsNearBottom)
					{
						// Включаем авто-скролл только если близко к концу
						_autoScroll = true;
						_isUserScrolling = false;
					}
					else
					{
						_autoScroll = false;
					}
				}
				catch (Exception)
				{
				}
				Refresh(true);
			}
		}
		/// <summary>
		/// After a user scroll it waits SCROLL_TIMEOUT_SECONDS: with a scroll at time t, a flush at
		/// t+1 s returns early and one at t+4 s clears the flag and scrolls. Errors from the
		/// JavaScript call reach the caller.
		/// </summary>
		private async Task ScrollToEndIfNeeded()
		{
			// Если авто-скролл выключен или пользователь прокручивает - выходим
			if (!_autoScroll) return;

			// Если пользователь недавно прокручивал, даем момент "отдышаться"
			if (_isUserScrolling)
			{
				var timeSinceLastScroll = DateTime.Now - _lastScrollTime;
				if (timeSinceLastScroll.TotalSeconds < SCROLL_TIMEOUT_SECONDS)
					return;

				_isUserScrolling = false;
			}
            await js.InvokeVoidAsync("scrollToBottom", _scrollContainerRef);
		}
		/// <summary>
		/// Turning auto-scroll on clears the user-scroll flag and starts a scroll without awaiting
		/// it.
		/// </summary>
		private void ToggleAutoScroll()
		{
			_autoScroll = !_autoScroll;
			if (_autoScroll)
			{
				_isUserScrolling = false;
				_ = ScrollToEndIfNeeded();
			}
			Refresh(true);
		}
		/// <summary>
		/// Scrolls the element with id console-log-container. It does nothing when the buffer is
		/// empty or _isUserManuallyScrolling is set, and it does not look at _autoScroll.
		/// </summary>
		public async Task ScrollToEnd(bool setConsoleText = false)
		{
			// Не скроллим автоматически, если пользователь прокручивает вручную
			if (this._isUserManuallyScrolling || !_linesBuffer.Any()) return;
			await js.InvokeVoidAsyncIgnoreErrors("scrollToEnd", "console-log-container");
		}
		#endregion

		#region Обработка файлов

		/// <summary>
		/// Files are skipped once the line count is over the limit. Matching lines are staged and
		/// flushed every 50 matches in this file, with a final flush for the rest.
		/// </summary>
		private async Task ReadLogFileInBatchesFilter(string filePath, CancellationToken? cancellationToken)
		{
			if (_receivedCount > _maxLimit)
			{
				return;
			}
			try
			{
				using (var reader = new StreamReader(filePath, System.Text.Encoding.UTF8))
				{
					int batchCounter = 0;
					string? line;
					while ((line = await reader.ReadLineAsync().ConfigureAwait(false)) != null)
					{
						cancellationToken?.ThrowIfCancellationRequested();

						// Фильтрация
						if (line.Contains(filterText, StringComparison.InvariantCultureIgnoreCase))
						{
							// Блокировка для потокобезопасности
							lock (_lock)
							{
								_pendingLines.Add(line);
								batchCounter++;
							}

							// пакетные сбросы каждые 50
							if (batchCounter % 50 == 0)
							{
								await this.FlushPendingLinesAsync();
							}

							// лимит
							if (this._receivedCount > 50000)
							{
								// The cap here is 50,000 compared with the flushed count, so it
								// takes effect only after a flush has raised _receivedCount above
								// it.
								this.AddLine($"... Фильтр вернул более {_maxLimit:N0} строк. Вывод ограничен ...");
								break;
							}
						}
					}
					await this.FlushPendingLinesAsync();
				}
			}
			catch (OperationCanceledException)
			{
				throw;
			}
			catch (IOException ex)
			{
				logger?.LogWarning(ex, "Не удалось прочитать файл лога: {Path}", filePath);
				this.AddLine($"[Ошибка чтения] {Path.GetFileName(filePath)}: {ex.Message}");
			}
		}

		/// <summary>
		/// Reads one file without a line limit. It flushes after every 100 lines, or when more than
		/// 500 ms have passed since the last flush at the moment a line is read; 250 lines read
		/// quickly flush at 100, 200 and once more at the end with 50.
		/// </summary>
		private async Task ReadLogFileInBatches(string filePath, CancellationToken cancellationToken)
		{
			// Leftovers from an earlier run are dropped before reading.
			_pendingLines.Clear();
			int linesRead = 0;
			DateTime lastFlush = DateTime.Now;
			using var reader = new StreamReader(filePath, System.Text.Encoding.UTF8);
			string? line;
			while ((line = await reader.ReadLineAsync().ConfigureAwait(false)) != null)
			{
				cancellationToken.ThrowIfCancellationRequested();

				lock (_lock)
				{
					_pendingLines.Add(line);
					linesRead++;
				}

				// Сбрасываем буфер каждые 100 строк или каждые 500 мс
				if (linesRead % 100 == 0 || (DateTime.Now - lastFlush).TotalMilliseconds > 500)
				{
					await FlushPendingLinesAsync();
					lastFlush = DateTime.Now;
				}
			}
			await FlushPendingLinesAsync();
		}
		#endregion

		#region Обработчики фильтро и вывода

		/// <summary>
		/// HTML-encodes the whole line first, so only the spans added here stay as markup. The
		/// search term is marked before the filter term. Replace ignores case but inserts the typed
		/// term: "Disk ERROR" with search text "error" shows "Disk error" highlighted.
		/// </summary>
		private string HighlightLine(string line)
		{
			if (string.IsNullOrEmpty(line)) return line;

			string result = System.Net.WebUtility.HtmlEncode(line);
            if (!string.IsNullOrEmpty(searchText))
			{
				var fCode = System.Net.WebUtility.HtmlEncode(searchText);
				result = result.Replace(fCode, $"<span style=\"background: yellow; color: black;\">{fCode}</span>", StringComparison.OrdinalIgnoreCase);
			}
			if (!string.IsNullOrEmpty(filterText))
			{
				var fText = System.Net.WebUtility.HtmlEncode(filterText);
				result = result.Replace(fText, $"<span style=\"background: {highlightColor}; color: white;\">{fText}</span>", StringComparison.OrdinalIgnoreCase);
			}
			return result;
		}

		/// <summary>
		/// Wraps the text as a MarkupString, which Blazor renders as raw HTML without encoding.
		/// </summary>
		private async Task<MarkupString> Markup(string text)
		{
			return new MarkupString(text);
		}

		#endregion

		#endregion
	}// class
} // namesoace
