/*
 * Holds two cooperating pieces. WaitingQueueSettings is a static relay that raises events whose
 * sender carries the payload, such as a (queueName, value) tuple, with empty event args.
 * WaitTicket is a one-shot work item with two completion sources: busyTcs is set when processing
 * is allowed and completeTcs when it ends. A waiter calls WaitForBusyAsync and then
 * WaitForCompleteAsync, while the queue side calls BusyAsync and later CompleteAsync or
 * CancelAsync. stateLock guards the disposed flag and the lifetime token source, and once the
 * ticket is disposed every later call does nothing and both waits return true at once.
 */
using System;
using Microsoft.Extensions.Logging;
using System.Threading;
using System.Threading.Tasks;


namespace Welletec.GARVANEX.Common.Regulator
{
    /// <summary>
    /// Subscribers must cast the sender to read the payload, because EventArgs.Empty carries
    /// nothing.
    /// </summary>
    public static class WaitingQueueSettings
    {
        public static event EventHandler MaxBufferSizeNotify;
        public static event EventHandler LogWaitingQueueNotify;
        public static event EventHandler LogNextQueueNotify;
        public static event EventHandler PullWaitingQueueNotify;
        public static event EventHandler AgentCountNotify;

        public static bool UseHostInstPathCrunch { get; set; } = false;

        public static void SetBufferSize(string queueName, int bufferSize)
        {
            MaxBufferSizeNotify?.Invoke((queueName, bufferSize), EventArgs.Empty);
        }
        public static void LogWaitingQueue(string queueName, bool log)
        {
            LogWaitingQueueNotify?.Invoke((queueName, log), EventArgs.Empty);
        }
        public static void LogNextQueue(string queueName, bool log)
        {
            LogNextQueueNotify?.Invoke((queueName, log), EventArgs.Empty);
        }
        public static void PullWaitingQueue(string queueName)
        {
            PullWaitingQueueNotify?.Invoke(queueName, EventArgs.Empty);
        }
        public static void SetAgentCount(int agentCount)
        {
            AgentCountNotify?.Invoke(agentCount, EventArgs.Empty);
        }
    }

    public class WaitTicket<T> : IDisposable where T : IEquatable<T>
    {
        #region Notifies
        public event EventHandler<EventArgs> BusyNotify;
        public event EventHandler<EventArgs> CompleteNotify;
        public event EventHandler<EventArgs> CancelNotify;
        #endregion

        #region Properties
        public object Key { get; }

        public object Version { get; }

        public T Id { get; }

        public int Number { get; }

        public int LifeLimitSec { get; set; }

        public string Source { get; }

        public string ParentDesc { get; }

        public DateTime StartTime { get; private set; }

        public bool Changed { get; private set; }

        public bool Instead { get; private set; }

        public bool Skipped { get; private set; }

        public bool Disposed => disposed;

        /// <summary>
        /// Measured from StartTime, which StartLifetime resets; with LifeLimitSec 30 and a start 31
        /// seconds ago this is true.
        /// </summary>
        public bool Overdue => DateTime.Now.Subtract(StartTime).TotalSeconds > LifeLimitSec;

        #endregion

        #region Task
        private readonly TaskCompletionSource<bool> busyTcs = new TaskCompletionSource<bool>();
        private readonly TaskCompletionSource<bool> completeTcs = new TaskCompletionSource<bool>();
        /// <summary>
        /// Cancels itself after LifeLimitSec seconds and is replaced on each StartLifetime;
        /// WaitForBusyAsync waits on its token.
        /// </summary>
        private CancellationTokenSource lifetimeCts;
        private CancellationTokenRegistration? timeoutRegistration;
        #endregion Task

        #region Fields
        private readonly object stateLock = new object();

        /// <summary>
        /// Volatile so the checks made outside stateLock see the latest value.
        /// </summary>
        private volatile bool disposed = false;

        private bool _logWaitingQueue;
        #endregion

        #region Constructors

        /// <summary>
        /// StartTime is set here, but no lifetime token exists until StartLifetime runs.
        /// </summary>
        public WaitTicket(T id, int number, int lifeLimitSec, string source, string parentDesc, bool logWaitingQueue, object key = null, object version = null)
        {
            Id = id;
            Number = number;
            Key = key;
            Version = version;
            LifeLimitSec = lifeLimitSec;
            Source = source;
            ParentDesc = parentDesc;
            StartTime = DateTime.Now;
            this._logWaitingQueue = logWaitingQueue;
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// An explicit timeout replaces LifeLimitSec before the old token source is disposed and a
        /// new one is made. A zero limit gives an already-cancelled token, so a wait on it ends at
        /// once.
        /// </summary>
        public void StartLifetime( int? timeoutSec = null)
        {
            lock (stateLock)
            {
                if (disposed) return;
                StartTime = DateTime.Now;
                if (timeoutSec.HasValue)
                {
                    LifeLimitSec = timeoutSec.Value;
                }
                ResetLifeTimeout();
                lifetimeCts = new CancellationTokenSource(TimeSpan.FromSeconds(LifeLimitSec));
            }
        }

        /// <summary>
        /// Returns true when BusyAsync grants processing or the ticket was already disposed, and
        /// false on a timeout, on CancelAsync, or on a Dispose that cancels busyTcs.
        /// </summary>
        public async Task<bool> WaitForBusyAsync(int timeoutSec, ILogger logger)
        {
            if (disposed) return true;
            try
            {
                StartLifetime(timeoutSec);

                CancellationToken lifetimeToken;
                lock (stateLock)
                {
                    // Null when StartLifetime returned early because the ticket was disposed in
                    // the meantime.
                    if (lifetimeCts == null) return false;
                    lifetimeToken = lifetimeCts.Token;
                }
                if (lifetimeToken == CancellationToken.None)
                {
                    return false;
                }
                return await busyTcs.Task.WaitAsync(lifetimeToken);
            }
            catch (OperationCanceledException)
            {
                // Logs only a genuine timeout, not a cancellation caused by disposal or a busy
                // result that arrived at the same moment.
                if (!disposed && !busyTcs.Task.IsCompleted)
                {
                    if (_logWaitingQueue && logger != null)
                        CommonData.LogError(logger, $"{this.Caption}.WaitForBusy: Таймаут ожидания в очереди {this}");
                }
                return false;
            }
        }

        /// <summary>
        /// Uses its own timeout, separate from the lifetime token. CompleteAsync sets true before
        /// disposing, and the later TrySetCanceled leaves that result in place, so the waiter sees
        /// true.
        /// </summary>
        public async Task<bool> WaitForCompleteAsync(int timeoutSec)
        {
            if (disposed) return true;
            try
            {
                using (var completeCts = new CancellationTokenSource(TimeSpan.FromSeconds(timeoutSec)))
                {
                    return await completeTcs.Task.WaitAsync(completeCts.Token);
                }
            }
            catch (OperationCanceledException)
            {
                if (!disposed)
                {
                    if (_logWaitingQueue)
                        CommonData.LogError($"{this.Caption}.WaitForComplete: Таймаут ожидания завершения {this}");
                }
                return false;
            }
        }

        /// <summary>
        /// Granting busy restarts the lifetime with the current LifeLimitSec, so Overdue then
        /// counts from the moment of the grant. Handlers run outside stateLock.
        /// </summary>
        public Task BusyAsync(string reason, ILogger logger)
        {
            lock (stateLock)
            {
                if (disposed) return Task.CompletedTask;
                StartLifetime();
                busyTcs.TrySetResult(true);
            }
            BusyNotify?.Invoke(this, new TicketEventArgs(this, "Busy" + reason, this.ToString()));
            if (_logWaitingQueue)
            {
                if (logger != null)
                    CommonData.LogInfo(logger, $"{this.Caption}.Busy: Разрешена обработка {this}. Причина: {reason}");
            }
            return Task.CompletedTask;
        }

        /// <summary>
        /// Only the first call on a live ticket sets the result and raises CompleteNotify; the
        /// Dispose that follows clears the handlers, so they must be raised before it.
        /// </summary>
        public Task CompleteAsync(string reason, ILogger logger)
        {
            bool notified = false;
            lock (stateLock)
            {
                if (!disposed)
                {
                    notified = true;
                    completeTcs.TrySetResult(true);
                }
            }

            if (notified)
            {
                CompleteNotify?.Invoke(this, new TicketEventArgs(this, "Complete(" + reason + ")", this.ToString()));
                if (logger != null && _logWaitingQueue)
                {
                    CommonData.LogInfo(logger, $"{this.Caption}.Complete: Завершена обработка {this}. Причина: {reason}");
                }
                Dispose();
            }
            return Task.CompletedTask;
        }

        /// <summary>
        /// Marks the ticket disposed under the lock so concurrent calls return, resolves both waits
        /// with false, and raises CompleteNotify as well as CancelNotify so completion subscribers
        /// also learn of the cancel.
        /// </summary>
        public async Task CancelAsync(string reason, ILogger logger)
        {
            lock (stateLock)
            {
                if (disposed) return;
                disposed = true;
            }
            busyTcs.TrySetResult(false);
            completeTcs.TrySetResult(false);
            CancelNotify?.Invoke(this, new TicketEventArgs(this, "Cancel(" + reason + ")", this.ToString()));
            CompleteNotify?.Invoke(this, new TicketEventArgs(this, "Cancel(" + reason + ")", this.ToString()));
            if (_logWaitingQueue)
            {
                if (logger != null)
                    CommonData.LogWarning(logger, $"{this.Caption}.Cancel: Отменена обработка {this}. Причина: {reason}");
            }
            Dispose();            
        }

        /// <summary>
        /// This marker and the ones below are ignored once the ticket is disposed.
        /// </summary>
        public void MarkAsChanged(bool changed = true)
        {
            lock (stateLock)
            {
                if (disposed) return;
                this.Changed = changed;
            }
        }

        public void MarkAsReplacement()
        {
            lock (stateLock)
            {
                if (disposed) return;
                this.Instead = true;
            }
        }

        public void MarkAsSkipped(string reason)
        {
            lock (stateLock)
            {
                if (disposed)
                    return;
                Skipped = true;
            }
        }
        #endregion

        #region Private Methods

        /// <summary>
        /// Called while stateLock is already held; the nested lock works because Monitor locks are
        /// re-entrant on the same thread.
        /// </summary>
        private void ResetLifeTimeout()
        {
            lock (stateLock)
            {
                if (disposed) return;

                timeoutRegistration?.Dispose();
                timeoutRegistration = null;
                lifetimeCts?.Dispose();
                lifetimeCts = null;
            }
        }
        #endregion

        #region IDisposable

        /// <summary>
        /// Cancels any wait still pending and drops all event handlers; results that are already
        /// set stay as they are.
        /// </summary>
        public void Dispose()
        {
            lock (stateLock)
            {
                if (disposed)
                    return;
                this.ResetLifeTimeout();
                busyTcs.TrySetCanceled();
                completeTcs.TrySetCanceled();
                this.BusyNotify = null;
                this.CompleteNotify = null;
                this.CancelNotify = null;
                disposed = true;
            }
        }

        private Task DisposeAsync(string reason)
        {
            Dispose();
            return Task.CompletedTask;
        }

        #endregion

        #region ToString

        /// <summary>
        /// Prefix for every log line this ticket writes.
        /// </summary>
        public string Caption => "WaitingQueue(" + ParentDesc + "): WaitTicket";

        /// <summary>
        /// Id 42 with Number 3 prints as 42[3].
        /// </summary>
        public override string ToString()
        {
            return $"{Id}[{Number}]";
        }
        #endregion

    }
}
