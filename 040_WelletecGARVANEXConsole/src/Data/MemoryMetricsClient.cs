/*
 * Reads total, used and free physical memory of the host the console runs on and stores it in a
 * MemoryMetrics object, choosing Linux or Windows once at construction. Windows values come from
 * wmic and are converted to megabytes. On Linux, Method 0 reads /proc/meminfo through grep with a
 * fallback command set, and any other Method value parses the output of free -m. Every path clears
 * the error list on entry and adds one message on failure. A failure is logged only when the
 * MemoryMetricsError flag goes from false to true, and a success sets the flag back to false.
 */
using Welletec.GARVANEX.Common;
using Microsoft.Extensions.Logging;
using MudBlazor;
using Npgsql.Replication.PgOutput.Messages;
using System;
using System.Diagnostics;
using System.Management;

namespace Welletec.GARVANEX.Console.Data
{
    public class MemoryMetrics
    {
        /// <summary>
        /// Units depend on the path: megabytes from wmic and free -m, and kilobytes as
        /// /proc/meminfo reports them for Method 0.
        /// </summary>
        public double Total;
        public double Used;
        public double Free;
        /// <summary>
        /// This flag stays true after a failure until the next success and decides whether a new
        /// failure is logged.
        /// </summary>
        public bool MemoryMetricsError { get; set; } = false;
        /// <summary>
        /// The list holds only the messages of the latest call, since each call clears it first.
        /// </summary>
        public List<string> MemoryMetricsErrors = new List<string>();
    }

    // Методы получения данных о загрузке памяти
    // Unix  
    // 1. cat /proc/meminfo | grep -i 'memtotal' | grep -o '[[:digit:]]*'    
    // 2. cat /proc/meminfo | grep -i 'MemFree' | grep -o '[[:digit:]]*'    
    // 3. grep -Po 'MemTotal: *\K[0-9]+' /proc/meminfo        
    // 4. grep -Po 'MemFree: *\K[0-9]+' /proc/meminfo        
    // 5. free -m 
    public class MemoryMetricsClient
	{
        private bool isUnix;
        private ILogger logger;
        /// <summary>
        /// Selects the Linux source: 0 reads /proc/meminfo and any other value runs free -m. It has
        /// no effect on Windows.
        /// </summary>
        public int Method {get;set;} = 0;
        public MemoryMetricsClient(ILoggerFactory loggerFactory)
        {
            logger = loggerFactory?.CreateLogger<MemoryMetricsClient>();
            isUnix = IsUnix();
        }
        public async Task<bool> GetMetrics(MemoryMetrics metrics)
		{
			bool result = false;
			if (isUnix)
			{
                // Получение метрик загрузки памяти для Unix
				result = await GetUnixMetrics(metrics);
            }
			else
			{
                // Получение метрик загрузки памяти для Windows
                result = await GetWindowsMetrics(metrics);
			}
			return result;
		}
        private bool IsUnix()
        {
            return OperatingSystem.IsLinux();
        }

        private async Task<bool> GetWindowsMetrics(MemoryMetrics metrics)
        {
            string error = "";
            try
            {
                metrics.MemoryMetricsErrors.Clear();
               
                // wmic with /Value prints Name=Value lines; after trimming, the parser below reads
                // the free value from the first line and the total from the second.
                string command = "OS get FreePhysicalMemory,TotalVisibleMemorySize /Value";
				var commandResult = await OrdinaryProcess.ExecuteAsync("GetWindowsMetrics", "wmic", command);
				var output = commandResult.Output;
				if (commandResult.ExitCode == 0 && !string.IsNullOrEmpty(output))
				{
					var lines = output.Trim().SplitIntoLines();
					if (lines.Count() > 0)
					{
						var freeMemoryParts = lines[0].Split("=", StringSplitOptions.RemoveEmptyEntries);
						// Only one line is checked for, so output with a single line throws at
						// lines[1] and is reported through the catch block.
						var totalMemoryParts = lines[1].Split("=", StringSplitOptions.RemoveEmptyEntries);
						// wmic reports kilobytes, so dividing by 1024 and rounding gives
						// megabytes; for example, 16777216 gives 16384. Used is derived as total
						// minus free.
						metrics.Total = Math.Round(double.Parse(totalMemoryParts[1]) / 1024, 0);
						metrics.Free = Math.Round(double.Parse(freeMemoryParts[1]) / 1024, 0);
						metrics.Used = metrics.Total - metrics.Free;
						metrics.MemoryMetricsError = false;
						return true;
					}
				}
                error = $"Не удается получить значения метрик загрузки памяти. Не выполнена команда wmic OS get FreePhysicalMemory,TotalVisibleMemorySize / Value. \n" +
                        $"ExitCode {commandResult.ExitCode} Output <{output}>";
                metrics.MemoryMetricsErrors.Add(error);
                // The message is always added to the list, but it is logged only on the change
                // into the error state.
                if (metrics.MemoryMetricsError == false)
                {
                    metrics.MemoryMetricsError = true;
                    CommonData.LogErrorPlus(error);
                }
            }
            catch (Exception ex)
            {
                error = "Ошибка в процедуре получения значений метрик загрузки памяти. GetWindowsMetrics error: " + ex.Message;
                metrics.MemoryMetricsErrors.Add(error);
                if (metrics.MemoryMetricsError == false)
                {
                    metrics.MemoryMetricsError = true;
                    CommonData.LogErrorPlus(error);
                }
			}            
			return false;
		}
        
        

        private async Task<bool> GetUnixMetrics(MemoryMetrics metrics)
        {
            string step = "GetUnixMetrics start";
			string error = "";
			try
            {
                metrics.MemoryMetricsErrors.Clear();
                if (Method == 0)
                {
                    double memTotal = 0, memFree = 0;
                    // There are two sets of commands, each a pair of total then free. The second
                    // set is a fallback tried only when the first does not yield both values.
                    var command = new string[][] {
                                    new string[] { "grep -Po 'MemTotal: *\\K[0-9]+' /proc/meminfo", "grep -Po 'MemFree: *\\K[0-9]+' /proc/meminfo" },
                                    new string[] { "cat /proc/meminfo | grep -i 'memtotal' | grep -o '[[:digit:]]*'", "cat /proc/meminfo | grep -i 'MemFree' | grep -o '[[:digit:]]*'" }
                    };
                    for (int n = 0; n < 2; n++)
                    {
                        for (int j = 0; j < 2; j++)
                        {
                            step = $"GetOrdinaryProcess  /bin/bash - c \"{command[n][j]}\"";
                            // The output is parsed as a single number, so each command must print
                            // only the digits of its field.
                            var commandResult = await OrdinaryProcess.ExecuteAsync("GetUnixMetrics", "/bin/bash", $"-c \"{command[n][j]}\"", (false, false));
                            var output = commandResult.Output;
                            if (commandResult.ExitCode == 0 && !string.IsNullOrEmpty(output))
                            {                                
                                step = $"TryParse.ToDouble " + output + " ";
                                // A value is assigned only when it parses. An unparsable result is
                                // written to the console and the earlier value is kept, so the
                                // fallback set may fill in just the missing value.
                                if(double.TryParse(output, out double memory))
                                {
                                    if(j==0) 
                                        memTotal = memory; 
                                    else                               
                                        memFree = memory; 
                                }
                                else
                                {
                                    System.Console.WriteLine("Cannot parse " + output + " to double");
                                }
                            }
                        }
                        // Both values must be positive to stop; a zero or failed reading moves on
                        // to the fallback set.
                        if (memTotal > 0 && memFree > 0)
                            break;
                    }
					// Values are stored even on failure, so callers may see zeros or a partial
					// reading next to the error flag. They stay in kilobytes as read; for example,
					// MemTotal 8000000 and MemFree 2000000 give Used 6000000.
					metrics.Free = memFree;
					metrics.Total = memTotal;
					metrics.Used = memTotal - memFree;
                    if (memTotal > 0 && memFree > 0)
                    {
                        metrics.MemoryMetricsError = false;
                        return true;
                    }
                    else
                    {
                        error = $"Не удается получить значения метрик загрузки памяти (чтение /proc/meminfo ) ";
                        metrics.MemoryMetricsErrors.Add(error);
                        if (metrics.MemoryMetricsError == false)
                        {
                            metrics.MemoryMetricsError = true;
                            CommonData.LogErrorPlus(error);
                        }
                    }
				}
                else
                {
                    // free -m reports megabytes. Line index 1 is read as the memory row, with
                    // fields 1, 2 and 3 taken as total, used and free.
                    var command = $"free -m";
                    step = $"GetOrdinaryProcess  /bin/bash - c \"{command}\"";
                    var commandResult = await OrdinaryProcess.ExecuteAsync("GetUnixMetrics", "/bin/bash", $"-c \"{command}\"");
                    var output = commandResult.Output;
                    if (commandResult.ExitCode == 0 && !string.IsNullOrEmpty(output))
                    {
                        step = "Parse output " + output;
                        var lines = output.SplitIntoLines();
                        if (lines.Count() > 1)
                        {
                            step = "Parse output line[1] " + lines[1];
                            var memory = lines[1].Split(" ", StringSplitOptions.RemoveEmptyEntries);
                            // double.Parse throws on a short or non-numeric row, which the catch
                            // block reports with that row held in step.
                            metrics.Used = double.Parse(memory[2]);
                            metrics.Free = double.Parse(memory[3]);
                            metrics.Total = double.Parse(memory[1]);
                            metrics.MemoryMetricsError = false;
                            return true;
                        }
                    }

                    error = $"Не удается получить значения метрик загрузки памяти (команда {command}). ExitCode {commandResult.ExitCode} Output <{commandResult.Output}> ";
                    metrics.MemoryMetricsErrors.Add(error);
                    if (metrics.MemoryMetricsError == false)
                    {
                        metrics.MemoryMetricsError = true;
                        CommonData.LogErrorPlus(error);
                    }
                }
			}
			catch (Exception ex)
			{
				// step holds the stage or command that was running when the exception was thrown.
				error = "Ошибка при выполнении процедуры получения метрик загрузки памяти " + ex.Message + " step " + step;
				metrics.MemoryMetricsErrors.Add(error);
				if (metrics.MemoryMetricsError == false)
				{
					metrics.MemoryMetricsError = true;
					CommonData.LogErrorPlus(error + " \n " + ex.StackTrace);
				}
			}
			// Every path that does not return earlier ends here with false.
			return false;
		}
	}
}
