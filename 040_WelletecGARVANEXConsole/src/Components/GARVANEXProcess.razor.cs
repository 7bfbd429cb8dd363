/*
 * Builds a Blazor page that shows the memory statistics of monitored processes, read from
 * PostgreSQL through session.pgEngine. On start GetTotal loads the process list and the monthly
 * totals, then one process is selected. OnAppSelect loads that process's daily totals
 * (GetDaysTotal) and recent snapshots (GetActual), and GetActual also rebuilds the chart series
 * and axis labels. The render tree is built by hand: chips to pick a process, a monthly totals
 * table on the left, and on the right either a line chart (StatPage 0) or two tabbed detail tables
 * (StatPage 1). The data lists, CurrentApp and StatPage are shared between loaders and renderers,
 * and each reload ends with Refresh.
 */
using Grpc.Core;
using Grpc.Net.Client;
using Welletec.GARVANEX.Common;
using Welletec.GARVANEX.Console.Data;
using Welletec.GARVANEX.Grpc;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using MudBlazor;
using Npgsql;
using Welletec.GARVANEX.PGSQL;
using Microsoft.Extensions.Logging;

namespace Welletec.GARVANEX.Console.Components;

/// <summary>
/// Maps the component declared below to this relative URL, so it is reachable as a routed page.
/// </summary>
[Route("/console/cscprocess")]

/// <summary>
/// Перечень Процессов под ведением АРМ Управляющего Сервера ЦУБ-КИ
/// </summary>
public class GARVANEXProcess : Data.ComponentPlus
{
	#region Поля и свойства

	/// <summary>
	/// Monthly totals for every process, rebuilt by GetTotal; GetProcessTotal filters and sorts a
	/// copy of it on each render.
	/// </summary>
	private List<ProcessTotal> procTotalList = new List<ProcessTotal>();
	/// <summary>
	/// Snapshots of CurrentApp, filled by GetActual in query order; only the chart's copies of the
	/// values are reversed.
	/// </summary>
	private List<ProcessData> procDataList = new List<ProcessData>();
	/// <summary>
	/// Per-day totals of CurrentApp, filled by GetDaysTotal; stays empty while no process is
	/// selected.
	/// </summary>
	private List<ProcessTotal> daysTotal = new List<ProcessTotal>();

	/// <summary>
	/// Rebuilt by GetTotal; it supplies the chips and the process chosen at start-up.
	/// </summary>
	private List<ConsoleProcessApp> appList = new List<ConsoleProcessApp>();

	/// <summary>
	/// 0 shows the chart and 1 shows the detail tabs; only the toolbar buttons change it.
	/// </summary>
	private int StatPage { get; set; } = 0;

	/// <summary>
	/// When null, the monthly table lists all processes, and the daily and snapshot queries are
	/// skipped.
	/// </summary>
	private ConsoleProcessApp CurrentApp { get; set; }

	/// <summary> Опция Только горизонтальные границы </summary>
	private bool dense = true;
	/// <summary> Опция Подсветка строки </summary>
	private bool hover = true;
	/// <summary> Опция Чередовать цвета строк </summary>
	private bool striped = false;
	/// <summary> Опция Границы ячеек </summary>
	private bool bordered = false;
	/// <summary> Опция Фиксировать футер </summary>
	private bool fixed_footer = true;
	/// <summary> Опция Фиксировать заголовок </summary>
	private bool fixed_header = true;
	/// <summary> Кол-во отображаемых строк в таблице Итоги по дням</summary>
	private int rowsPerPageDays { get; set; } = 30;
	/// <summary> Кол-во отображаемых строк в таблице Подробно (актуальный период)</summary>
	private int rowsPerPageActual { get; set; } = 30;
    /// <summary>
    /// Информация в пейджере таблице
    /// </summary>
    private string infoFormat = "{first_item}-{last_item} из {all_items}";

    private int index = -1; //default value cannot be 0 -> first selectedindex is 0.
    /// <summary>
    /// Rebuilt by GetActual as three series of equal length: Memory, Memory AVG and Δ AVG.
    /// </summary>
    private List<ChartSeries> series = new List<ChartSeries>();
    private ChartOptions options = new ChartOptions();
	/// <summary>
	/// Holds one label per snapshot, in the same reversed order as the series; GetActual blanks
	/// most of them when there are many.
	/// </summary>
	private string[] xAxisLabels;

	/// <summary> Стиль ячеек заголовков таблиц </summary>
	private const string HeaderClass = "clm-row-small align-self-center justify-content-center";

    #endregion

    #region Построение Страницы

    /// <summary>
    /// Order matters here: GetTotal must fill appList before a process can be chosen. The method
    /// contains no await, so all loading runs synchronously before the first render.
    /// </summary>
    protected override async Task OnInitializedAsync()
	{
		// Kept in a field so GetProcesses can pass it on to the collection call.
		logger = loggerFactory?.CreateLogger<GARVANEXProcess>();
		GetTotal();
		// Prefers the process whose name matches this pattern; otherwise the first listed process
		// is used.
		ConsoleProcessApp meApp = appList?.Find(app => app.GARVANEXName.LikeAs("Welletec.GARVANEX.Console*")); // Welletec.GARVANEX.Console
		if (meApp == null)
		{
			if (appList?.Count > 0)
			{
				meApp = appList.First();
			}
		}
		// With an empty process list nothing is selected, so the daily and snapshot lists stay
		// empty and the chart area shows the "not enough data" text.
		if (meApp != null)
		{
			OnAppSelect(meApp);
		}

		Refresh();
	}

	protected override void BuildRenderTree(RenderTreeBuilder builder)
	{
		// Style rules for the pager class set in BuildPager and for the line height of table
		// header cells.
		builder.AddMarkupContent(0, "<style>\n    .pager {\n    }\n\n    .pager .mud-icon-button {\n    padding: 0px;\n    }\n\n    .mud-table-root .mud-table-head .mud-table-cell {\n        line-height: 1rem;\n    }\n</style>\n\n");
		builder.OpenComponent<MudItem>(1);
		builder.AddAttribute(2, "xs", 12);
		builder.AddAttribute(3, "Style", "overflow-y:auto;");
		builder.AddAttribute(4, "Class", "pa-1");
		// Chips sit on top, then a wrapping row holds the totals table (5 of 12 columns on large
		// screens) and the statistics panel (6 columns); on narrow screens each takes the full
		// width.
		builder.AddAttribute(5, "ChildContent", (RenderFragment)(content =>
		{
			BuildAppChips(content);
			content.OpenComponent<MudStack>(10);
			content.AddAttribute(11, "Row", true);
			content.AddAttribute(12, "Class", "flex-wrap justify-content-evenly px-5 py-1");
			content.AddAttribute(13, "Style", "height:calc(50vh + 132px); overflow-y:auto;");
			content.AddAttribute(14, "ChildContent", (RenderFragment)(stack =>
			{
				stack.OpenComponent<MudItem>(20);
				stack.AddAttribute(21, "xs", 12);
				stack.AddAttribute(22, "lg", 5);
				stack.AddAttribute(23, "ChildContent", (RenderFragment)BuildTotalTable);
				stack.CloseComponent();
				stack.OpenComponent<MudItem>(24);
				stack.AddAttribute(25, "xs", 12);
				stack.AddAttribute(26, "lg", 6);
				stack.AddAttribute(27, "ChildContent", (RenderFragment)BuildStatistics);
				stack.CloseComponent();
			}));
			content.CloseComponent();
		}));
		builder.CloseComponent();
	}

	/// <summary> Выбор процесса </summary>
	void BuildAppChips(RenderTreeBuilder builder)
	{
		builder.OpenComponent<MudChipSet<string>>(0);
		builder.AddAttribute(1, "CheckMark", true);
		builder.AddAttribute(2, "Class", "py-6 px-10");
		builder.AddAttribute(3, "SelectionMode", MudBlazor.SelectionMode.SingleSelection);
		// Falls back to an empty string when nothing is selected, so no chip matches and none is
		// checked.
		builder.AddAttribute(4, "SelectedValue", CurrentApp?.GARVANEXName ?? "");
		builder.AddAttribute(5, "ChildContent", (RenderFragment)(chips =>
		{
			foreach (ConsoleProcessApp app in appList)
			{
				chips.OpenComponent<MudChip<string>>(6);
				chips.AddAttribute(7, "Value", app.GARVANEXName);
				chips.AddAttribute(8, "Default", (CurrentApp?.GARVANEXName ?? "") == app.GARVANEXName);
				chips.AddAttribute(9, "Variant", Variant.Outlined);
				// Each foreach iteration has its own app variable, so every chip's handler selects
				// its own process.
				chips.AddAttribute(10, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => OnAppSelect(app)));
				chips.AddAttribute(11, "Color", Color.Info);
				chips.AddAttribute(12, "ChildContent", (RenderFragment)(chip => chip.AddContent(13, app.GARVANEXName)));
				chips.CloseComponent();
			}
		}));
		builder.CloseComponent();
	}

	/// <summary> Итоги по месяцам </summary>
	void BuildTotalTable(RenderTreeBuilder builder)
	{
		builder.OpenComponent<MudTable<ProcessTotal>>(0);
		// GetProcessTotal runs on every render, so the table follows the current CurrentApp
		// without a separate reload.
		builder.AddAttribute(1, "Items", GetProcessTotal());
		// Adds the shared table attributes, with a taller fixed height than the two detail tables
		// use.
		BuildTableOptions(builder, "calc(50vh + 125px)", 1);
		builder.AddAttribute(2, "HeaderContent", (RenderFragment)(header =>
		{
			header.OpenComponent<MudTh>(3);
			header.AddAttribute(4, "Class", HeaderClass);
			// The first header cell holds the toolbar instead of a title; it sits above the
			// process-name column.
			header.AddAttribute(5, "ChildContent", (RenderFragment)BuildToolbar);
			header.CloseComponent();
			BuildHeaderCell(header, "Период");
			BuildHeaderCell(header, "Память, минимум");
			BuildHeaderCell(header, "Память, максимум");
			BuildHeaderCell(header, "Среднее", HeaderClass + " align-self-center justify-content-center");
		}));
		builder.AddAttribute(6, "RowTemplate", (RenderFragment<ProcessTotal>)(context => row =>
		{
			BuildCell(row, context.GARVANEXName);
			// Shows the month unpadded with a two-digit year, for example Month 3 and Year 2024
			// give "3/24".
			BuildCell(row, $"{context.Month}/{context.Year - 2000}");
			BuildCell(row, CommonFunc.BytesTo(context.MemoryMin));
			BuildCell(row, CommonFunc.BytesTo(context.MemoryMax));
			BuildCell(row, CommonFunc.BytesTo(context.MemoryAvg));
		}));
		builder.CloseComponent();
	}

	/// <summary> Кнопки управления в заголовке таблицы итогов </summary>
	void BuildToolbar(RenderTreeBuilder builder)
	{
		builder.OpenComponent<MudItem>(0);
		builder.AddAttribute(1, "Class", "align-self-center justify-content-center");
		builder.AddAttribute(2, "ChildContent", (RenderFragment)(item =>
		{
			item.OpenComponent<MudStack>(3);
			item.AddAttribute(4, "Row", true);
			item.AddAttribute(5, "Class", "align-self-center justify-content-start");
			item.AddAttribute(6, "Style", "gap:0.5rem!important;");
			item.AddAttribute(7, "ChildContent", (RenderFragment)(stack =>
			{
				stack.OpenComponent<MudText>(8);
				stack.AddAttribute(9, "Typo", Typo.subtitle2);
				stack.AddAttribute(10, "Class", "pt-2");
				stack.AddAttribute(11, "ChildContent", (RenderFragment)(text => text.AddContent(12, "Процесс")));
				stack.CloseComponent();

				// Reloads all three data sets in this order. GetTotal rebuilds appList, but
				// CurrentApp keeps its old object; the later queries and the chip match use only
				// its name.
				BuildToolButton(stack, "Обновить данные", "i-m i-refresh-circle",
					EventCallback.Factory.Create<MouseEventArgs>(this, () =>
					{
						GetTotal();
						GetDaysTotal();
						GetActual();
						Refresh();
					}), null);
				// The button that starts a fresh collection appears only when session.Chummy is
				// true.
				if (session.Chummy)
				{
					BuildToolButton(stack, "GetProcesses", "i-m i-code-1",
						EventCallback.Factory.Create<MouseEventArgs>(this, new Func<Task>(GetProcesses)), null);
				}
				// The active page's button is coloured Info. Clicking only switches StatPage and
				// re-renders; no data is reloaded.
				BuildToolButton(stack, "График", "i-m i-activity",
					EventCallback.Factory.Create<MouseEventArgs>(this, () =>
					{
						StatPage = 0;
						Refresh();
					}), StatPage == 0 ? Color.Info : Color.Default);
				BuildToolButton(stack, "Подробно", "i-m i-document",
					EventCallback.Factory.Create<MouseEventArgs>(this, () =>
					{
						StatPage = 1;
						Refresh();
					}), StatPage == 1 ? Color.Info : Color.Default);
			}));
			item.CloseComponent();
		}));
		builder.CloseComponent();
	}

	/// <summary>
	/// Renders a small icon button inside a tooltip. A null color omits the attribute, so MudFab
	/// keeps its default colour.
	/// </summary>
	void BuildToolButton(RenderTreeBuilder builder, string tooltip, string icon, EventCallback<MouseEventArgs> onClick, Color? color)
	{
		builder.OpenComponent<MudTooltip>(0);
		builder.AddAttribute(1, "Text", tooltip);
		builder.AddAttribute(2, "ChildContent", (RenderFragment)(content =>
		{
			content.OpenComponent<MudFab>(3);
			content.AddAttribute(4, "StartIcon", icon);
			content.AddAttribute(5, "DropShadow", false);
			content.AddAttribute(6, "Size", Size.Small);
			content.AddAttribute(7, "OnClick", onClick);
			if (color.HasValue)
			{
				content.AddAttribute(8, "Color", color.Value);
			}
			content.CloseComponent();
		}));
		builder.CloseComponent();
	}

	/// <summary> График или подробные таблицы </summary>
	void BuildStatistics(RenderTreeBuilder builder)
	{
		if (StatPage == 0)
		{
			// GetActual always builds three series, so in practice this needs a selected process
			// with at least two snapshots. Before any process is selected, series is empty and the
			// text is shown instead.
			if (series != null && series.Count > 1 && series[0].Data.Count() > 1)
			{
				builder.OpenComponent<MudChart>(0);
				builder.AddAttribute(1, "ChartType", MudBlazor.ChartType.Line);
				builder.AddAttribute(2, "ChartSeries", series);
				builder.AddAttribute(3, "LegendPosition", MudBlazor.Position.Right);
				builder.AddAttribute(4, "XAxisLabels", xAxisLabels);
				builder.AddAttribute(5, "Width", "80%");
				builder.AddAttribute(6, "Height", "auto");
				builder.AddAttribute(7, "ChartOptions", options);
				builder.AddAttribute(8, "SelectedIndex", index);
				// An EventCallback created with this re-renders the component after the handler,
				// so storing the index is enough.
				builder.AddAttribute(9, "SelectedIndexChanged", EventCallback.Factory.Create<int>(this, (int value) => { index = value; }));
				builder.CloseComponent();
			}
			else
			{
				builder.OpenComponent<MudText>(10);
				builder.AddAttribute(11, "Typo", Typo.body2);
				builder.AddAttribute(12, "ChildContent", (RenderFragment)(text => text.AddContent(13, "Недостаточно данных для графика")));
				builder.CloseComponent();
			}
		}
		else
		{
			builder.OpenComponent<MudStack>(20);
			builder.AddAttribute(21, "Row", true);
			builder.AddAttribute(22, "Class", "flex-wrap");
			builder.AddAttribute(23, "ChildContent", (RenderFragment)(stack =>
			{
				stack.OpenComponent<MudTabs>(24);
				stack.AddAttribute(25, "Elevation", 1);
				stack.AddAttribute(26, "Rounded", true);
				stack.AddAttribute(27, "ApplyEffectsToContainer", true);
				stack.AddAttribute(28, "ChildContent", (RenderFragment)(tabs =>
				{
					// The snapshot tab is added first, so it is the tab shown first.
					BuildTabPanel(tabs, "Подробно (актуальный период)", BuildActualTable);
					BuildTabPanel(tabs, "Итоги по дням", BuildDaysTable);
				}));
				stack.CloseComponent();
			}));
			builder.CloseComponent();
		}
	}

	/// <summary>
	/// The title goes into TabContent as the tab header, and the given fragment becomes the panel
	/// body.
	/// </summary>
	void BuildTabPanel(RenderTreeBuilder builder, string title, RenderFragment content)
	{
		builder.OpenComponent<MudTabPanel>(0);
		builder.AddAttribute(1, "TabContent", (RenderFragment)(tab =>
		{
			tab.OpenComponent<MudText>(2);
			tab.AddAttribute(3, "Typo", Typo.subtitle2);
			tab.AddAttribute(4, "Class", "mr-1 align-content-center");
			tab.AddAttribute(5, "ChildContent", (RenderFragment)(text => text.AddContent(6, title)));
			tab.CloseComponent();
		}));
		builder.AddAttribute(7, "ChildContent", content);
		builder.CloseComponent();
	}

	/// <summary> Подробно (актуальный период) </summary>
	void BuildActualTable(RenderTreeBuilder builder)
	{
		builder.OpenComponent<MudTable<ProcessData>>(0);
		builder.AddAttribute(1, "Items", procDataList);
		builder.AddAttribute(2, "RowsPerPage", rowsPerPageActual);
		// RowsPerPage is set again on every render, so the chosen size is stored here; without it
		// the table would fall back to the field's old value.
		builder.AddAttribute(3, "RowsPerPageChanged", EventCallback.Factory.Create<int>(this, (int e) =>
		{
			rowsPerPageActual = e;
			Refresh();
		}));
		// Must stay between OpenComponent and CloseComponent, because the options are attributes
		// of the table opened above.
		BuildTableOptions(builder, "calc(50vh + 12px)", 0);
		builder.AddAttribute(4, "HeaderContent", (RenderFragment)(header =>
		{
			BuildHeaderCell(header, "Date/Time");
			BuildHeaderCell(header, "Memory size");
			BuildHeaderCell(header, "Memory AVG");
			BuildHeaderCell(header, "Δ Memory AVG");
			BuildHeaderCell(header, "Increase counter");
		}));
		builder.AddAttribute(5, "RowTemplate", (RenderFragment<ProcessData>)(context => row =>
		{
			// For example a snapshot at 14:07 on 5 March 2024 shows as "05-03-24 14:07".
			BuildCell(row, context.SnapTime.ToString("dd-MM-yy HH:mm"));
			BuildCell(row, CommonFunc.BytesTo(context.MemorySize));
			BuildCell(row, CommonFunc.BytesTo(context.MemoryAvg));
			BuildCell(row, CommonFunc.BytesTo(context.DeltaAvg));
			BuildCell(row, context.IncreaseCounter.ToString());
		}));
		builder.AddAttribute(6, "PagerContent", (RenderFragment)BuildPager);
		builder.CloseComponent();
	}

	/// <summary> Итоги по дням </summary>
	void BuildDaysTable(RenderTreeBuilder builder)
	{
		builder.OpenComponent<MudTable<ProcessTotal>>(0);
		builder.AddAttribute(1, "Items", daysTotal);
		builder.AddAttribute(2, "RowsPerPage", rowsPerPageDays);
		builder.AddAttribute(3, "RowsPerPageChanged", EventCallback.Factory.Create<int>(this, (int e) =>
		{
			rowsPerPageDays = e;
			Refresh();
		}));
		BuildTableOptions(builder, "calc(50vh + 12px)", 1);
		builder.AddAttribute(4, "HeaderContent", (RenderFragment)(header =>
		{
			BuildHeaderCell(header, "Date");
			BuildHeaderCell(header, "Memory MIN");
			BuildHeaderCell(header, "Memory MAX");
			BuildHeaderCell(header, "Memory AVG");
		}));
		builder.AddAttribute(5, "RowTemplate", (RenderFragment<ProcessTotal>)(context => row =>
		{
			BuildCell(row, context.SnapTime.ToString("dd-MM-yy"));
			BuildCell(row, CommonFunc.BytesTo(context.MemoryMin));
			BuildCell(row, CommonFunc.BytesTo(context.MemoryMax));
			BuildCell(row, CommonFunc.BytesTo(context.MemoryAvg));
		}));
		builder.AddAttribute(6, "PagerContent", (RenderFragment)BuildPager);
		builder.CloseComponent();
	}

	/// <summary>
	/// Adds attributes to a component the caller has already opened. Most flags are fixed literals
	/// rather than the option fields; only Height depends on them, and it is empty when both fixed
	/// flags are false.
	/// </summary>
	void BuildTableOptions(RenderTreeBuilder builder, string height, int elevation)
	{
		builder.AddAttribute(0, "Dense", true);
		builder.AddAttribute(1, "Hover", true);
		builder.AddAttribute(2, "Bordered", true);
		builder.AddAttribute(3, "Striped", false);
		builder.AddAttribute(4, "FixedHeader", true);
		builder.AddAttribute(5, "Height", (fixed_header || fixed_footer) ? height : "");
		builder.AddAttribute(6, "Breakpoint", Breakpoint.None);
		builder.AddAttribute(7, "Elevation", elevation);
	}

	/// <summary>
	/// The default page size of 30 for both detail tables is one of the offered sizes; InfoFormat
	/// fills the first, last and total item placeholders.
	/// </summary>
	void BuildPager(RenderTreeBuilder builder)
	{
		builder.OpenComponent<MudItem>(0);
		builder.AddAttribute(1, "Class", "d-flex justify-content-center");
		builder.AddAttribute(2, "ChildContent", (RenderFragment)(item =>
		{
			item.OpenComponent<MudTablePager>(3);
			item.AddAttribute(4, "PageSizeOptions", new int[] { 10, 20, 30, 50 });
			item.AddAttribute(5, "RowsPerPageString", "Строк");
			item.AddAttribute(6, "Class", "pr-3 pager");
			item.AddAttribute(7, "Style", "height:44px; width:100%;");
			item.AddAttribute(8, "InfoFormat", infoFormat);
			item.CloseComponent();
		}));
		builder.CloseComponent();
	}

	void BuildHeaderCell(RenderTreeBuilder builder, string text, string cssClass = HeaderClass)
	{
		builder.OpenComponent<MudTh>(0);
		builder.AddAttribute(1, "Class", cssClass);
		builder.AddAttribute(2, "ChildContent", (RenderFragment)(cell => cell.AddContent(3, text)));
		builder.CloseComponent();
	}

	void BuildCell(RenderTreeBuilder builder, string text)
	{
		builder.OpenComponent<MudTd>(0);
		builder.AddAttribute(1, "ChildContent", (RenderFragment)(cell => cell.AddContent(2, text)));
		builder.CloseComponent();
	}

    #endregion

	#region Общие методы

	/// <summary>
	/// Clears both lists, then rebuilds them from two queries; a null or empty result leaves that
	/// list empty. CurrentApp is not reassigned here.
	/// </summary>
	void GetTotal()
	{
		procTotalList.Clear();
		appList.Clear();
		List<object[]> appRes = session.pgEngine.GetPerfomanceApp();
		if (appRes != null && appRes.Count > 0)
		{
			foreach (object[] row in appRes)
			{
				// Column 0 holds the name and column 1 an integer passed to the ConsoleProcessApp
				// constructor.
				ConsoleProcessApp app = new ConsoleProcessApp(row[0].DBString(), row[1].DBInt());
				appList.Add(app);
			}
		}
		appRes = session.pgEngine.GetPerfomanceTotal();
		if (appRes != null && appRes.Count > 0)
		{
			foreach (object[] row in appRes)
			{
				ProcessTotal total = new ProcessTotal();
				// Columns in order: period id, name, month, year, and minimum, maximum and average
				// memory.
				total.PeriodId = row[0].DBInt();
				total.GARVANEXName = row[1].DBString();
				total.Month = row[2].DBInt();
				total.Year = row[3].DBInt();
				total.MemoryMin = row[4].DBLong();
				total.MemoryMax = row[5].DBLong();
				total.MemoryAvg = row[6].DBLong();
				procTotalList.Add(total);
			}
		}
	}

	/// <summary>
	/// Awaits a fresh collection, then reloads in the same order as the refresh button. If the call
	/// throws, the exception reaches the click handler and the reload steps do not run.
	/// </summary>
	async Task GetProcesses()
	{
		await workSpace.WelletecGARVANEXMemory.GetProcesses(session.pgEngine, logger);

		GetTotal();
		GetDaysTotal();
		GetActual();
		Refresh();
	}
	List<ProcessTotal> GetProcessTotal()
	{
		if (CurrentApp == null)
		{
			// Sorts newest month first, year before month, so 1/25 comes before 12/24.
			return procTotalList?.OrderByDescending(p => p.Year).ThenByDescending(p => p.Month).ToList() ?? null;
		}
		else
		{
			// Keeps only rows whose name exactly equals the selected process's name.
			return procTotalList?.Where(p => p.GARVANEXName == CurrentApp.GARVANEXName).OrderByDescending(p => p.Year).ThenByDescending(p => p.Month).ToList() ?? null;
		}
	}
	/// <summary>
	/// Returns the field's own list, so changes to it show up in the snapshot table.
	/// </summary>
	List<ProcessData> GetProcessData()
	{
		return procDataList;
	}

	/// <summary>
	/// Monthly totals are not queried again here, because GetProcessTotal filters them by
	/// CurrentApp at render time.
	/// </summary>
	void OnAppSelect(ConsoleProcessApp app)
	{
		CurrentApp = app;
        procDataList.Clear();
		GetDaysTotal();
		GetActual();
        Refresh();
    }
	void GetActual()
	{
        // Parallel lists, one entry per snapshot, that later become the chart series and the
        // x-axis labels.
        List<double> mem = new List<double>();
        List<double> memAvg = new List<double>();
        List<double> delata = new List<double>();
        List<string> snaps = new List<string>();
        procDataList.Clear();
		if (CurrentApp != null)
		{
			List<object[]> appRes = session.pgEngine.GetPerfomanceActual(CurrentApp.GARVANEXName);
			if (appRes != null && appRes.Count > 0)
			{
				foreach (object[] row in appRes)
				{
					ProcessData pd = new ProcessData();
					pd.PeriodId = row[0].DBInt();
					// A null snapshot time is replaced by the current time, so the row still sorts
					// and formats.
					pd.SnapTime = row[1].DBDate() ?? DateTime.Now;
					pd.MemorySize = row[2].DBLong();
					pd.VirtualMemorySize = row[3].DBLong();
					pd.MemoryAvg = row[4].DBLong();
					pd.DeltaAvg = row[5].DBLong();
					pd.IncreaseCounter = row[6].DBInt();
                    mem.Add(pd.MemorySize);
                    memAvg.Add(pd.MemoryAvg);
                    delata.Add(pd.DeltaAvg);
                    // The chart label leaves out the year, unlike the table's "dd-MM-yy HH:mm".
                    snaps.Add(pd.SnapTime.ToString("dd:MM HH:mm"));
                    procDataList.Add(pd);
				}
			}
		}
		series.Clear();
        // All four lists are reversed together, so values and labels stay aligned while the chart
        // runs in the opposite order to the query rows.
        mem.Reverse();
        memAvg.Reverse();
        delata.Reverse();
        snaps.Reverse();

        // The long byte counts are widened to double, because ChartSeries.Data takes a double
        // array.
        series.Add(new ChartSeries() { Name = "Memory", Data = mem.ToArray() });
        series.Add(new ChartSeries() { Name = "Memory AVG", Data = memAvg.ToArray() });
        series.Add(new ChartSeries() { Name = "Δ AVG", Data = delata.ToArray() });
        xAxisLabels = snaps.ToArray();
        options.XAxisLines = true;
        options.YAxisLines = true;
        options.ShowLegend = true;

        // Beyond 7 points the labels are thinned to the first, the last and every step-th index
        // before the second-to-last. For 20 snapshots, step = ceil(18/5) = 4, so labels 0, 4, 8,
        // 12, 16 and 19 remain and the rest are blanked.
        if (snaps.Count > 7)
		{
			int step = (int)Math.Ceiling((double)(snaps.Count - 2) / 5);
			int str = step;
			for (int i = 1; i < snaps.Count - 1; i++)
			{
				if (i == str && i < snaps.Count - 2)
				{
					str += step;
				}
				else
				{
					xAxisLabels[i] = "";
				}
			}
		}
    }

	/// <summary>
	/// Rebuilds daysTotal for CurrentApp from columns date, minimum, maximum and average. The name
	/// is copied from CurrentApp, a null date becomes today, and PeriodId, Month and Year keep
	/// their defaults.
	/// </summary>
	void GetDaysTotal()
	{

        daysTotal.Clear();
		if (CurrentApp != null)
		{
			List<object[]> appRes = session.pgEngine.GetPerfomanceDaysTotal(CurrentApp.GARVANEXName);
			if (appRes != null && appRes.Count > 0)
			{
				foreach (object[] row in appRes)
				{
					ProcessTotal total = new ProcessTotal();
					total.SnapTime = row[0].DBDate() ?? DateTime.Today;
					total.GARVANEXName = CurrentApp.GARVANEXName;
					total.MemoryMin = row[1].DBLong();
					total.MemoryMax = row[2].DBLong();
					total.MemoryAvg = row[3].DBLong();
					daysTotal.Add(total);
				}
			}
		}
	}
    #endregion

}
