/*
 * Blazor page at /console/perfomance that shows CPU performance charts built from sysstat daily
 * logs and lets the user edit Grafana server parameters. On initialization it scans
 * /var/log/sysstat for sa files, turns each file name's day number into a calendar date, and loads
 * saved Grafana parameters from the console settings. Picking a past day writes a sadf command
 * into a CPUMetrics object and asks CPUMetricsClient to produce an SVG under PERFDATA. Today's day
 * keeps the fixed cpudata.svg. The chosen SVG or PNG file can be read into a base64 data URL held
 * in imageDataURL.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Json;
using System.Threading.Tasks;
using System.Timers;
using Timer = System.Timers.Timer;
using System.Text.RegularExpressions;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.JSInterop;
using MudBlazor;


namespace Welletec.GARVANEX.Console.Components
{
    [Route("/console/perfomance")]
    public partial class Perfomance : Welletec.GARVANEX.Console.Data.ComponentPlus
    {
        /// <summary>
        /// Pairs a log day with the full path of its sysstat file; the path is empty for the
        /// placeholder entry added when no log files are found.
        /// </summary>
        public class SadfLogData
        {
            public DateTime logDate { get; set; } = DateTime.Today;
            public string filePath { get; set; } = "";
        }

        /// <summary>
        /// Injected by the Blazor container; null! only silences the nullability warning until
        /// injection runs.
        /// </summary>
        [Inject] IDialogService DialogService { get; set; } = null!;
        [Inject] IJSRuntime JS { get; set; } = null!;
        [Inject] HttpClient Http { get; set; } = null!;
        [Inject] NavigationManager navigator { get; set; } = null!;

        /// <summary>
        /// Breadcrumb trail with a home icon link and a disabled label for the current page.
        /// </summary>
        private List<BreadcrumbItem> _items =
        [
            new BreadcrumbItem("", href: "#", icon:"i-xl i-home-2"),
            new BreadcrumbItem("Показатели производительности", href: null, disabled: true),
        ];
        private string svgPath { get; set; } = "";
        /// <summary>
        /// Built anew on each past-day selection to carry the sadf command and output file name.
        /// </summary>
        private Welletec.GARVANEX.Console.Data.CPUMetrics cpuMetrics = null!;
        private bool GrafanaSettingsVisible { get; set; } = false;
        private Color ButtonColor = Color.Default;
        private string imageDataURL { get; set; } = "";
        private bool ReallyRefresh = false;
        private int TabIdx { get; set; } = 0;

        /// <summary>
        /// Starts as a fresh default object and is replaced by the stored value in OnInitialized
        /// when the settings hold one.
        /// </summary>
        private Welletec.GARVANEX.Common.GrafanaParams grafanaParams = new();
        /// <summary>
        /// True when today's live chart is shown rather than a past day's log.
        /// </summary>
        private bool Todays { get; set; } = true;
        private string svgFileName = "cpudata.svg";

        /// <summary>
        /// async void, so the caller cannot await it; the tab index is stored before the re-render
        /// so the new render sees it.
        /// </summary>
        public async void OnTabSelect(int tabIdx)
        {
            TabIdx = tabIdx;
            await RefreshAsync();
        }

        protected override async Task OnAfterRenderAsync(bool firstRender)
        {
            if (ReallyRefresh)
            {
                ReallyRefresh = false;
            }
        }

        public async Task UpdateSVG()
        {
            // Runs the call through InvokeAsync so it executes on the component's synchronization
            // context before the page re-renders.
            await InvokeAsync(() => { workSpace.GetSVG(); });
            await RefreshAsync();
        }

        private async Task GrafanaSettings()
        {
            // Toggles the settings panel, so each call flips it between shown and hidden.
            GrafanaSettingsVisible = !GrafanaSettingsVisible;

            await RefreshAsync();
        }

        private void LoadImage()
        {
            if (File.Exists(svgPath))
            {
                var fileExt = Path.GetExtension(svgPath).ToLower();
                // Drops the leading dot, so ".SVG" becomes "svg" after the lowercase step.
                fileExt = fileExt[1..];
                if ((fileExt == "png") || (fileExt == "svg"))
                {
                    try
                    {
                        using (var imageFileStream = new System.IO.FileStream(svgPath, FileMode.Open, FileAccess.Read))
                        {
                            using (var ms = new MemoryStream())
                            {
                                // Copies the whole file into memory so it can be base64-encoded in
                                // one piece.
                                imageFileStream.CopyTo(ms);
                                var base64String = Convert.ToBase64String(ms.ToArray());
                                if (fileExt == "png")
                                    imageDataURL = string.Format("Data:image/png;base64,{0}", base64String);
                                else if (fileExt == "svg")
                                {
                                    // For SVG files, keeps the base64 text only up to and
                                    // including the first "==" found.
                                    var iend = base64String.IndexOf("==");
                                    if (iend >= 0)
                                        base64String = base64String.Substring(0, iend + 2);
                                    imageDataURL = string.Format("Data:image/svg+xml;base64,{0}", base64String);
                                }
                                ms.Close();
                            }
                            imageFileStream.Close();
                        }
                    }
                    catch (Exception) { }
                }
            }
        }

        protected override async void OnInitialized()
        {
            // Starts on today's chart. Log dates are read before the Grafana settings, so
            // sadfLogData is filled first.
            svgPath = "PERFDATA/cpudata.svg";
            await ReadSadfLogData();

            if (session.area.ConsoleSettings != null)
            {
                var param = session.area.ConsoleSettings.GetParameter("grafana_parameters");
                // Uses the stored value only when it really is a GrafanaParams; otherwise the
                // default object stays.
                if (param?.ValueObject is Welletec.GARVANEX.Common.GrafanaParams graparams)
                {
                    grafanaParams = graparams;
                }
            }
            await base.OnInitializedAsync();
        }

        private bool SaveGrafanaParams()
        {
            // The port is required, so nothing is written when it is missing and the method
            // returns false.
            if (grafanaParams.Port == null)
            {
                Snackbar.Add("Не указан ПОРТ", Severity.Error);
                return false;
            }
            var param = session.area.ConsoleSettings?.GetParameter("grafana_parameters");
            if (param == null)
            {
                // When no stored parameter exists yet, a new one is built here to hold the values.
                param = new Data.ConsoleParam(
                                        name: "grafana_parameters",
                                        t: typeof(Welletec.GARVANEX.Common.GrafanaParams),
                                        description: "Параметры сервера Grafana",
                                        saveInDb: false,
                                        valueObject: null,
                                        isSystem: false,
                                        isDefault: true,
                                        order: null,
                                        false);
            }
            param.ValueObject = grafanaParams;
            // ToDB reports success as a bool, which picks the snackbar message and becomes the
            // method's result.
            var res = param.ToDB(session.pgEngine, session.Username, false);
            if (res)
            {
                Snackbar.Add("Параметры сохранены", Severity.Success);
                Refresh();
            }
            else
            {
                Snackbar.Add("Параметры НЕ сохранены", Severity.Error);
            }
            return res;
        }

        private SadfLogData? currentSadfLogData {  get; set; }
        List<SadfLogData> sadfLogData = new();
        
        public async Task OnSelectSadfLogData(SadfLogData logData)
        {
            currentSadfLogData = logData;
            // A null choice or today's date both fall back to the shared cpudata.svg without
            // running sadf.
            if ((currentSadfLogData == null) || ((currentSadfLogData != null) && (currentSadfLogData.logDate == DateTime.Today)))
            {
                Snackbar.Add("Сегодня", Severity.Info);
                Todays = true;
                svgFileName = "cpudata.svg";
            }
            else
            {
                Todays = false;
                // File name uses only the day of month: a log dated the 7th gives "cpuday7.svg",
                // so the same day in different months shares one file.
                svgFileName = $"cpuday{currentSadfLogData.logDate.Day}.svg";
                cpuMetrics = new Welletec.GARVANEX.Console.Data.CPUMetrics()
                {
                    sadfCommand = $"sadf -g -T {currentSadfLogData.filePath} -O autoscale",
                    svgFile = svgFileName
                };
                var cpuMetricsClient = new Welletec.GARVANEX.Console.Data.CPUMetricsClient(loggerFactory);
                await cpuMetricsClient.GetSVG(cpuMetrics);
            }
            // The path is updated for both branches, so later image loads read the file just
            // chosen or generated.
            svgPath = $"PERFDATA/{svgFileName}";
            Refresh();
        }        

        private async Task ReadSadfLogData()
        {
            string sarLogpath = "/var/log/sysstat";
            if (Directory.Exists(sarLogpath))
            {
                DirectoryInfo logDir = new DirectoryInfo(sarLogpath);
                var files = logDir.GetFiles("sa*");
                if ((files != null) && (files.Count() > 0))
                {
                    foreach (var file in files)
                    {
                        /// sa[dd]
                        try
                        {
                            // Accepts "sa" followed by digits only. The sar text reports named
                            // "sar" plus digits fail the match. A bare "sa" passes the match but
                            // fails the parse below.
                            if (Regex.IsMatch(file.Name, $"^sa\\d*$", RegexOptions.IgnoreCase))
                            {
                                var day = 0;
                                if (int.TryParse(file.Name[2..], out day))
                                {
                                    DateTime? fileDate = null;
                                    try
                                    {
                                        // Example: on the 3rd, "sa05" gives the 5th of this month,
                                        // which is in the future, so it moves to the 5th of last
                                        // month.
                                        fileDate = new DateTime(DateTime.Today.Year, DateTime.Today.Month, day);
                                        if (fileDate > DateTime.Today)
                                        {
                                            fileDate = fileDate.Value.AddMonths(-1);
                                            // AddMonths clamps to the month's last day. "sa30"
                                            // seen in early March becomes late February with a
                                            // different day and is dropped.
                                            if (fileDate.Value.Day != day)
                                                fileDate = null;
                                        }
                                    }
                                    catch (Exception)
                                    {
                                        // Reached when the day does not exist in the current
                                        // month, such as 31 in a 30-day month. It tries the
                                        // previous month, wrapping January back to December of
                                        // last year.
                                        var yr = DateTime.Today.Year;
                                        var mn = DateTime.Today.Month-1;
                                        if (mn == 0)
                                        {
                                            mn = 12;
                                            yr--;
                                        }
                                        try
                                        {
                                            fileDate = new DateTime(yr, mn, day);
                                        }
                                        catch { }
                                    }
                                    if (fileDate != null)
                                    {
                                        sadfLogData.Add(new SadfLogData()
                                        {
                                            logDate = fileDate.Value,
                                            filePath = file.FullName
                                        });
                                    }
                                }
                            }
                        }
                        catch { }
                    }
                }
            }
            if (sadfLogData.Count() == 0)
            {
                // Keeps the list non-empty with a today entry that has no file, so the today path
                // still works.
                sadfLogData.Add(new SadfLogData()
                {
                    logDate = DateTime.Today,
                    filePath = string.Empty
                });
            }
            // Selects today's entry if present; Find yields null when none matches.
            currentSadfLogData = sadfLogData.Find(d => d.logDate == DateTime.Today)!;
        }

    }
}
