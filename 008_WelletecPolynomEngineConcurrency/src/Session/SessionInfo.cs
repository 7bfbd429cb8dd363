/*
 * Holds one session's identity, its state, its concurrency mode and three database timestamps.
 * Each timestamp is also exposed shifted by the offset between the local clock and the database
 * clock. SetState raises StateChange only when the state actually changes. The lock methods just
 * wrap a recursive reader-writer lock, which this class never takes itself, so callers must pair
 * each Enter with its Exit.
 */
using System;
using System.Threading;
using Welletec.Polynom.Common.Hashes;

namespace Welletec.Polynom.Engine.Concurrency.Session
{
    public class SessionInfo
    {
        /// <summary>
        /// SupportsRecursion lets a thread that already holds the lock enter it again without
        /// deadlocking.
        /// </summary>
        private readonly ReaderWriterLockSlim _sysinfoLocker = new ReaderWriterLockSlim(LockRecursionPolicy.SupportsRecursion);
        private TimeSpan _timeDelta;

        public SessionInfo(ConcurrencyMode concurrencyMode)
        {
            State = SessionState.Active;
            ConcurrencyMode = concurrencyMode;
            Id = Guid.NewGuid();

            ProcessName = "Unknown";
            MachineName = Environment.MachineName;
            UserName = string.Empty;

            // A single clock read makes all three timestamps start out equal.
            DateTime dt = DateTime.Now;
            DbStartTime = dt;
            DbActiveTime = dt;
            DbLastUpdateTime = dt;

            IsExclusiveMode = false;
            IsWrite = false;
        }

        /// <summary>
        /// Id and State are overwritten after chaining, so this constructor raises no StateChange
        /// event.
        /// </summary>
        public SessionInfo(Guid id, SessionState state)
            : this(ConcurrencyMode.ReadWrite)
        {
            Id = id;
            State = state;
        }

        public Guid Id { get; }

        /// <summary>
        /// This is a 32-bit FNV-1a hash of the Guid's bytes, recomputed on each read, so different
        /// sessions can share a ShortId.
        /// </summary>
        public int ShortId => Fnv1A.ComputeHash32(Id.ToByteArray());

        public SessionState State { get; private set; }

        public ConcurrencyMode ConcurrencyMode { get; set; }

        public bool IsActive => State == SessionState.Active;

        public bool IsDisconnected => State == SessionState.Disconnected;

        public bool IsFaulted => State == SessionState.Faulted;

        public string ProcessName { get; set; }

        public string MachineName { get; set; }

        public string UserName { get; set; }

        public DateTime DbStartTime { get; set; }

        /// <summary>
        /// _timeDelta stays zero until CalculateTimeDelta runs, so until then StartTime equals
        /// DbStartTime.
        /// </summary>
        public DateTime StartTime => DbStartTime + _timeDelta;

        public DateTime DbActiveTime { get; set; }

        public DateTime ActiveTime => DbActiveTime + _timeDelta;

        public DateTime DbLastUpdateTime { get; set; }

        public DateTime LastUpdateTime => DbLastUpdateTime + _timeDelta;

        public bool IsExclusiveMode { get; set; }

        public bool IsWrite { get; set; }

        public bool IsAdministrator { get; set; }

        public IObjectSpaceLogger ObjectSpaceLogger { get; set; }

        /// <summary>
        /// For example, if the local clock reads 12:00:05 while the database reads 12:00:00, the
        /// delta is 5 s, and a DbActiveTime of 11:59:00 becomes an ActiveTime of 11:59:05.
        /// </summary>
        public void CalculateTimeDelta(DateTime databaseNow)
        {
            _timeDelta = DateTime.Now - databaseNow;
        }

        public void SetState(SessionState state)
        {
            if (State == state)
            {
                return;
            }

            SessionState prevState = State;
            State = state;

            // State is already updated before the event fires, so handlers reading State see the
            // new value.
            RaiseStateChangeEvent(prevState, State);
        }

        public event SessionStateChangeHandler StateChange;

        internal void RaiseStateChangeEvent(SessionState oldState, SessionState newState)
        {
            StateChange?.Invoke(this, new SessionStateChangeEventArgs(oldState, newState));
        }

        public void EnterWriteLock()
        {
            _sysinfoLocker.EnterWriteLock();
        }

        public void ExitWriteLock()
        {
            _sysinfoLocker.ExitWriteLock();
        }

        public void EnterReadLock()
        {
            _sysinfoLocker.EnterReadLock();
        }

        public void ExitReadLock()
        {
            _sysinfoLocker.ExitReadLock();
        }
    }
}
