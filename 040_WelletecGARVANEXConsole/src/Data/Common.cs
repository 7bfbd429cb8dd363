/*
 * Samples CPU and memory readings for the console on a fixed interval. `AppPerfomance` picks a
 * sampler once, based on the OS: `WinPerfomance` reads Windows performance counters, and
 * `LinPerfomance` measures this process's own CPU time over one second. The constructor starts
 * `perfomanceTimer` with a 300000 ms (five minute) interval, and each tick runs `TimerElapsed`,
 * which calls whichever sampler exists.
 */
using Welletec.GARVANEX.Common;
using Microsoft.Extensions.Logging;
using System.Diagnostics;

namespace Welletec.GARVANEX.Console.Data
{
    public class AppPerfomance
    {
        private readonly ILogger? logger;
        private readonly WorkSpace? workSpace;
        private WinPerfomance? winPerfomance;
        private LinPerfomance? linPerfomance;
        private int counter = 0;
        /// <summary>
        /// Evaluated once per instance. It decides which of the two sampler fields the constructor
        /// fills, and the other stays null.
        /// </summary>
        private bool IsWindows = OperatingSystem.IsWindows();
        private SimpleTimer perfomanceTimer = new SimpleTimer("perfomanceTimer");

        public AppPerfomance(ILoggerFactory loggerFactory, WorkSpace workSpace)
        {
            logger = loggerFactory?.CreateLogger("ConsolePerfomance");
            this.workSpace = workSpace;

            if (IsWindows)
            {
                winPerfomance = new WinPerfomance();
            }
            else
            {
                linPerfomance = new LinPerfomance();
            }

            try
            {
                // A failure to start the timer is only written to the console; the object is still
                // constructed with its sampler.
                perfomanceTimer.SetTimer(300000,
                                         TimerElapsed,
                                         true);
            }
            catch (Exception)
            {
                System.Console.WriteLine("catched exception");
            }
        }

        /// <summary>
        /// Alternates busy spinning until the stopwatch passes 60 ms with a 40 ms sleep, keeping
        /// one thread near 60 % load. The loop has no exit, so the calling thread stays in it.
        /// </summary>
        public static void ConsumeCPU()
        {
            int percentage = 60;

            if (percentage < 0 || percentage > 100)
                throw new ArgumentException("percentage");

            Stopwatch watch = new Stopwatch();
            watch.Start();
            while (true)
            {
                if (watch.ElapsedMilliseconds > percentage)
                {
                    Thread.Sleep(100 - percentage);
                    watch.Reset();
                    watch.Start();
                }
            }
        }

        /// <summary>
        /// The Windows branch samples synchronously, while the Linux branch awaits a sample that
        /// takes about one second. Results are held in locals inside this method.
        /// </summary>
        public async void TimerElapsed()
        {
            double cpu1 = 0;
            double cpu2 = 0;
            double ramAvail = 0;
            if (IsWindows && winPerfomance != null)
            {
                (double Cpu1, double Cpu2, double RamAvail) = winPerfomance.Get();
                cpu1 = Cpu1;
                cpu2 = Cpu2;
                ramAvail = RamAvail;
            }
            else if (linPerfomance != null)
            {
                (double Cpu1, double Cpu2, double RamAvail) = await linPerfomance.Get();
                cpu1 = Cpu1;
                cpu2 = Cpu2;
                ramAvail = RamAvail;
            }
        }
    }

    public class WinPerfomance
    {
        /// <summary>
        /// These fields are static, so every instance shares them. A second construction appends
        /// another full set of per-processor counters and adds the core count to `cores` again.
        /// </summary>
        protected static PerformanceCounter cpuCounter;
        protected static PerformanceCounter ramCounter;
        private static List<PerformanceCounter> cpuCounters = new List<PerformanceCounter>();
        private static int cores = 0;

        public WinPerfomance()
        {
            if (OperatingSystem.IsWindows())
            {
                cpuCounter = new PerformanceCounter("Processor", "% Processor Time", "_Total");
                ramCounter = new PerformanceCounter("Memory", "Available MBytes");

                // WMI reports `NumberOfCores` per processor entry, and these are summed into
                // `cores`. The per-core counters below are sized by `Environment.ProcessorCount`
                // instead.
                foreach (var item in new System.Management.ManagementObjectSearcher("Select * from Win32_Processor").Get())
                {
                    var numberOfCores = item["NumberOfCores"];
                    if (numberOfCores != null)
                    {
                        cores += int.Parse(numberOfCores.ToString() ?? "0");
                    }
                }

                var cpuCoreCount = Environment.ProcessorCount;

                for (var i = 0; i < cpuCoreCount; i++)
                {
                    // One counter per logical processor, using instance names "0", "1", and so on.
                    var counter = new PerformanceCounter("Processor", "% Processor Time", i.ToString());
                    cpuCounters.Add(counter);
                }
            }
        }

        public (double, double, double) Get()
        {
            // Rate counters such as % Processor Time return 0 on their first `NextValue` call, so
            // the first `Get` after construction reads 0 for CPU.
            double cpuUsage = cpuCounter?.NextValue() ?? 0;
            var cu = 0.0;
            foreach (var counter in cpuCounters)
            {
                cu += counter.NextValue();
            }
            // The per-core readings are summed and divided by the number of per-core counters.
            // Example: readings 20, 40, 60 and 80 over 4 counters give 50.
            cu /= cpuCounters.Count;
            double ramAvailable = ramCounter?.NextValue() ?? 0;
            return (cpuUsage.OneSize(), cu.OneSize(), ramAvailable.OneSize());
        }
    }

    public class LinPerfomance
    {
        public LinPerfomance()
        {
            // nothing to do
        }

        /// <summary>
        /// Measures only the current process. It compares `TotalProcessorTime` before and after a
        /// one-second delay, divides by processor count times elapsed wall time, and always reports
        /// 0.0 for available RAM.
        /// </summary>
        public async Task<(double Cpu1, double Cpu2, double RamAvail)> Get()
        {
            var startTime = DateTime.UtcNow;
            var startCpuUsage = Process.GetCurrentProcess().TotalProcessorTime;

            var stopWatch = new Stopwatch();
            stopWatch.Start();
            await Task.Delay(1000);
            stopWatch.Stop();

            var endTime = DateTime.UtcNow;
            var endCpuUsage = Process.GetCurrentProcess().TotalProcessorTime;

            var cpuUsedMs = (endCpuUsage - startCpuUsage).TotalMilliseconds;
            var totalMsPassed = (endTime - startTime).TotalMilliseconds;

            // Example: 500 ms of CPU over 1000 ms on 4 processors gives 500 / (4 * 1000) = 0.125,
            // and 12.5 as a percentage.
            var cpuUsageTotal = cpuUsedMs / (Environment.ProcessorCount * totalMsPassed);

            var cpuUsagePercentage = cpuUsageTotal * 100;
            return (cpuUsageTotal.OneSize(), cpuUsagePercentage.OneSize(), 0.0);
        }
    }
}
