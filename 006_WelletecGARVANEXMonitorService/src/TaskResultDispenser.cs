/*
 * Keeps one record per task and host pair, holding a command state, a time and a one-slot
 * semaphore, created on first lookup and then shared by every caller asking for that pair. A timer
 * starts 30 minutes after construction and then fires every 10 minutes, dropping each record whose
 * ResultTime is more than 180 minutes old. Dispose stops the timer and clears all records.
 */
using Welletec.GARVANEX.Grpc;
using NLog;
using System.Collections.Concurrent;

namespace Welletec.GARVANEX.MonitorService
{
    public class TaskResultDispenser : IDisposable
    {
        private int _currentId = 0;
        /// <summary>
        /// Keys are (TaskId, HostId) tuples, so the same task on different hosts gets separate
        /// records.
        /// </summary>
        private readonly ConcurrentDictionary<(int, int), TaskResultHistory> _history = new();
        private readonly object _removeLock = new();
        private const int MAX_AGE_MINUTES = 180;
        private readonly Timer _removeOldTimer;
        private bool _disposed = false;

        public TaskResultDispenser()
        {
            _removeOldTimer = new Timer(RemoveOldest, null, TimeSpan.FromMinutes(30), TimeSpan.FromMinutes(10));
        }

        public TaskResultHistory GetHistory(TaskResult taskResult)
        {
            var key = (taskResult.TaskId, taskResult.HostId);
            // When a record already exists, the state passed in is ignored and the stored record
            // is returned unchanged.
            return _history.GetOrAdd(key, k => new TaskResultHistory(taskResult.State));
        }

        public TaskResultHistory GetHistory(int taskId, int hostId, Welletec.GARVANEX.Grpc.CommandState state)
        {
            var key = (taskId, hostId);
            return _history.GetOrAdd(key, k => new TaskResultHistory(state));
        }

        private void RemoveOldest(object? state)
        {
            // TryEnter makes an overlapping timer tick return at once instead of waiting for the
            // running sweep.
            if (!Monitor.TryEnter(_removeLock))
            {
                return;
            }
            try
            {
                // Выходим если история команд пуста
                if (_history.IsEmpty)
                {
                    return;
                }
                // Старое время (определяем все задачи которые не менялись 180 минут) 
                DateTime oldTime = DateTime.Now - TimeSpan.FromMinutes(MAX_AGE_MINUTES);

                foreach (var pair in _history)
                {                    
                    if (pair.Value.ResultTime < oldTime)
                    {
                        // Release wakes one waiter before removal; if the semaphore is already
                        // free, its maximum count of 1 makes Release throw, and the empty catch
                        // swallows that.
                        try
                        {
                            // Освобождаем семафор
                            pair.Value.Semaphore.Release();
                        }
                        catch { }
                        // ConcurrentDictionary allows removal while its enumerator is running.
                        _history.TryRemove(pair.Key, out _);                     
                    }
                }
            }
            catch (Exception)
            {
            }
            finally
            {
                Monitor.Exit(_removeLock);
            }
        }
        public void Dispose()
        {
            if (!_disposed)
            {
                _disposed = true;

                _removeOldTimer?.Dispose();

                _history.Clear();
            }
        }

    }
    public class TaskResultHistory
    {
        public CommandState State { get; set; }
        public DateTime ResultTime { get; set; }
        public SemaphoreSlim Semaphore { get; } = new SemaphoreSlim(1, 1);
        public TaskResultHistory(CommandState state)
        {
            State = state;
            ResultTime = DateTime.Now;
        }
    }
}
