/*
 * Collects process details for processes matching Welletec.GARVANEX: on Linux through bash, ps,
 * grep, awk and mpstat, and on Windows through System.Diagnostics.Process and performance
 * counters. Each listing returns ProcInfo records with pid, name, memory sizes, the process CPU
 * percent and whole-machine CPU percent, and skips or logs whatever cannot be read. Smaller
 * helpers answer whether a process exists or list its pids. ShellSafe filters every process name
 * before it is put into a shell or PowerShell command.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using System.Linq;

namespace Welletec.GARVANEX.Common
{
    public static class WelletecGARVANEXProcess
    {

        static async Task TasklistProcesses(string filter)
        {
            string command = "tasklist";
            string arguments = "/fo /fi \"SERVICES eq Welletec-GARVANEX*\"";
            var (exitCode, output) = await OrdinaryProcess.ExecuteAsync("", command, "-c \"" + arguments + "\"");
            if (exitCode == 0)
            {
                if (!output.Empty())
                    return;
            }

            return;
        }

        /// <summary>
        /// The awk step prints pid, %CPU, RSS, VSZ and the command followed by up to four
        /// arguments, and those are the columns read below. A failed or empty command is logged
        /// with the optional source and gives an empty list.
        /// </summary>
        public static async Task<List<ProcInfo>> PsProcesses(ILogger logger, string source = "")
        {
            List<ProcInfo> procResult = new List<ProcInfo>();
            string command = "/bin/bash";
            string arguments = "ps aux | grep -i 'welletec.garvanex' | awk '{print $2,$3,$6,$5,$11,$12,$13,$14,$15}'";
            var (exitCode, output) = await OrdinaryProcess.ExecuteAsync("", command, "-c \"" + arguments + "\"");

            if (exitCode == 0 && !output.Empty())
            {
                try
                {
                    foreach (string line in output.SplitIntoLines())
                    {
                        // RemoveEmptyEntries collapses the runs of spaces between columns, so the
                        // index of each column stays fixed.
                        string[] lineparts = line.Split(" ", StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries);

                        // Only rows whose command ends in "dotnet" are kept, which also drops the
                        // grep process's own row.
                        if (lineparts.Length >= 5 && lineparts[4].EndsWith("dotnet"))
                        {
                            ProcInfo procInfo = new ProcInfo();
                            if (int.TryParse(lineparts[0], out var Id))
                                procInfo.Id = Id;
                            if (double.TryParse(lineparts[1], out var cpuUsage))
                                procInfo.CpuPercent = (int)double.Round(cpuUsage);
                            // ps reports RSS and VSZ in KiB, hence the multiply by 1024: an RSS of
                            // 20480 gives 20971520 bytes.
                            if (long.TryParse(lineparts[2], out var privMem))
                                procInfo.PrivateMemorySize64 = privMem * 1024;
                            if (long.TryParse(lineparts[3], out var virtMem))
                                procInfo.VirtualMemorySize64 = virtMem * 1024;
                            procInfo.Name = lineparts[4];
                            // The name falls back to the command; an argument containing
                            // Welletec.GARVANEX replaces it with its last path segment minus ".dll", so
                            // /opt/x/Welletec.GARVANEX.Api.dll gives Welletec.GARVANEX.Api. A later matching
                            // argument overwrites an earlier one.
                            for (int i = 5; i < lineparts.Length; i++)
                                if (lineparts[i].Contains("Welletec.GARVANEX", StringComparison.InvariantCultureIgnoreCase))
                                {
                                    string[] dllParts = lineparts[i].Trim().Split("/", StringSplitOptions.RemoveEmptyEntries);
                                    if (dllParts.Length > 0)
                                    {
                                        procInfo.Name = dllParts[dllParts.Length - 1];
                                        if (procInfo.Name.Contains(".dll"))
                                        {
                                            procInfo.Name = procInfo.Name.Substring(0, procInfo.Name.IndexOf(".dll"));
                                        }
                                    }
                                }
                            // mpstat runs again for every matching row. An idle value of 87.4
                            // gives 100 - 87.4 = 12.6, stored as 13. With no idle value,
                            // CpuPercentTotal is left unset.
                            var (_, _, idle) = await GetLinuxCPUMetrics();
                            if (idle.HasValue)
                            {
                                procInfo.CpuPercentTotal = (int)double.Round(100 - idle.Value);
                            }
                            procResult.Add(procInfo);
                        }
                    }
                }
                catch(Exception ex) {
                    // A parse failure ends the loop, but rows already added are still returned.
                    CommonData.LogError($"Ошибка PsProcesses: {ex.Message} \n{ex.StackTrace}");
                }
            }
            else
                logger?.LogError("PsProcesses error: " + output + (source.Empty() ? "" : " << " + source));

            return procResult;
        }

        /// <summary>
        /// Null and empty input give "". Otherwise only letters, digits, '.', '-', '_' and spaces
        /// are kept, so "app';ls" becomes "appls". The value then stays inside the quotes it is
        /// placed in.
        /// </summary>
        static string ShellSafe(string value)
        {
            if (string.IsNullOrEmpty(value))
                return value ?? "";
            return new string(value.Where(ch => char.IsLetterOrDigit(ch) || ch == '.' || ch == '-' || ch == '_' || ch == ' ').ToArray());
        }

        /// <summary>
        /// The name is lowercased and filtered, and grep -v grep removes the search's own row. A
        /// zero exit code with some output means found. When nothing is left, grep exits non-zero,
        /// so the error is logged and the result is false.
        /// </summary>
        public static bool FindPsProcess(string processName, ILogger logger)
        {
            string arguments = $"ps aux | grep -i '{ShellSafe(processName.ToLower())}' | grep -v grep";
            var (exitCode, output) = CXE.Execute("bash", "-c \"" + arguments + "\"");
            if (exitCode == 0)
            {
                if (!output.Empty())
                    return true;
            }
            else
                logger?.LogError($"FindPsProcess({processName}) error: {output}");

            return false;
        }

        public static bool FindWinProcess(string processName)
        {
            // GetProcessesByName matches the exact process name without its extension, unlike the
            // substring match used by the listings.
            var processList = Process.GetProcessesByName(processName).ToList();
            return (processList.Count > 0);
        }

        public static int[] GetWinProcessPidsByName(string processName)
        {
            var processList = Process.GetProcessesByName(processName).ToList();
            return processList.Select(p => p.Id).ToArray();
        }

        /// <summary>
        /// The same search as FindPsProcess, but awk prints just the pid column. Lines that do not
        /// parse as integers are skipped. An empty match also exits non-zero and is logged through
        /// CommonData.
        /// </summary>
        public static async Task<int[]> GetPsProcessPidsByName(string processName)
        {
            List<int> pidList = new List<int>();
            string arguments = $"ps aux | grep -i '{ShellSafe(processName.ToLower())}' | grep -v grep | awk '{{print $2}}'";
            var (exitCode, output) = await OrdinaryProcess.ExecuteAsync("", "/bin/bash", "-c \"" + arguments + "\"");

            if (exitCode == 0 && !output.Empty())
            {
                foreach (string line in output.SplitIntoLines())
                {
                    if (int.TryParse(line.Trim(), out int pid)) pidList.Add(pid);
                }
            }
            else
                CommonData.LogError($"GetPsProcessPidsByName({processName}) error: " + output);

            return pidList.ToArray();

        }

        /// <summary>
        /// Returns (usr, sys, idle) from the third line of mpstat output, split on spaces, taking
        /// fields 2, 4 and 11. Any failure, such as a non-zero exit, too few lines, a short line or
        /// an unparsable number, ends in (null, null, null). The thrown cases are caught below.
        /// </summary>
        static async Task<(double?, double?, double?)> GetLinuxCPUMetrics()
        {
            string step = "start";
            string result = string.Empty;

            try
            {
                step = "GetOrdinaryProcess  /bin/bash -c \"mpstat\"";
                string command = "mpstat";
                var (exitCode, output) = await OrdinaryProcess.ExecuteAsync("GetLinuxCPUMetrics", "bash", "-c \"" + command + "\"");
                output = output ?? "";
                string cpulog = "";
                if (exitCode == 0 && !string.IsNullOrEmpty(output))
                {
                    step = $"Parse output {output}";
                    string[] lines = output.SplitIntoLines();
                    if (lines.Count() > 2)
                    {
                        step = $"Parse lines[2] {lines[2]}";
                        string[] parts1 = lines[2].Split(" ", StringSplitOptions.RemoveEmptyEntries);
                        if (parts1.Count() > 0)
                        {
                            for (int i = 0; i < parts1.Count(); i++)
                            {
                                cpulog += $"cpu[{i}] = {parts1[i]}; ";
                            }
                            // double.Parse throws on bad text, unlike the TryParse calls
                            // elsewhere. Here the catch turns that into the null tuple.
                            var usr = double.Parse(parts1[2]);
                            var sys = double.Parse(parts1[4]);
                            var idl = double.Parse(parts1[11]);
                            return (usr, sys, idl);
                        }

                    }
                }

                result = "Ошибка при выполнении процедуры получения метрик CPU." +
                    $" Не выполнена команда {command}. ExitCode {exitCode} Output <{output}>. Проверьте установку пакета sysstat.";
            }
            catch (Exception ex)
            {
                result = "Ошибка при выполнении процедуры получения метрик CPU. " + ex.Message + " step " + step;
            }

            return (null, null, null);
        }

        /// <summary>
        /// The name filter is case-sensitive here. Every matching process is sampled concurrently,
        /// so the whole call takes about as long as the slowest one, up to roughly five seconds.
        /// Processes whose sampling fails come back as null and are left out.
        /// </summary>
        public static async Task<List<ProcInfo>> GetWinProcessesAsync(ILogger logger, string source = "", CancellationToken cancellationToken = default)
        {
            List<ProcInfo> procResult = new List<ProcInfo>();
            var ascProcesses = Process.GetProcesses()
                .Where(p => p.ProcessName.Contains("Welletec.GARVANEX")).ToList();

            // Параллельная обработка процессов
            var processingTasks = ascProcesses.Select(proc => ProcessProcInfoAsync(proc, logger, cancellationToken));
            var processingResults = await Task.WhenAll(processingTasks);

            // Фильтрация и сбор результатов
            procResult.AddRange(processingResults.Where(r => r != null));

            return procResult;
        }

        static async Task<ProcInfo> ProcessProcInfoAsync(Process proc, ILogger logger, CancellationToken cancellationToken)
        {
            try
            {
                // Id and ProcessName are read before any other step, so if the process has already
                // exited, the outer catch returns null for it.
                ProcInfo procInfo = new ProcInfo
                {
                    Id = proc.Id,
                    Name = proc.ProcessName
                };

                // Refresh drops the values Process has cached, so the memory figures below are
                // current.
                proc.Refresh();

                // Получение метрик памяти
                try { procInfo.PrivateMemorySize64 = proc.WorkingSet64; }
                catch (Exception ex) { logger?.LogError($"GetProcesses {proc.ProcessName} get PrivateMemorySize64 error: {ex.Message}"); }

                try { procInfo.VirtualMemorySize64 = proc.VirtualMemorySize64; }
                catch (Exception ex) { logger?.LogError($"GetProcesses {proc.ProcessName} get VirtualMemorySize64 error: {ex.Message}"); }

                // Получение метрик процессора
                await GetProcessPerformanceAsync(proc, procInfo, logger, cancellationToken);

                return procInfo;
            }
            catch (Exception ex)
            {
                logger?.LogError($"ProcessProcInfoAsync error: {ex.Message}");
                return null;
            }
        }

        /// <summary>
        /// A rate counter gives 0 on its first NextValue, so the loop samples once a second until
        /// both the process and total CPU are positive. It stops after 5 tries or when cancelled. A
        /// process that is truly idle keeps cpu at 0 and uses all 5 tries.
        /// </summary>
        static async Task GetProcessPerformanceAsync(Process proc, ProcInfo procInfo, ILogger logger, CancellationToken cancellationToken)
        {
            try
            {
                using var threadCounter = new PerformanceCounter("Process", "Thread Count", proc.ProcessName);
                using var cpuCounter = new PerformanceCounter("Process", "% Processor Time", proc.ProcessName);
                using var cpuCounterTotal = new PerformanceCounter("Processor Information", "% Processor Time", "_Total");

                double cpu = 0, cpuTotal = 0;
                int attempts = 0;
                // The thread count is a plain counter, so its first sample is used as it is.
                procInfo.ThreadCount = (int)threadCounter.NextValue();

                while ((cpu <= 0 || cpuTotal <= 0) && attempts < 5 && !cancellationToken.IsCancellationRequested)
                {
                    attempts++;
                    // Cancellation during the delay throws, and the outer catch ends sampling.
                    // Fields set so far are kept.
                    await Task.Delay(1000, cancellationToken);

                    try
                    {
                        // "% Processor Time" per process adds up time over all cores, so it is
                        // divided by the core count: 200 on 8 cores gives 25.
                        cpu = cpuCounter.NextValue() / Environment.ProcessorCount;
                        if (cpu > 0) procInfo.CpuPercent = (int)double.Round(cpu);
                    }
                    catch (Exception)
                    {
                    }

                    try
                    {
                        cpuTotal = cpuCounterTotal.NextValue();
                        if (cpuTotal > 0)
                            procInfo.CpuPercentTotal = (int)double.Round(cpuTotal);
                    }
                    catch (Exception)
                    {
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// A blocking version of GetWinProcessesAsync. It samples each process in turn with
        /// Thread.Sleep, so N processes can take about 5·N seconds. An exception while listing
        /// processes is logged, and the records gathered so far are returned.
        /// </summary>
        public static List<ProcInfo> GetWinProcesses(ILogger logger, string source = "")
        {
            List<ProcInfo> procResult = new List<ProcInfo>();
            try
            {
                var ascProcesses = Process.GetProcesses()
                    .Where(p => p.ProcessName.Contains("Welletec.GARVANEX")).ToList();

                foreach (Process proc in ascProcesses)
                {
                    ProcInfo procInfo = new ProcInfo();
                    procInfo.Id = proc.Id;
                    procInfo.Name = proc.ProcessName;
                    proc.Refresh();

                    try { procInfo.PrivateMemorySize64 = proc.WorkingSet64; }
                    catch (Exception ex) { logger?.LogError($"GetProcesses {proc.ProcessName} get PrivateMemorySize64 error: {ex.Message}"); }

                    try { procInfo.VirtualMemorySize64 = proc.VirtualMemorySize64; }
                    catch (Exception ex) { logger?.LogError($"GetProcesses {proc.ProcessName} get VirtualMemorySize64 error: {ex.Message}"); }

                    try
                    {
                        using PerformanceCounter threadCounter = new PerformanceCounter("Process", "Thread Count", proc.ProcessName);
                        using PerformanceCounter cpuCounter = new PerformanceCounter("Process", "% Processor Time", proc.ProcessName);
                        using PerformanceCounter cpuCounterTotal = new PerformanceCounter("Processor Information", "% Processor Time", "_Total");
                        double cpu = 0, cpuTotal = 0;
                        int i = 0;
                        procInfo.ThreadCount = (int)threadCounter.NextValue();
                        // The same sampling loop as GetProcessPerformanceAsync, but without
                        // cancellation. Counter failures are swallowed, and the record is still
                        // added.
                        while ((cpu <= 0 || cpuTotal <= 0) && i < 5)
                        {
                            i++;
                            Thread.Sleep(1000);
                            try
                            {
                                cpu = cpuCounter.NextValue() / Environment.ProcessorCount;
                                if (cpu > 0) procInfo.CpuPercent = (int)double.Round(cpu);
                            }
                            catch (Exception)
                            {
                            }

                            try
                            {
                                cpuTotal = cpuCounterTotal.NextValue();
                                if (cpuTotal > 0)
                                {
                                    procInfo.CpuPercentTotal = (int)double.Round(cpuTotal);
                                }
                            }
                            catch (Exception)
                            {
                            }
                        }

                    }
                    catch (Exception)
                    {
                    }

                    procResult.Add(procInfo);
                }
            }
            catch (Exception ex)
            {
                logger?.LogError($"GetProcesses error: {ex.Message}" + (source.Empty() ? "" : " << " + source));
            }

            return procResult;
        }

        // Простое измерение - выборочное
        public static async Task<double?> GetProcessCpuUsageSimple(string processName)
        {
            try
            {
                var processes = Process.GetProcessesByName(processName);
                if (processes.Length == 0) return null;

                var process = processes[0];
                var startTime = DateTime.UtcNow;
                var startCpuTime = process.TotalProcessorTime;

                await Task.Delay(1000);

                var endTime = DateTime.UtcNow;
                var endCpuTime = process.TotalProcessorTime;

                var cpuUsedMs = (endCpuTime - startCpuTime).TotalMilliseconds;
                var totalMsPassed = (endTime - startTime).TotalMilliseconds;
                var cpuUsageTotal = cpuUsedMs / totalMsPassed;

                double cpuUsage = cpuUsageTotal * 100;
                return cpuUsage;

            }
            catch
            {
                return null;
            }
        }

        // Альтернативный способ через WMI
        private static async Task<double?> PowerShellPercentProcessorTime(string processName)
        {
            string userFolder = Environment.GetFolderPath(Environment.SpecialFolder.System);
            string powerShellPath = $@"{userFolder}\WindowsPowerShell\v1.0\powershell.exe";

            string arguments = $@"(get-wmiobject Win32_PerfFormattedData_PerfProc_Process | Where-Object {{ $_.name -eq '{ShellSafe(processName)}' }} | Select-Object -ExpandProperty PercentProcessorTime)][0]";
            var processResult = await OrdinaryProcess.ExecuteAsync("", "powershell.exe", "-NoProfile -ExecutionPolicy Unrestricted -Command \"" + arguments + "\"");
            if (processResult.Item1 == 0 && !processResult.Item2.Empty())
            {
                await Task.Delay(1000);

                string[] parts = processResult.Item2.SplitIntoLines();
                if (double.TryParse(parts[parts.Length - 1], out double usage))
                {
                    return usage;
                }
            }

            return null;
        }
    }
}
