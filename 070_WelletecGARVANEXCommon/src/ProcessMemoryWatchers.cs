/*
 * Keeps one shared list of ProcessMemoryWatcher objects, which callers address by the uid that
 * StartWatch returns. StopWatch finds a watcher by uid: a started one is stopped and given an 1800
 * StableTimer, and one not yet started gets a 3 StartTimer, each wired to that watcher's callback.
 * OnStableTimer drops the entry by uid, and an unknown uid is ignored by both lookups.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;

namespace Welletec.GARVANEX.Common
{
    public static class ProcessMemoryWatchers
    {
        public static List<ProcessMemoryWatcher> watchers = new List<ProcessMemoryWatcher>();

        public static event EventHandler StartNotify;
        public static event EventHandler StopNotify;

        public static string StartWatch(string procName, ILogger logger, string desc)
        {
            ProcessMemoryWatcher watcher = new ProcessMemoryWatcher(procName, logger, desc);
            watchers.Add(watcher);

            return watcher.uid;
        }

        public static async Task StopWatch(string uid)
        {
            // Find returns the first watcher with this uid, or null, in which case StopWatch does
            // nothing.
            ProcessMemoryWatcher watcher = watchers.Find(w => w.uid == uid);
            if(watcher != null)
            {
                if (watcher.Started)
                {
                    await watcher.Stop(false);
                    watcher.watcherTimer = new SimpleTimer("StableTimer", 1800, watcher.OnStableTimer);
                }
                else
                {
                    watcher.watcherTimer = new SimpleTimer("StartTimer", 3, watcher.OnStartWaitTimer);
                }
            }
        }

        public static void OnStableTimer(string uid)
        {
            ProcessMemoryWatcher watcher = watchers.Find(w => w.uid == uid);

            if(watcher != null)
            {
                watchers.Remove(watcher);                
            }
        }
    }
}
