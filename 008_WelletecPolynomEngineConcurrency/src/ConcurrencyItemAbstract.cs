/*
 * Base for a session-bound concurrency item. Its state properties read and write a SessionInfo,
 * and coordination calls (exclusive mode, write locks, active-session checks, updates) are
 * forwarded to an IConcurrencyManager. Disposal takes the instance lock, logs the session closing
 * and then disconnects. Disconnecting ends exclusive mode if it is held and removes the item
 * through ConcurrencyManagerFactory. Subclasses supply Vault, TryLock, Update(package, force) and
 * CheckDisconnected.
 */
using System;
using System.Diagnostics;
using System.Threading;

using Welletec.Polynom.Engine.Concurrency.Interfaces;
using Welletec.Polynom.Engine.Concurrency.Package;
using Welletec.Polynom.Engine.Concurrency.Session;
using Welletec.Polynom.Engine.Orm.Interfaces;
using Welletec.Polynom.Tools;
using Welletec.Polynom.Tools.Log;

namespace Welletec.Polynom.Engine.Concurrency;

public abstract class ConcurrencyItemAbstract : IConcurrencyItem, IAbleToUpdateConcurrencyItem
{
    #region Implementation of IDisposable

    /// <summary>
    /// Shared by Dispose and by Lock/Unlock, so a thread holding Lock blocks disposal from other
    /// threads; Monitor is reentrant, so the holding thread itself can still dispose.
    /// </summary>
    private readonly object _locker = new();

    protected ConcurrencyItemAbstract(SessionInfo sessionInfo, IConcurrencyManager concurrencyManager)
    {
        SessionInfo = sessionInfo;
        ConcurrencyManager = concurrencyManager;
    }

    /// <summary>
    /// Any exception reaching this point is only traced, so callers never see a failure during
    /// teardown.
    /// </summary>
    public void Dispose()
    {
        try
        {
            Dispose(true);
        }
        catch (Exception ex)
        {
            Trace.TraceError(ex.Message);
        }
    }

    protected virtual void Dispose(bool disposing)
    {
        lock (_locker)
        {
            //
            // Дисконнекты нужно сделать до закрытия контекста mssql DbConnector, иначе будут ошибки и может sql
            // процесс пользователя останется висеть на сервере 
            //
            try
            {
                SessionInfo.ObjectSpaceLogger?.LogSessionClosing();
            }
            catch (Exception ex)
            {
                Logger.Current.Error(ex);
            }
            finally
            {
                // Runs in finally so the item is detached and marked disposed even when
                // session-close logging throws.
                Disconnect();
                IsDisposed = true;
            }
        }
    }

    protected bool IsDisposed { get; set; }

    #endregion

    #region Implementation of IConcurrencyItem

    public int ShortId => SessionInfo.ShortId;
    public  abstract string Vault { get; }
    public SessionInfo SessionInfo { get; }
    public IConcurrencyManager ConcurrencyManager { get; }

    public Guid Id => SessionInfo.Id;

    public ConcurrencyMode ConcurrencyMode
    {
        get => SessionInfo.ConcurrencyMode;
        set => SessionInfo.ConcurrencyMode = value;
    }

    public bool IsReadWrite => ConcurrencyMode == ConcurrencyMode.ReadWrite;

    /// <summary>
    /// Оперативный сеанс
    /// </summary>
    public bool IsActive => SessionInfo.IsActive;

    /// <summary>
    /// Сеанс отсоединен
    /// </summary>
    public bool IsDisconnected => SessionInfo.IsDisconnected;

    /// <summary>
    /// Сеанс поврежден (нужна полная перезагрузка)
    /// </summary>
    public bool IsFaulted => SessionInfo.IsFaulted;

    public bool IsExclusiveMode
    {
        get => SessionInfo.IsExclusiveMode;
        set => SessionInfo.IsExclusiveMode = value;
    }

    /// <summary>
    /// Lock and Unlock must be paired on the same thread; Monitor.Exit throws
    /// SynchronizationLockException if the calling thread does not hold the lock.
    /// </summary>
    public virtual void Lock() => Monitor.Enter(_locker);
    public virtual void Unlock() => Monitor.Exit(_locker);

    public bool CheckExclusiveMode() => ConcurrencyManager.CheckExclusiveMode(this);

    public virtual void BeginExclusiveMode()
    {
        ConcurrencyManager?.BeginExclusiveMode(this);
    }

    public virtual void EndExclusiveMode()
    {
        ConcurrencyManager?.EndExclusiveMode(this);
    }

    public abstract bool TryLock(TimeSpan time);

    public void Update()
    {
        ConcurrencyManager.Update(this);
    }

    #region Implementation of IAbleToUpdateConcurrencyItem

    public abstract bool Update(UpdatePackage updatePackage, bool force);
    /// <summary>
    /// The manager's write lock is requested only when there are changes and the mode is ReadWrite;
    /// otherwise exception stays null and mutexScope is returned as passed in. For example,
    /// hasChanges true with a non-ReadWrite mode returns without touching mutexScope.
    /// </summary>
    public void WriteLock(bool hasChanges, ref ITransactionScope mutexScope, out Exception exception)
    {
        exception = null;

        if (!hasChanges)
            return;

        if (!IsReadWrite)
            return;

        ConcurrencyManager.WriteLock(ref mutexScope, out exception);
    }

    public void WriteUnlock(ITransactionScope mutexScope)
    {
        ConcurrencyManager.WriteUnlock(mutexScope);
    }

    #endregion

    public virtual bool CheckActiveSession()
    {
        // Items that are not read-write count as active without asking the manager.
        return !IsReadWrite || ConcurrencyManager.CheckActiveSession(this);
    }

    public abstract bool CheckDisconnected();

    public virtual void Disconnect()
    {
        try
        {
            // The inner finally removes the item even if ending exclusive mode throws. The outer
            // catch logs the error, so Disconnect does not throw into Dispose.
            try
            {
                if (IsExclusiveMode)
                    EndExclusiveMode();
            }
            finally
            {
                ConcurrencyManagerFactory.RemoveItem(ConcurrencyManager, this);
            }
        }
        catch (Exception ex)
        {
            Logger.Current.Error(ex);
        }
    }

    #endregion
    public event RefreshHandler RefreshEvent;

    public void RaiseAutoRefreshEvent(RefreshEventType type, UpdatePackage updatePackage)
    {
        // With no subscribers this is a no-op; handlers run synchronously on the calling thread.
        RefreshEvent?.Invoke(this, new RefreshEventArgs(type, updatePackage));
    }
}
