/*
 * Reads current CPU load and produces a CPU usage SVG for the host the console runs on, choosing a
 * Linux or Windows path on each call. On Linux the load comes from running mpstat through bash and
 * parsing its output. The Linux SVG is written by running the command held in the metrics object,
 * with its output redirected into the web root's PERFDATA folder. On Windows the load is averaged
 * from WMI processor records, and the SVG is only copied in development mode. Results are written
 * into the passed CPUMetrics, and failures go into its DataError or SVGError collections, whose
 * state also decides whether a message is logged.
 */
using Welletec.GARVANEX.Common;
using Microsoft.Extensions.Logging;
using Proto.Mailbox;
using System.Management;

namespace Welletec.GARVANEX.Console.Data
{
	public class CPUMetricsClient
    {
        private bool isUnix;
        private readonly ILogger logger;
        public CPUMetricsClient(ILoggerFactory loggerFactory)
        {
            logger = loggerFactory?.CreateLogger<CPUMetricsClient>();
            // The OS is checked once here and GetMetrics uses this cached flag, while GetSVG calls
            // IsUnix again on every call.
            isUnix = IsUnix();
        }
		public async Task<bool> GetMetrics(CPUMetrics metrics)
		{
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
		private bool IsUnix()
		{
			// Only Linux counts here; any other OS, including other Unix-like systems, takes the
			// Windows branches.
			return OperatingSystem.IsLinux();
		}
		private bool GetWindowsMetrics(CPUMetrics metrics)
        {
            string step = "start";
            string error = string.Empty;
			try
			{
				// These all-idle defaults are set first, so if the WMI query throws, the metrics
				// keep 0 user, 0 system and 100 idle alongside the recorded error.
				metrics.DataError.Clear();
                metrics.UserCPU = 0;
				metrics.SystemCPU = 0;
				metrics.IdleCPU = 100;
				List<long> timingLoadPercentage = new List<long>();
				WqlObjectQuery query = new WqlObjectQuery("select * from Win32_Processor");
				ManagementObjectSearcher searcher = new ManagementObjectSearcher(query);
				foreach (ManagementObject mo in searcher.Get())
				{
					// One value is added per processor record, so a machine with several processor
					// records gives several entries to average.
					timingLoadPercentage.Add(Convert.ToInt64(mo["LoadPercentage"]));
				}
				metrics.UserCPU = 0;
				// The per-processor loads are averaged; for example, 20 and 40 give SystemCPU 30
				// and IdleCPU 70. An empty list makes Average throw, which ends in the catch
				// block. UserCPU stays 0, so all load on Windows is reported as system load.
				metrics.SystemCPU = Convert.ToDouble(timingLoadPercentage.Average());
				metrics.IdleCPU = 100 - metrics.SystemCPU;
				metrics.DataError.Reset();
				return true;
			}
            catch (Exception ex)
			{
                error = $"Ошибка при выполнении процедуры получения метрик CPU. " + ex.Message + " step " + step;
                // The message is logged only when DataError does not already report IsError, but
                // it is added to the collection either way.
                if (!metrics.DataError.IsError)
                {
                    CommonData.LogErrorPlus(error + " \n " + ex.StackTrace);
                }
				metrics.DataError.Add(error);
			}
			return false;
		}
		private async Task<bool> GetUnixCPUMetrics(CPUMetrics metrics)
		{
			string step = "start";
			string error = string.Empty;
			try
			{
				metrics.DataError.Clear();
                step = $"GetOrdinaryProcess  /bin/bash -c \"mpstat\"";
                string command = $"mpstat";
				(int exitCode, string output) = await OrdinaryProcess.ExecuteAsync("GetUnixCPUMetrics", "bash", $"-c \"mpstat\"", (true, true));
				// Null output is treated as empty, so the checks below and the error text do not
				// fail.
				output ??= "";

				string rpt = "";
				if (exitCode == 0 && !string.IsNullOrEmpty(output))
				{
					step = "Parse output " + output;
					var lines = output.SplitIntoLines();
					// At least three lines are required, because line index 2 is read as the data
					// row that follows the header lines.
					if (lines.Count() > 2)
					{
						step = "Parse lines[2] " + lines[2];
						var cpuData = lines[2].Split(" ", StringSplitOptions.RemoveEmptyEntries);
						if (cpuData.Count() > 0)
						{
							for (int i = 0; i < cpuData.Count(); i++)
							{
								rpt += $"cpu[{i}] = {cpuData[i]}; ";
							}
							// Fields are taken by position from the whitespace-split row: index 2
							// as user, 4 as system and 11 as idle percentage. A row with fewer
							// than 12 fields, or a value double.Parse rejects under the current
							// culture, throws and is reported with step holding that row.
							metrics.UserCPU = double.Parse(cpuData[2]);
							metrics.SystemCPU = double.Parse(cpuData[4]);
							metrics.IdleCPU = double.Parse(cpuData[11]);
							metrics.DataError.Reset();
							return true;
						}
					}
				}
				// Control reaches this line when the command failed, printed nothing, or gave too
				// few lines or fields; the message includes the exit code and the raw output.
				error = $"Ошибка при выполнении процедуры получения метрик CPU. Не выполнена команда {command}. ExitCode {exitCode} Output <{output}>. Проверьте установку пакета sysstat.";
				if (!metrics.DataError.IsError)
				{
                    CommonData.LogErrorPlus(error);
                }
                metrics.DataError.Add(error);
			}
			catch (Exception ex)
			{
				error = $"Ошибка при выполнении процедуры получения метрик CPU. " + ex.Message + " step " + step;
				if (!metrics.DataError.IsError)
				{
                    CommonData.LogErrorPlus(error + " \n " + ex.StackTrace);
				}
				metrics.DataError.Add(error);
			}
			return false;
		}

		/// <summary>
		/// Unlike GetMetrics, the platform is detected again on every call.
		/// </summary>
		public async Task<bool> GetSVG(CPUMetrics metrics)
		{
			bool result = false;
            if(IsUnix()) result = await GetUnixCPUSVG(metrics);
            else result = await GetWinCPUSVG(metrics);
			return result;
		}
        private async Task<bool> GetWinCPUSVG(CPUMetrics metrics)
        {
            string step = "start";
            string error = "";
            try
            {
                // step names the current stage and is included in the exception message if a later
                // step throws.
                step = "CREATE wwwroot/PERFDATA folder";
                (string wwwfolderPath, string errMsg) = await CommonFunc.CreateCombinePath(CommonData.WebRootPath, "PERFDATA");
                // CreateCombinePath signals failure with an empty path, and its own message errMsg
                // is logged alongside the error.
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
                // Only in development mode is a prepared SVG copied from a fixed share path into
                // PERFDATA under metrics.svgFile, overwriting any existing file. It returns true
                // even when the source file is absent. Outside development mode control falls
                // through and the method returns false without recording an error.
                if (CommonData.Development)
                {
                    step = $"Copy source svg TO wwwroot/PERFDATA ";

                    var svgPath = @"\\dev-workstation.example\LocalInstallStorage\img\cpudata.svg";


                    if (File.Exists(svgPath))
                    {
                        var destPath = Path.Combine(wwwfolderPath, metrics.svgFile);
                        File.Copy(svgPath, destPath, true);
                    }
                    return true;
                }
            
            }
            catch (Exception ex)
            {
                error = "GetWinCPUSVG error(step " + step + "): " + ex.Message;
                if (!metrics.SVGError.IsError) CommonData.LogErrorPlus(error ?? "");
                metrics.SVGError.Add(error);
            }
            return false;
        }
		private async Task<bool> GetUnixCPUSVG(CPUMetrics metrics)
		{
			string step = "start";
			string error = "";
			try
			{
				// Errors are cleared at the start of each attempt, and SVGError.Reset is called on
				// success.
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

				string dataFile = Path.Combine(wwwfolderPath, metrics.svgFile);
				// The output of metrics.sadfCommand is redirected into the data file. The path is
				// wrapped in single quotes, with each embedded quote written as '\'' so bash reads
				// it literally; for example, a/it's.svg becomes 'a/it'\''s.svg'. The whole command
				// is then placed inside double quotes for bash -c.
				string command = metrics.sadfCommand + " > '" + dataFile.Replace("'", "'\\''") + "'";
                step = $"GetOrdinaryProcess  /bin/bash - c \"{command}\"";
                (int exitCode, string output) = await OrdinaryProcess.ExecuteAsync("GetUnixCPUSVG", "bash", $"-c \"{command}\"");
                output ??= "";
				// Success is judged by the file, not the exit code: it must exist and have been
				// written less than 5 seconds ago, so a stale file from an earlier run counts as
				// failure.
				if (File.Exists(dataFile) && DateTime.Now.Subtract(File.GetLastWriteTime(dataFile)).TotalSeconds < 5)
				{
					metrics.SVGError.Reset();
					return true;

				}
				else
				{
					error = $"Ошибка при выполнении процедуры получения метрик CPU в формате SVG({command}). ExitCode {exitCode} " +
						$"Проверьте установку пакета sysstat.";
					if (!metrics.SVGError.IsError)
						CommonData.LogErrorPlus(error);
					metrics.SVGError.Add(error);
				}
			}
			catch (Exception ex)
			{
				// step identifies the stage or command that threw, and the stack trace is logged
				// only together with the first error.
				error = "Ошибка при выполнении процедуры получения метрик CPU в формате SVG. " + ex.Message + ", step " + step;
				if (!metrics.SVGError.IsError)
				{
                    CommonData.LogErrorPlus(error ?? "");
                    CommonData.LogErrorPlus("Stack: " + ex.StackTrace);
				}				
				metrics.SVGError.Add(error);
				return false;
			}
			return false ;
		}
	}
}
