/*
 * Shows a table of running processes whose names match this product or postgres, on the
 * /console/processes page. On first load it runs an OS-specific query: PowerShell get-process on
 * Windows, and ps piped through grep elsewhere. The query output comes back through a callback
 * that parses it into OurProcInfo records and appends them to procList, which the hand-built
 * MudTable renders. The procInfo field holds the record currently being filled and is shared by
 * the callbacks and parsers. Cols must be set before any ps query, because it both builds the ps
 * column list and slices each output line.
 */
using Welletec.GARVANEX.Common;
using Welletec.GARVANEX.Console.ConsoleCommon;
using Welletec.GARVANEX.Console.Data;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Logging;
using MudBlazor;
using System.ComponentModel;
using System.Globalization;

namespace Welletec.GARVANEX.Console.Components
{
    /// <summary>
    /// The component is reachable at this route; rendering happens only through BuildRenderTree
    /// below.
    /// </summary>
    [Route("/console/processes")]
    public class OurProcesses : ComponentPlus
    {
        #region OurProcInfo
        /// <summary>
        /// One table row. Nullable members stay null when the source in use does not report them;
        /// for example, ExitCode and Responding are filled only from PowerShell output.
        /// </summary>
        public class OurProcInfo
        {
            public int Id { get; set; }
            public string Name { get; set; } = string.Empty;
            /// <summary>
            /// Stays Undefined unless a ps stat column is parsed; State holds the matching
            /// Description text.
            /// </summary>
            public PROCESS_STATE_CODE StateCode { get; set; } = PROCESS_STATE_CODE.Undefined;
            public string State { get; set; } = string.Empty;
            public string Username { get; set; } = string.Empty;
            public DateTime? StartTime { get; set; } = null;
            public string Command { get; set; } = string.Empty;

            /// <summary>
            /// On the ps path these hold rss and vsz converted from kilobytes to bytes; on Windows
            /// they hold the byte counts PowerShell reports.
            /// </summary>
            public long? PrivateMemorySize64 { get; set; } = null;
            public long? VirtualMemorySize64 { get; set; } = null;
            public double? CpuPercent { get; set; } = null;
            public double? MemPercent { get; set; } = null;
            public bool? HasExited { get; set; } = null;
            public int? ExitCode { get; set; } = null;
            public double? TotalProcessorTime { get; set; } = null;
            public bool? Responding { get; set; } = null;
        }

        /// <summary>
        /// состояния процесса в терминах ps
        /// </summary>
        public enum PROCESS_STATE_CODE
        {
            /// <summary>
            /// Member names are the single STAT letters ps prints, and ParsePsOutput matches them
            /// by name. The Description text becomes OurProcInfo.State. Undefined (0) is also what
            /// List.Find returns when no letter matches.
            /// </summary>
            [Description("undefined")]
            Undefined = 0,
            /// <summary>
            /// uninterruptible sleep (usually IO)
            /// </summary>
            [Description("uninterruptible sleep")]
            D = 1,
            /// <summary>
            /// running or runnable (on run queue)
            /// </summary>
            [Description("running")]
            R = 2,
            /// <summary>
            /// interruptible sleep (waiting for an event to complete)
            /// </summary>
            [Description("interruptible sleep")]
            S = 3,
            /// <summary>
            /// stopped by job control signal
            /// </summary>
            [Description("stopped")]
            T = 4,
            /// <summary>
            ///  paging (not valid since the 2.6.xx kernel)
            /// </summary>
            [Description("paging")]
            W = 5,
            /// <summary>
            /// dead (should never be seen)
            /// </summary>
            [Description("dead")]
            X = 5,
            /// <summary>
            /// defunct ("zombie") process, terminated but not reaped by its parent
            /// </summary>
            [Description("zombie")]
            Z = 7
        }
        #endregion

        /// <summary>
        /// Nine titles: eight for the data cells RenderRow adds in the same order, and an empty one
        /// over the close-button column.
        /// </summary>
        private static readonly string[] HeaderTitles =
            ["ID", "ProcName", "Command", "User", "Start", "Memory", "Virtual Memory", "CPU%", ""];

        /// <summary>
        /// Accumulates rows from every query in OnInitializedAsync; the table renders this list
        /// directly.
        /// </summary>
        private List<OurProcInfo> procList = new List<OurProcInfo>();
        /// <summary>
        /// The record the output callbacks are filling right now. It is reset to null before each
        /// query so that the first parsed line opens a new record.
        /// </summary>
        private OurProcInfo? procInfo { get; set; } = null;
        /// <summary>
        /// Name and width pairs for the ps columns, set in OnInitializedAsync.
        /// </summary>
        private Common.OutCols Cols;

        #region layout

        /// <summary>
        /// Builds the MudTable by hand. RowTemplate adapts MudTable's per-item fragment to
        /// RenderRow, passing the row's builder first. Breakpoint.None keeps the table layout at
        /// every width.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MudTable<OurProcInfo>>(0);
            builder.AddComponentParameter(1, "Items", procList);
            builder.AddComponentParameter(2, "Dense", true);
            builder.AddComponentParameter(3, "Hover", true);
            builder.AddComponentParameter(4, "Bordered", true);
            builder.AddComponentParameter(5, "Striped", false);
            builder.AddComponentParameter(6, "FixedHeader", true);
            builder.AddComponentParameter(7, "Height", "100%");
            builder.AddComponentParameter(8, "Style", "width:100%;");
            builder.AddComponentParameter(9, "Breakpoint", Breakpoint.None);
            builder.AddComponentParameter(10, "Elevation", 1);
            builder.AddAttribute(11, "HeaderContent", (RenderFragment)RenderHeader);
            builder.AddAttribute(12, "RowTemplate", (RenderFragment<OurProcInfo>)(info => row => RenderRow(row, info)));
            builder.CloseComponent();
        }

        private void RenderHeader(RenderTreeBuilder builder)
        {
            foreach (string title in HeaderTitles)
            {
                builder.OpenComponent<MudTh>(0);
                builder.AddComponentParameter(1, "Class", "clm-row-small");
                if (!string.IsNullOrEmpty(title))
                {
                    // An empty title gets no ChildContent, so the last header cell stays blank.
                    builder.AddAttribute(2, "ChildContent", (RenderFragment)(content => content.AddContent(0, title)));
                }
                builder.CloseComponent();
            }
        }

        /// <summary>
        /// Adds cells in HeaderTitles order. Missing memory values show as the BytesTo formatting
        /// of 0, and a missing start time shows as an empty string.
        /// </summary>
        private void RenderRow(RenderTreeBuilder builder, OurProcInfo info)
        {
            AddCell(builder, info.Id);
            AddCell(builder, info.Name);
            AddCell(builder, info.Command);
            AddCell(builder, info.Username);
            AddCell(builder, info.StartTime?.ToString("MM-dd HH:mm") ?? "");
            AddCell(builder, CommonFunc.BytesTo(info.PrivateMemorySize64.GetValueOrDefault()));
            AddCell(builder, CommonFunc.BytesTo(info.VirtualMemorySize64.GetValueOrDefault()));
            AddCell(builder, info.CpuPercent);

            builder.OpenComponent<MudTd>(4);
            builder.AddAttribute(5, "ChildContent", (RenderFragment)(cell =>
            {
                cell.OpenComponent<MudIconButton>(0);
                cell.AddComponentParameter(1, "Icon", Icons.Material.Filled.Close);
                cell.AddComponentParameter(2, "Color", Color.Default);
                cell.AddComponentParameter(3, "Size", Size.Small);
                // Clicking only posts an informational Snackbar message.
                cell.AddComponentParameter(4, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () =>
                {
                    Snackbar.Add("Не работает кнопочка", Severity.Info);
                }));
                cell.CloseComponent();
            }));
            builder.CloseComponent();
        }

        /// <summary>
        /// Takes object so the same helper serves ints, strings and nullable doubles. A null value,
        /// such as an unset CpuPercent, yields an empty cell.
        /// </summary>
        private static void AddCell(RenderTreeBuilder builder, object? value)
        {
            builder.OpenComponent<MudTd>(0);
            builder.AddAttribute(1, "ChildContent", (RenderFragment)(content => content.AddContent(0, value)));
            builder.CloseComponent();
        }

        #endregion

        protected override async Task OnInitializedAsync()
        {
            // The logger may be null when no factory is injected; it is passed on to OutCols as
            // is.
            logger = loggerFactory?.CreateLogger<OurProcesses>();

            // The widths add up to 176 characters. GetPsProcInfo pads each line to that total, and
            // PsProcesses asks ps for each width minus one.
            Cols = new OutCols(logger, new (string name, int width)[] {
                ("pid", 15),
                ("uname", 20),
                ("comm", 30),
                ("%cpu", 8),
                ("%mem", 8),
                ("rss", 15),
                ("vsz", 15),
                ("start", 10),
                ("time", 10),
                ("args", 45) });

            if (OperatingSystem.IsWindows())
            {
                // get-process -name treats * as a wildcard, so this matches any name containing
                // the product name. postgres is an exact name.
                await PowerShellProcesses($"*Welletec.GARVANEX*");
                await PowerShellProcesses($"postgres");
            }
            else
            {
                // These filters are passed to grep, so any line containing the text matches,
                // including matches in the args column.
                await PsProcesses($"Welletec.GARVANEX");
                await PsProcesses($"postgres");
            }

            // Renders once after both queries have added their rows (ComponentPlus renders only
            // through Refresh).
            Refresh();
        }

        #region output callbacks

        /// <summary>
        /// Output callback for the PowerShell query. An "Id" line, or the first line after procInfo
        /// was reset, starts a new record. Each line is then parsed as a "key : value" pair into
        /// the current record.
        /// </summary>
        public void GetPowerShellProcInfo(string output)
        {
            var lines = output.SplitIntoLines();
            foreach (string line in lines)
            {
                if (line.StartsWith("Id") || procInfo == null)
                {
                    procInfo = new OurProcInfo();
                    procList.Add(procInfo);
                }

                ParsePowershellOutput(line, procInfo);
            }
        }

        public void GetPsProcInfo(string output)
        {
            // Split without SplitIntoLines, which squeezes the spaces the fixed-width columns need.
            var lines = output.Split('\n', StringSplitOptions.RemoveEmptyEntries);
            foreach (string line in lines)
            {
                // Each ps line becomes its own record. Lines that yield no positive PID, such as a
                // header line, are not added. ps neither pads nor cuts the last column (args).
                procInfo = new OurProcInfo();
                // Padding to the 176-character total lets Cols.ParseString cut every column even
                // when a short args value leaves the line shorter than that.
                ParsePsOutput(line.PadRight(Cols.Items.Sum(col => col.Width)), procInfo);
                // Records with no positive PID are dropped, e.g. a header line or a line whose pid
                // slice does not parse.
                if (procInfo.Id > 0)
                {
                    procList.Add(procInfo);
                }
            }
        }

        #endregion

        private async Task PowerShellProcesses(string filter)
        {
            // Resolves to WindowsPowerShell\v1.0\powershell.exe under the system folder, e.g.
            // System32, rather than relying on PATH.
            string command = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.System), @"WindowsPowerShell\v1.0\powershell.exe");

            // fl (Format-List) prints one "Name : value" line per property. Id is listed first so
            // its line marks the start of each process's block.
            string args = $@" -ExecutionPolicy Bypass -Command ""get-process -name {filter} | fl Id,ProcessName,HasExited,ExitCode,StartTime,PrivateMemorySize64,VirtualMemorySize64,Responding"" ";

            procInfo = null;
            ProcessQuery processQuery = new ProcessQuery(true);
            // Output lines go to GetPowerShellProcInfo; error text is logged with a "processes: "
            // prefix.
            await processQuery.StartProcess("", command, args, 120, false, (true, true), "", GetPowerShellProcInfo, s => CommonData.LogError("processes: " + s));
        }

        private async Task PsProcesses(string filter)
        {
            string command = "/bin/bash";

            string args = string.Empty;
            // Builds ",pid:15,uname:20,…" from Cols, and Substring(1) then drops the leading
            // comma. The same name:width pairs set the ps column widths and drive Cols.ParseString
            // in ParsePsOutput: ps puts a space after each column, so it is asked for one less.
            foreach (OutCol col in Cols.Items)
                args += $",{col.Name}:{col.Width - 1}";

            // The second grep drops the grep process itself, whose own command line also contains
            // the filter text.
            args = $@"-c ""ps -ax --format {args.Substring(1)} | grep '{filter}' | grep -v grep"" ";

            procInfo = null;
            ProcessQuery processQuery = new ProcessQuery(true);
            await processQuery.StartProcess("", command, args, 120, false, (true, true), "", GetPsProcInfo, s => CommonData.LogError("processes: " + s));
        }

        /// <summary>
        /// Queries WMI for the named process's PercentProcessorTime. On success it parses the last
        /// output line as a double. The result goes to whichever record the procInfo field holds
        /// when the call finishes, not to a record passed in.
        /// </summary>
        private async Task PowerShellPercentProcessorTime(string processName)
        {
            if (procInfo != null)
            {
                string command = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.System), @"WindowsPowerShell\v1.0\powershell.exe");

                // Doubling single quotes keeps the name inside the single-quoted PowerShell string
                // literal, e.g. O'x becomes 'O''x'.
                string safeName = (processName ?? string.Empty).Replace("'", "''");
                string args = $@"(get-wmiobject Win32_PerfFormattedData_PerfProc_Process | Where-Object {{ $_.name -eq '{safeName}' }} | Select-Object -ExpandProperty PercentProcessorTime)][0]";

                (int exitCode, string output) = await OrdinaryProcess.ExecuteAsync("", command, args, (true, true));

                if (exitCode == 0 && !output.Empty())
                {
                    var lines = output.SplitIntoLines();  // вывод может состоять из нескольких строк
                    if (double.TryParse(lines[lines.Count() - 1], out double cpuPerc))
                    {
                        procInfo.CpuPercent = cpuPerc;
                    }
                }
            }
        }

        /// <summary>
        /// парсинг строки вывода команды ps
        /// </summary>
        private void ParsePsOutput(string source, OurProcInfo procInfo)
        {
            // ParseString cuts the padded line into the Cols slices. Empty slices are skipped
            // below, so their fields keep their defaults.
            OutCol[] parsedCols = Cols.ParseString(source);
            foreach (var col in parsedCols)
            {
                if (!col.Value.Empty())
                {
                    switch (col.Name.ToLower())
                    {
                        case "pid":
                            if (int.TryParse(col.Value, out int pid))
                            {
                                procInfo.Id = pid;
                            }
                            break;
                        case "comm":
                            procInfo.Name = col.Value;
                            break;
                        case "args":
                            procInfo.Command = col.Value;
                            break;
                        case "start":
                            // A start value like 09:15:02 is first read as a time today: today's
                            // dd.MM.yy plus the value. If that fails, the value is read with a
                            // month abbreviation, whose names depend on CurrentCulture, plus the
                            // current time of day.
                            string dd = DateTime.Now.ToString("dd.MM.yy") + " " + col.Value;
                            if (DateTime.TryParseExact(dd, "dd.MM.yy HH:mm:ss", CultureInfo.CurrentCulture, DateTimeStyles.None, out DateTime dt))
                            {
                                procInfo.StartTime = dt;
                            }
                            else
                            {  // Apr18
                                dd = col.Value + " " + DateTime.Now.ToString("HH.mm.ss");
                                if (DateTime.TryParseExact(dd, "MMM dd HH.mm.ss", CultureInfo.CurrentCulture, DateTimeStyles.None, out DateTime dt2))
                                {
                                    procInfo.StartTime = dt2;
                                }

                            }
                            break;
                        case "uname":
                            procInfo.Username = col.Value;
                            break;
                        case "rss":
                            if (long.TryParse(col.Value, out long rssSize))
                            {
                                // ps reports rss and vsz in kilobytes, so 2048 becomes 2,097,152
                                // bytes.
                                procInfo.PrivateMemorySize64 = rssSize * 1024;
                            }
                            break;
                        case "vsz":
                            if (long.TryParse(col.Value, out long vszSize))
                            {
                                procInfo.VirtualMemorySize64 = vszSize * 1024;
                            }
                            break;
                        case "stat":
                            // Only the first STAT letter counts, e.g. "Ss" gives "S", which maps
                            // to interruptible sleep. A letter with no enum member maps to
                            // Undefined.
                            string col1 = col.Value.Substring(0, 1).ToUpper();
                            procInfo.StateCode = EnumUtil.GetValues<PROCESS_STATE_CODE>().ToList().Find(code => code.ToName() == col1);
                            procInfo.State = EnumUtil.GetEnumDescription(procInfo.StateCode);
                            break;
                        case "%cpu":
                            // Rounded to one decimal, e.g. 12.345 gives 12.3.
                            if (double.TryParse(col.Value, out double cpuPerc))
                                procInfo.CpuPercent = Math.Round(cpuPerc, 1);
                            break;
                        case "%mem":
                            if (double.TryParse(col.Value, out double memPerc))
                                procInfo.MemPercent = Math.Round(memPerc, 1);
                            break;
                    }
                }
            }
            // Sets State even when no stat column was parsed, giving the description of Undefined
            // in that case.
            procInfo.State = EnumUtil.GetEnumDescription(procInfo.StateCode);
        }

        private async void ParsePowershellOutput(string source, OurProcInfo procInfo)
        {
            DateTime dt = default;
            int colonIdx = source.IndexOf(':');
            if (colonIdx < 0)
            {
                return;
            }
            // Splitting at the first colon only keeps values that contain colons, such as times of
            // day in StartTime, whole.
            string[] keyValuePair = [source[..colonIdx], source[(colonIdx + 1)..source.Length]];

            string value = keyValuePair[1].Trim(new char[] { '\r', '\n', '\t', ' ' });
            string key = keyValuePair[0].Trim(new char[] { '\r', '\n', '\t', ' ' });

            switch (key)
            {
                case "Id":
                    if (int.TryParse(value, out int iPid))
                    {
                        procInfo.Id = iPid;
                    }
                    break;
                case "ProcessName":
                    procInfo.Name = value;
                    // The process name is available at this point, so its CPU percentage is looked
                    // up now.
                    await PowerShellPercentProcessorTime(procInfo.Name);
                    break;
                case "StartTime":
                    // Parsed with the current culture's date format; empty or unparsable values
                    // leave StartTime null.
                    if (!value.Empty() && DateTime.TryParse(value, out dt))
                    {
                        procInfo.StartTime = dt;
                    }
                    break;
                case "HasExited":
                    bool ret;
                    if (bool.TryParse(value, out ret))
                    {
                        procInfo.HasExited = ret;
                    }
                    break;
                case "PrivateMemorySize64":
                    long lPrivateMemmSize;
                    if (long.TryParse(value, out lPrivateMemmSize))
                    {
                        procInfo.PrivateMemorySize64 = lPrivateMemmSize;
                    }
                    break;
                case "VirtualMemorySize64":
                    long lVirtMemmSize;
                    if (long.TryParse(value, out lVirtMemmSize))
                    {
                        procInfo.VirtualMemorySize64 = lVirtMemmSize;
                    }
                    break;
                case "ExitCode":
                    int iExitCode;
                    if (int.TryParse(value, out iExitCode))
                    {
                        procInfo.ExitCode = iExitCode;
                    }
                    break;
                case "Responding":
                    bool resp;
                    if (bool.TryParse(value, out resp))
                    {
                        procInfo.Responding = resp;
                    }
                    break;
                default:
                    break;
            }
        }
    }
}
