using System.Diagnostics;
using Microsoft.Extensions.Logging;

namespace Welletec.GARVANEX.Common
{
    /// <summary>
    /// Watches the memory of the processes of one name once a second and logs the peak when
    /// stopped. Started turns true when such a process is first seen.
    /// </summary>
    public class ProcessMemoryWatcher
    {
        private readonly string _procName;
        private readonly string _desc;
        private readonly ILogger? _logger;
        private readonly SimpleTimer _sampleTimer;
        private long _maxPrivateMemory;

        public string uid { get; } = Guid.NewGuid().ToString("N");
        public bool Started { get; private set; }
        /// <summary>The timer that ProcessMemoryWatchers runs for this watcher after a stop request.</summary>
        public SimpleTimer? watcherTimer { get; set; }
        public long MaxPrivateMemory => Interlocked.Read(ref _maxPrivateMemory);

        public ProcessMemoryWatcher(string procName, ILogger? logger, string desc)
        {
            _procName = procName;
            _logger = logger;
            _desc = desc;
            _sampleTimer = new SimpleTimer("MemoryWatch " + procName, 1, Sample, true);
        }

        private void Sample()
        {
            foreach (var p in Process.GetProcessesByName(_procName))
            {
                using (p)
                {
                    try
                    {
                        Started = true;
                        long mem = p.PrivateMemorySize64;
                        long max;
                        while (mem > (max = Interlocked.Read(ref _maxPrivateMemory)) &&
                               Interlocked.CompareExchange(ref _maxPrivateMemory, mem, max) != max) { }
                    }
                    catch (InvalidOperationException) { }
                }
            }
        }

        /// <summary>Stops sampling; unless silent, logs the peak memory seen.</summary>
        public Task Stop(bool silent)
        {
            _sampleTimer.Stop("ProcessMemoryWatcher.Stop");
            _sampleTimer.Dispose();
            if (!silent)
                CommonData.LogInfo(_logger, $"{_desc}: процесс {_procName}, пик памяти {CommonFunc.BytesTo(MaxPrivateMemory)}");
            return Task.CompletedTask;
        }

        public void OnStableTimer() => ProcessMemoryWatchers.OnStableTimer(uid);

        public void OnStartWaitTimer() => _ = ProcessMemoryWatchers.StopWatch(uid);
    }
}
