/*
 * Collects CPU and memory load figures for the host and sorts stored files by extension.
 * CPUMetricsClient and MemoryMetricsClient each choose a Linux or Windows path through
 * OperatingSystem.IsLinux. They run shell commands or WMI queries, parse the text that comes back,
 * and write the numbers into a caller-owned CPUMetrics or MemoryMetrics object, returning true on
 * success. Failures are recorded on that same object: each message is added to its list, but it is
 * logged only while the error flag is still unset, so a failure that repeats across calls is
 * logged once rather than on every poll. The CPU client can also write an SVG chart into the web
 * root's PERFDATA folder, and StorageItemTypeExtension maps file extensions to StorageItemType
 * values.
 */
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Management;
using System.Threading.Tasks;

namespace Welletec.GARVANEX.Common
{
    /// <summary>
    /// Holds the latest CPU percentages, the settings for the SVG chart and two separate error
    /// states. A caller keeps one instance and passes it on every poll, so the error flags persist
    /// between calls.
    /// </summary>
    public class CPUMetrics
    {
        /// <summary>
        /// Percent of time in user mode. The Windows path sets it to 0, because WMI LoadPercentage
        /// gives only one combined figure.
        /// </summary>
        public double UserCPU;

        public double SystemCPU;

        /// <summary>
        /// Percent idle. On Windows it is derived as 100 minus SystemCPU.
        /// </summary>
        public double IdleCPU;
        
        /// <summary>
        /// Shell command run by the Linux SVG path, with its output redirected into svgFile. The -g
        /// option of sadf makes sysstat emit SVG.
        /// </summary>
        public string sadfCommand = "sadf -g -T -O autoscale";

        /// <summary>
        /// A bare file name that is combined with the PERFDATA folder under the web root.
        /// </summary>
        public string svgFile = "cpudata.svg";

        /// <summary>
        /// Error state of the chart methods. It is kept apart from DataError, so a chart failure
        /// and a reading failure are each logged once on their own.
        /// </summary>
        public FunctionalError SVGError = new FunctionalError();
        
        /// <summary>
        /// Error state of the numeric readings. Its IsError flag decides whether the next failure
        /// gets logged.
        /// </summary>
        public FunctionalError DataError = new FunctionalError();
        
        public CPUMetrics() {           
        }

        /// <summary>
        /// Sets the three percentages directly. Both error states start empty, as with the
        /// parameterless constructor.
        /// </summary>
        public CPUMetrics(double userCPU, double systemCPU, double idleCPU)
        {
            UserCPU = userCPU;
            SystemCPU = systemCPU;
            IdleCPU = idleCPU;
        }

    }

    /// <summary>
    /// Класс описывает методы получения метрик загрузки CPU
    /// </summary>
    public class CPUMetricsClient
    {
        /// <summary>
        /// Computed once in the constructor, and GetMetrics branches on it.
        /// </summary>
        private bool isUnix;

        private readonly ILogger logger;

        public CPUMetricsClient(ILoggerFactory loggerFactory)
        {
            // When loggerFactory is null, the ?. operator leaves logger null.
            logger = loggerFactory?.CreateLogger<CPUMetricsClient>();
            isUnix = IsUnix();
        }

        /// <summary>
        /// Получение метрик загрузки CPU в целочисленном процентном значении
        /// </summary>        
        public async Task<bool> GetMetrics(CPUMetrics metrics )
        {
            // Fills the metrics object in place. The bool only reports whether this reading
            // succeeded.
            bool result = false;
            if (isUnix)
            {
                result = await GetUnixCPUMetrics(metrics);
            }
            else
            {
                result = GetWindowsMetrics(metrics);
            }

            return result;
        }

        /// <summary>
        /// Проверка на то, выполняется ли сервер под ОС Linux
        /// </summary>        
        private bool IsUnix()
        {
            // OperatingSystem.IsLinux is true only on Linux, so macOS and other Unix systems take
            // the Windows branches.
            return OperatingSystem.IsLinux();
        }

        /// <summary>
        /// Получить метрику для Windows системы 
        /// </summary>
        private bool GetWindowsMetrics(CPUMetrics metrics)
        {
            string step = "start";
            string error = string.Empty;
            
            try
            {
                // Clears only the message list. IsError is kept so the catch below can tell
                // whether an earlier call already logged a failure.
                metrics.DataError.Clear();
                metrics.UserCPU = 0;
                metrics.SystemCPU = 0;
                // Defaults that stay in place if the query throws part-way: zero load and full
                // idle.
                metrics.IdleCPU = 100;

                List<long> cpu = new List<long>();
                // The WMI query returns one Win32_Processor object per processor, each with its
                // own LoadPercentage.
                WqlObjectQuery wmiQuery = new WqlObjectQuery("select * from Win32_Processor");
                ManagementObjectSearcher searcher = new ManagementObjectSearcher(wmiQuery);
                foreach (ManagementObject mo in searcher.Get())
                {
                    // Convert.ToInt64 turns a null LoadPercentage into 0.
                    cpu.Add(Convert.ToInt64(mo["LoadPercentage"]));
                }
                metrics.UserCPU = Convert.ToDouble(0);
                // Averages the loads over all processors. For example, loads of 30 and 50 give
                // SystemCPU 40 and IdleCPU 60. If no processor is returned, Average throws
                // InvalidOperationException and the catch records it.
                metrics.SystemCPU = Convert.ToDouble(cpu.Average());
                metrics.IdleCPU = 100 - metrics.SystemCPU;
                // Reset clears both the flag and the list, so the next failure will be logged
                // again.
                metrics.DataError.Reset();
                return true;
            }
            catch (Exception ex)
            {
                string exception = $"Ошибка при выполнении процедуры получения метрик CPU. {ex.Message} step {step}";
                // Only the first failure of a run is logged with its stack trace. Add then sets
                // IsError, so later failures are only listed.
                if (!metrics.DataError.IsError)
                {
                    CommonData.LogErrorPlus(exception + " \n " + ex.StackTrace);
                }
                metrics.DataError.Add(exception);
            }
            return false;
        }

        /// <summary>       
        /// Получить метрику для Unix системы 
        /// </summary>
        private async Task<bool> GetUnixCPUMetrics(CPUMetrics metrics)
        {
            string step = "start";
            string error = string.Empty;

            try
            {                
                // Clears only this call's messages. IsError survives so that a failure repeating
                // on the next poll is not logged again.
                metrics.DataError.Clear();

                // step names the stage reached and is placed into the error text, so a logged
                // failure shows where it stopped.
                step = "GetOrdinaryProcess  /bin/bash -c \"mpstat\"";
                string command = "mpstat";

                (int, string) commandResult = await OrdinaryProcess.ExecuteAsync("GetUnixCPUMetrics", "bash", "-c \"mpstat\"", (true, true));

                // Null output is treated as empty, so the checks below and the error message still
                // work.
                string output = commandResult.Item2 ?? "";
                string rpt = "";

                // Item1 is read as the exit code. A non-zero code or empty output falls through to
                // the error below.
                if (commandResult.Item1 == 0 && !string.IsNullOrEmpty(output))
                {

                    step = "Parse output " + output;
                    string[] lines = output.SplitIntoLines();

                    // mpstat prints header lines first, and the figures are taken from the third
                    // line, lines[2].
                    if (lines.Count() > 2)
                    {
                        step = "Parse lines[2] " + lines[2];
                        // Splitting on spaces and dropping empty entries gives one token per
                        // column, whatever the padding.
                        string[] cpuData = lines[2].Split(" ", StringSplitOptions.RemoveEmptyEntries);
                        if (cpuData.Count() > 0)
                        {
                            for (int i = 0; i < cpuData.Count(); i++)
                            {
                                rpt += $"cpu[{i}] = {cpuData[i]}; ";
                            }
                            // Tokens 2, 4 and 11 are read as user, system and idle. A row with
                            // fewer than 12 tokens, or a token double.Parse cannot read under the
                            // current culture, throws; the catch then logs the step text, which
                            // holds that row.
                            metrics.UserCPU = double.Parse(cpuData[2]);
                            metrics.SystemCPU = double.Parse(cpuData[4]);
                            metrics.IdleCPU = double.Parse(cpuData[11]);                            
                            // A successful reading clears the flag and list, which re-arms logging
                            // for the next failure.
                            metrics.DataError.Reset();
                            return true;
                        }
                    }
                }
         
                // Reached when the command failed, gave no output, or had too few lines or an
                // empty data row. The message points to the sysstat package.
                error = $"Ошибка при выполнении процедуры получения метрик CPU. Не выполнена команда {command}. ExitCode {commandResult.Item1} " +
                        $"Output <{output}>. " + "Проверьте установку пакета sysstat.";

                if (!metrics.DataError.IsError)
                {
                    CommonData.LogErrorPlus(error);                    
                }
                metrics.DataError.Add(error);

                return false;
             
            }
            catch (Exception ex)
            {
                // Exceptions from starting the process or parsing its output end up here, and step
                // shows which stage failed.
                error = $"Ошибка при выполнении процедуры получения метрик CPU. {ex.Message} step {step}";
                if (!metrics.DataError.IsError)
                {                    
                    CommonData.LogErrorPlus(error + " \n " + ex.StackTrace);
                }
                metrics.DataError.Add(error);
            }
            return false;
        }

        /// <summary>
        /// Получить данные о метриках CPU в формате SVG
        /// </summary>        
        public async Task<bool> GetSVG(CPUMetrics metrics)
        {
            bool result = false;
            // Dispatches by platform as GetMetrics does. The chart file is the real result, and
            // the bool only reports success.
            if (IsUnix()) result = await GetUnixCPUSVG(metrics); else  result = await GetWinCPUSVG(metrics);
            return result;
        }

        /// <summary>
        /// Получить данные о метриках CPU в формате SVG в Windows
        /// </summary>        
        private async Task<bool> GetWinCPUSVG(CPUMetrics metrics)
        {
            string step = "start";
            string error = "";
           
            try
            {
                // CreateCombinePath returns the folder path and an error text. An empty path means
                // the folder could not be made, and both texts are logged once.
                step = "CREATE wwwroot/PERFDATA folder";
                (string wwwfolderPath, string errMsg) = await CommonFunc.CreateCombinePath(CommonData.WebRootPath, "PERFDATA");

                if (string.IsNullOrEmpty(wwwfolderPath))
                {
                    error = $"Ошибка при выполнении процедуры получения метрик CPU в формате SVG. Не удалось создать папку wwwroot/PERFDATA";
                    if (!metrics.SVGError.IsError)
                    {                        
                        CommonData.LogErrorPlus(error);
                        CommonData.LogErrorPlus(errMsg);
                    }
                    metrics.SVGError.Add(error);
                    return false;
                }

                // In development mode, a prepared chart is copied from a fixed network share into
                // PERFDATA under svgFile. The method returns true even when the share file is
                // missing. Outside development mode, control reaches the final return false.
                if (CommonData.Development)
                {
                    step = "Copy source svg TO wwwroot/PERFDATA ";                
                    string destinationFilePath = @"\\host.example\LocalInstallStorage\img\cpudata.svg";
                    if (File.Exists(destinationFilePath))
                    {
                        string sourcefilePath = Path.Combine(wwwfolderPath, metrics.svgFile);
                        // Passing overwrite true replaces any chart left by an earlier copy.
                        File.Copy(destinationFilePath, sourcefilePath, true);
                    }

                    return true;
                }
            }
            catch (Exception ex)
            {
                error = $"GetWinCPUSVG error(step {step}): {ex.Message}";
                // Same log-once rule as the other methods, keyed on SVGError.IsError.
                if (!metrics.SVGError.IsError) CommonData.LogErrorPlus(error);
                metrics.SVGError.Add(error);
            }
            return false;
        }

        /// <summary>
        /// Получить данные о метриках CPU в формате SVG в Unix
        /// </summary>        
        private async Task<bool> GetUnixCPUSVG(CPUMetrics metrics)
        {
            string step = "start";
            string error = "";            
            try
            {
                // Clears only the message list, keeping IsError for the log-once check.
                metrics.SVGError.Clear();
                step = "CREATE wwwroot/PERFDATA folder";
                (string wwwfolderPath, string errMsg) = await CommonFunc.CreateCombinePath(CommonData.WebRootPath, "PERFDATA");
 
                if (string.IsNullOrEmpty(wwwfolderPath))
                {                    
                    error = $"Ошибка при выполнении процедуры получения метрик CPU в формате SVG. Не удалось создать папку wwwroot/PERFDATA";
                    if (!metrics.SVGError.IsError)
                    {
                        CommonData.LogErrorPlus(error);
                        CommonData.LogErrorPlus(errMsg);
                    }
                    metrics.SVGError.Add(error);
                    return false;
                }

                // Absolute path where sadf's redirected output lands, and the file that the
                // success check inspects.
                string dataFile = Path.Combine(wwwfolderPath, metrics.svgFile);                
                // Wraps the path in single quotes for bash and turns each embedded quote into '\''
                // (close, escaped quote, reopen). For example, /w/a'b.svg becomes '/w/a'\''b.svg'.
                string quotedDataFile = "'" + dataFile.Replace("'", "'\\''") + "'";
                // The redirect makes bash write the SVG into the file, so the process output
                // itself is not parsed.
                string command = $"{ metrics.sadfCommand } > { quotedDataFile}";
                step = "GetOrdinaryProcess  /bin/bash - c \"" + command + "\"";
                (int, string) commandResult = await OrdinaryProcess.ExecuteAsync("GetUnixCPUSVG", "bash", "-c \"" + command + "\"");

                string output = commandResult.Item2 ?? "";

                // Success needs exit code 0, an existing non-empty file and a write time less than
                // 5 seconds ago. This way a chart left from an earlier run is not taken as fresh
                // output.
                if (commandResult.Item1 == 0 && File.Exists(dataFile) && new FileInfo(dataFile).Length > 0 && DateTime.Now.Subtract(File.GetLastWriteTime(dataFile)).TotalSeconds < 5)
                {
                    metrics.SVGError.Reset();
                    return true;
                }
                // The error text includes the full command, so a wrong path or a missing sadf can
                // be seen in the log.
                error = $"Ошибка при выполнении процедуры получения метрик CPU в формате SVG({command}). ExitCode {commandResult.Item1} " +
                        $"Проверьте установку пакета sysstat.";

                if (!metrics.SVGError.IsError) CommonData.LogErrorPlus(error);
                metrics.SVGError.Add(error);
                return false;               
            }
            catch (Exception ex)
            {
                // The step text tells whether the folder creation, the process run or the file
                // checks threw.
                error = $"Ошибка при выполнении процедуры получения метрик CPU в формате SVG. {ex.Message}, step {step}";
                if (!metrics.SVGError.IsError)
                {
                    CommonData.LogErrorPlus(error);
                    CommonData.LogErrorPlus($"Stack: {ex.StackTrace}");
                }
                metrics.SVGError.Add(error);
            }
            return false;
        }        
    }

    /// <summary>
    /// Memory figures for one host. It keeps its own flag and string list instead of a
    /// FunctionalError, but follows the same log-once rule.
    /// </summary>
    public class MemoryMetrics
    {
        /// <summary>
        /// Set when a failure is first logged and cleared by any successful reading.
        /// </summary>
        public bool MemoryMetricsError { get; set; } = false;

        /// <summary>
        /// Holds the messages of the latest call only, because each reading clears it first.
        /// </summary>
        public List<string> MemoryMetricsErrors = new List<string>();

        /// <summary>
        /// In MB on the Windows and free -m paths. On the /proc/meminfo path it stays in the kB
        /// that the file reports.
        /// </summary>
        public double Total;

        public double Used;

        public double Free;

        public MemoryMetrics()
        {
        }        
    }

    public class MemoryMetricsClient
    {

        /// <summary>
        /// Computed once in the constructor, and GetMetrics branches on it.
        /// </summary>
        private bool isUnix;

        /// <summary>
        /// Метод получения метрик загрузки памяти:
        /// - 0 - получение значений метрик загрузки памяти путём чтения информации из файла /proc/meminfo (используется команда bash для чтения файла)
        /// - 1 - получение значений метрик загрузки памяти запуском операционной команды free -m)
        /// </summary>
        public int Method { get; set; } = 0;

        private ILogger logger;
        private string logFilePath = string.Empty;

        public MemoryMetricsClient(ILoggerFactory loggerFactory)
        {
            logger = loggerFactory?.CreateLogger<MemoryMetricsClient>();
            isUnix = IsUnix();
           
        }

        /// <summary>
        /// Получение метрик памяти
        /// </summary>        
        public async Task<bool> GetMetrics(MemoryMetrics metrics)
        {
            bool result = false;
            if (isUnix)
            {
                result = await GetUnixMetrics(metrics);
            }
            else
            {
                result = await GetWindowsMetrics(metrics);
            }

            return result;
        }
        /// <summary>
        /// Проверка на то, выполняется ли сервер под ОС Linux
        /// </summary>        
        private bool IsUnix()
        {
            return OperatingSystem.IsLinux();
        }

        /// <summary>
        /// Получить метрику для Windows системы 
        /// </summary>
        private async Task<bool> GetWindowsMetrics(MemoryMetrics metrics)
        {
            string error = "";            
            try
            {
                // Clears this call's messages and leaves MemoryMetricsError for the log-once
                // check.
                metrics.MemoryMetricsErrors.Clear();

                // With /Value, wmic prints Name=Value pairs instead of a table.
                string command = "OS get FreePhysicalMemory,TotalVisibleMemorySize /Value";
                (int, string) commandResult = await OrdinaryProcess.ExecuteAsync("GetWindowsMetrics", "wmic", command);

                string output = commandResult.Item2;

                // A non-zero exit code or empty output skips parsing and goes to the error text
                // below.
                if (commandResult.Item1 == 0 && !string.IsNullOrEmpty(output))
                {
                    // Trim removes the leading and trailing blank lines, so the first pair lands
                    // in lines[0].
                    string[] lines = output.Trim().SplitIntoLines();

                    if (lines.Count() > 0)
                    {
                        // Free memory is read from the first line and total from the second,
                        // taking the part right of '='. If only one line is present, lines[1]
                        // throws and the catch records it.
                        string[] freeMemoryParts = lines[0].Split("=", StringSplitOptions.RemoveEmptyEntries);
                        string[] totalMemoryParts = lines[1].Split("=", StringSplitOptions.RemoveEmptyEntries);

                        // WMI reports kilobytes, and dividing by 1024 and rounding gives MB. For
                        // example, 16318464 becomes 15936 and free 9338880 becomes 9120, which
                        // leaves Used at 6816.
                        metrics.Total = Math.Round(double.Parse(totalMemoryParts[1]) / 1024);
                        metrics.Free = Math.Round(double.Parse(freeMemoryParts[1]) / 1024);
                        metrics.Used = metrics.Total - metrics.Free;
                        metrics.MemoryMetricsError = false;
                        return true;                        
                    }                    

                }

                error = $"Не удается получить значения метрик загрузки памяти. Не выполнена команда wmic OS get FreePhysicalMemory,TotalVisibleMemorySize / Value. " + $"\nExitCode {commandResult.Item1} " +
                        $"Output <{output}>";
                metrics.MemoryMetricsErrors.Add(error);

                // Only the first failure in a row is logged, and the flag set here stops later
                // repeats.
                if (!metrics.MemoryMetricsError)
                {
                    metrics.MemoryMetricsError = true;
                    CommonData.LogErrorPlus(error);                    
                }
            }
            catch (Exception ex)
            {
                // Parse errors and a missing wmic both end here, with the same log-once handling.
                error = "Ошибка в процедуре получения значений метрик загрузки памяти. GetWindowsMetrics error: " + ex.Message;
                metrics.MemoryMetricsErrors.Add(error);

                if (!metrics.MemoryMetricsError)
                {
                    metrics.MemoryMetricsError = true; 
                    CommonData.LogErrorPlus(error);                    
                }
            }
            return false;
        }

        /// <summary>       
        /// Получить метрику для Unix системы 
        /// </summary>
        private async Task<bool> GetUnixMetrics(MemoryMetrics metrics)
        {
            string step = "GetUnixMetrics start";
            string error = "";
            
            try
            {
                metrics.MemoryMetricsErrors.Clear();
                // Method 0 reads /proc/meminfo, and any other value runs free -m.
                if (Method == 0)
                {
                    double memTotal = 0; double memFree = 0;
                    // Two alternative command pairs, where element 0 of each pair prints MemTotal
                    // and element 1 prints MemFree. Row 0 uses grep -P with \K to print only the
                    // digits. Row 1 uses cat with basic grep for systems where -P is not
                    // available.
                    string[][] command = {new string []
                        { "grep -Po 'MemTotal: *\\K[0-9]+' /proc/meminfo", 
                         "grep -Po 'MemFree: *\\K[0-9]+' /proc/meminfo" },
                        new string []
                        { "cat /proc/meminfo | grep -i 'memtotal' | grep -o '[[:digit:]]*'", 
                         "cat /proc/meminfo | grep -i 'MemFree' | grep -o '[[:digit:]]*'" }
                    };
                    
                    // Row 1 is tried only when row 0 left either value at zero.
                    for (int i = 0; i < 2; i++)
                    {
                        for (int j = 0; j < 2; j++)
                        {
                            step = "GetOrdinaryProcess  /bin/bash - c \"" + command[i][j] + "\"";
                            (int, string) commandResult = await OrdinaryProcess.ExecuteAsync("GetUnixMetrics", "/bin/bash", "-c \"" + command[i][j] + "\"", (false, false));

                            string output = commandResult.Item2;

                            if (commandResult.Item1 == 0 && !string.IsNullOrEmpty(output))
                            {
                                step = "TryParse.ToDouble " + output + " ";
                                // A TryParse failure is written to the console and leaves the
                                // value at 0, which then counts as missing.
                                if (double.TryParse(output, out double memory))
                                {
                                    if (j == 0) { memTotal = memory; } else { memFree = memory; }
                                }
                                else
                                {
                                    Console.WriteLine("Cannot parse " + output + " to double");
                                }
                            }
                        }
                        // Stops once both values are read. Otherwise the next row runs and
                        // overwrites whatever it manages to read.
                        if (memTotal > 0 && memFree > 0)
                        {
                            break;
                        }
                    }

                    // These are assigned even on failure, so the caller sees zeros or partial
                    // values along with the error flag.
                    metrics.Free= memFree;
                    metrics.Total = memTotal;
                    // Stays in kB. For example, MemTotal 16318464 and MemFree 9338880 give Used
                    // 6979584.
                    metrics.Used = memTotal - memFree;

                    if (memTotal > 0 && memFree > 0)
                    {
                        metrics.MemoryMetricsError = false;
                        return true;
                    }


                    // Reached only after both command rows failed to give a positive total and
                    // free.
                    error = "Не удается получить значения метрик загрузки памяти (чтение /proc/meminfo ) ";
                    metrics.MemoryMetricsErrors.Add(error);
                    if (!metrics.MemoryMetricsError)
                    {
                        metrics.MemoryMetricsError = true;
                        CommonData.LogErrorPlus(error);
                    }
                }
                else
                {
                    string command = "free -m";
                    step = "GetOrdinaryProcess  /bin/bash - c \"" + command + "\"";
                    (int, string) commandResult = await OrdinaryProcess.ExecuteAsync("GetUnixMetrics", "/bin/bash", "-c \"" + command + "\"");

                    string output = commandResult.Item2;

                    if (commandResult.Item1 == 0 && !string.IsNullOrEmpty(output))
                    {
                        step = "Parse output " + output;
                        string[] lines = output.SplitIntoLines();
                        // The Mem: row must exist at index 1, below the header line.
                        if (lines.Count() > 1)
                        {
                            step = "Parse output line[1] " + lines[1];
                            // The second line of free -m is 'Mem: total used free shared
                            // buff/cache available'. Total is read from the total column, so
                            // 'Mem: 15936 4210 9120 ...' gives Total 15936.
                            string[] memory = lines[1].Split(" ", StringSplitOptions.RemoveEmptyEntries);
                            // Used and free come from columns 2 and 3. With 'Mem: 15936 4210 9120
                            // ...', Used is 4210 and Free is 9120, so Used plus Free need not
                            // equal Total.
                            metrics.Used = double.Parse(memory[2]);
                            metrics.Free = double.Parse(memory[3]);   

                            metrics.Total = double.Parse(memory[1]);

                            metrics.MemoryMetricsError = false;

                            return true;
                        }
                    }                    

                    // A bad exit code, empty output or a missing Mem: row all lead here.
                    error = $"Не удается получить значения метрик загрузки памяти (команда {command}). ExitCode {commandResult.Item1} " +
                        $"Output <{commandResult.Item2}> ";
                    metrics.MemoryMetricsErrors.Add(error);
                    if (!metrics.MemoryMetricsError)
                    {
                        metrics.MemoryMetricsError = true;
                        CommonData.LogErrorPlus(error);
                    }
                                        
                }
            }
            catch (Exception ex)
            {
                // Exceptions from the process calls or from double.Parse end here, with the step
                // text and a stack trace logged once.
                error = $"Ошибка при выполнении процедуры получения метрик загрузки памяти {ex.Message} step {step}";
                metrics.MemoryMetricsErrors.Add(error);
                if (!metrics.MemoryMetricsError)
                {
                    metrics.MemoryMetricsError = true;
                    CommonData.LogErrorPlus(error + " \n " + ex.StackTrace);
                }
            }
            return false;
        }
    }

    /// <summary>
    /// Класс описывает расширения для определения по типу данных
    /// </summary>
    public static class StorageItemTypeExtension
    {
        /// <summary>
        /// Метод проверяет, является ли тип исполняемым файлом
        /// </summary>
        /// <param name="type">Тип файла</param>        
        public static bool IsScript(this StorageItemType type)
        {
            // True only for PS1, BAT, CMD, VBS and SH. Installer, patch, registry and other types
            // give false.
            switch (type)
            {
                case StorageItemType.PS1:
                case StorageItemType.BAT:
                case StorageItemType.CMD:
                case StorageItemType.VBS:
                case StorageItemType.SH:
                    return true;

                default:
                    return false;
            }
        }

        /// <summary>
        /// Вернуть принадлежность файла к классу StorageItemType
        /// </summary>        
        /// <param name="filePath">Путь к файлу</param>
        public static StorageItemType Get(string filePath)
        {
            // Path.GetExtension keeps the dot, and Trim removes it, so 'run.sh' gives 'sh'. The
            // switch is case-sensitive, so 'RUN.SH' falls to OTHER. A name without an extension
            // gives an empty string and maps to EMPTY.
            string extension = Path.GetExtension(filePath).Trim('.');
            switch (extension)
            {
                case "cmd": return StorageItemType.CMD;
                case "bat": return StorageItemType.BAT;
                // Both the bash and sh extensions map to SH.
                case "bash":
                case "sh": return StorageItemType.SH;
                case "msi": return StorageItemType.MSI;
                case "msp": return StorageItemType.MSP;
                case "reg": return StorageItemType.REG;
                case "ps1": return StorageItemType.PS1;
                case "vbs": return StorageItemType.VBS;
                case "mst": return StorageItemType.MST;
                case "scn": return StorageItemType.SCN;
                case "service": return StorageItemType.SERVICE;
                case "": return StorageItemType.EMPTY;
                default: return StorageItemType.OTHER;
            }
        }
    }
}
