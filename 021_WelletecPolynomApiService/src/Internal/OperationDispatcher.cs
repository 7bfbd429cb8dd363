/*
 * Serializes operation execution: every run holds the _operationLock monitor, plus the core object
 * manager's Lock and Unlock around its work. Sync-over-async operations are registered, queued,
 * and drained in FIFO order by a thread-pool worker. Real async operations are registered first,
 * then started one by one on the thread pool, and can call SwitchOperation to give up the lock
 * midway and take it again. PrepareToExecute acquires the monitor by spinning with TryEnter until
 * it succeeds, the operation has already started, or disposal begins. Locking _operationImpls
 * guards the registry, the queue and the abort loop in Dispose.
 */
using System;
using System.Collections.Generic;
using System.Threading;

using Welletec.Polynom.Api.Service.Implementations.Operations;
using Welletec.Polynom.Common;
using Welletec.Polynom.Common.Extensions;
using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Common.Threads;
using Welletec.Polynom.Engine.Common;
using Welletec.Polynom.Engine.Concurrency.Interfaces;
using Welletec.Polynom.Engine.Core.Interfaces;

namespace Welletec.Polynom.Api.Service.Internal;

/// <summary>
/// Запускает операции, следит чтобы в каждый момент мог выполняться только один запрос.
/// Выполняет запросы в порядке очереди.
/// </summary>
internal class OperationDispatcher : IDisposable
{
    /// <summary>
    /// Its Lock and Unlock bracket every executed operation.
    /// </summary>
    private readonly ICoreObjectManager _coreObjectManager;

    /// <summary>
    /// Entered in PrepareToExecute and exited in StartBatchOfOperationsDirect or
    /// OnAfterExecuteOperation; Monitor requires the exit to happen on the entering thread, so each
    /// acquire and its release stay on the same worker thread.
    /// </summary>
    private readonly object _operationLock;

    private readonly Dictionary<ApiObjectIdentifier, AsyncOperationImpl> _operationImpls;

    private readonly Queue<SyncOverAsyncOperationImpl> _operations;

    /// <summary>
    /// _disposing stops new starts and the spin loop, while _disposed stops the queue from being
    /// drained.
    /// </summary>
    private bool _disposed;
    private bool _disposing;

    public OperationDispatcher(ICoreObjectManager coreObjectManager)
    {
        _coreObjectManager = coreObjectManager;
        _operationLock = new object();
        _operationImpls = new Dictionary<ApiObjectIdentifier, AsyncOperationImpl>();
        _operations = new Queue<SyncOverAsyncOperationImpl>();
    }

    public void Dispose()
    {
        // Repeated calls do nothing.
        if (_disposing || _disposed)
            return;

        try
        {
            _disposing = true;

            // Every registered operation is aborted; _disposed is set in the finally block even if
            // an Abort throws.
            lock (_operationImpls)
            {
                foreach (AsyncOperationImpl asyncOperationImpl in _operationImpls.Values)
                    asyncOperationImpl.Abort();
            }
        }
        finally
        {
            _disposed = true;
        }
    }

    /// <summary>
    /// Запускает операции из очереди в текущем потоке.
    /// </summary>
    private void StartBatchOfOperationsDirect()
    {
        // Precondition: the caller already holds _operationLock. The loop drains every queued
        // operation, not just the one that triggered it, and the finally block releases the
        // monitor even if an operation throws.
        try
        {
            while (true)
            {
                SyncOverAsyncOperationImpl operation;

                lock (_operationImpls)
                    operation = !_disposed && _operations.Count > 0 ? _operations.Dequeue() : null;

                if (operation == null)
                    break;

                operation.Reset();

                // The core object manager is locked and unlocked around each queued operation
                // separately.
                OnBeforeExecuteFirstOperation();

                try
                {
                    operation.Start();
                }
                finally
                {
                    OnAfterExecuteLastOperation();
                }
            }
        }
        finally
        {
            Monitor.Exit(_operationLock);
        }
    }

    private void StartBatchOfOperationsIndirect(object state)
    {
        // The triggering operation is used only for the Started check in PrepareToExecute. If an
        // earlier batch has already run it, this worker returns without taking the lock.
        var operationImpl = (SyncOverAsyncOperationImpl)state;

        if (!PrepareToExecute(operationImpl))
            return; // блокировку не удалось захватить либо выполнение прекращено

        StartBatchOfOperationsDirect();
    }

    /// <summary>
    /// Запускает синхронные асинхронные операции в потоке ThreadPool.
    /// </summary>
    public void StartSyncOperation(SyncOverAsyncOperationImpl operationImpl)
    {
        // Ignored once disposal has begun.
        if (_disposing)
            return;

        lock (_operationImpls)
        {
            // A duplicate identifier is neither queued nor given a second worker.
            if (!_operationImpls.TryAdd(operationImpl.Id, operationImpl))
                return;

            _operations.Enqueue(operationImpl);
        }

        ThreadPool.QueueUserWorkItem(StartBatchOfOperationsIndirect, operationImpl);
    }

    /// <summary>
    /// Запуск реальных операций осуществляется с помощью метода SwitchOperation, который делает подстановку операции.
    /// </summary>
    public void AddAsyncOperation(RealAsyncOperationImpl realAsyncOperationImpl)
    {
        // Only registers the operation; StartAsyncOperation starts it later. Duplicate identifiers
        // are ignored.
        lock (_operationImpls)
            _operationImpls.TryAdd(realAsyncOperationImpl.Id, realAsyncOperationImpl);
    }

    /// <summary>
    /// Запустить асинхронную операцию.
    /// </summary>
    public void StartAsyncOperation(ApiObjectIdentifier operationId)
    {
        if (_disposing)
            return;
        
        AsyncOperationImpl operationImpl;

        lock (_operationImpls)
        {
            // Unknown identifiers are ignored; otherwise the operation is reset and handed to a
            // thread-pool worker.
            if (!_operationImpls.TryGetValue(operationId, out operationImpl))
                return;
        }

        operationImpl.Reset();
        ThreadPool.QueueUserWorkItem(StartRealAsyncOperation, operationImpl);
    }

    /// <summary>
    /// Returns true only when the monitor is held, the operation has not started and disposal has
    /// not begun. Each outer pass makes up to 11 TryEnter attempts with Spin2 backoff between them;
    /// if another thread keeps the lock, the passes repeat until it is freed. If disposal begins
    /// after the lock was taken, the monitor is released and false is returned.
    /// </summary>
    private bool PrepareToExecute(AsyncOperationImpl operationImpl)
    {
        while (!_disposing)
        {
            // Ждем, пока кто-то отпустит lock.
            for (int i = 0; i < 11; i++)
            {
                if (operationImpl.Started)
                    break;

                operationImpl.Acqured = Monitor.TryEnter(_operationLock);

                if (operationImpl.Acqured)
                    break;

                ThreadUtility.Spin2(i);
            }

            if (operationImpl.Acqured || operationImpl.Started)
                break;
        }

        if (!_disposing && !operationImpl.Started)
            return operationImpl.Acqured;

        if (operationImpl.Acqured)
            Monitor.Exit(_operationLock);

        operationImpl.Acqured = false;

        return false;
    }

    /// <summary>
    /// Выполняет запросы, которые были созданы вызовом метода CreateRealAsyncOperation.
    /// </summary>
    private void StartRealAsyncOperation(object state)
    {
        var operationImpl = (RealAsyncOperationImpl)state;

        if (!PrepareToExecute(operationImpl))
            return; // блокировку не удалось захватить либо выполнение прекращено

        OnBeforeExecuteFirstOperation();

        // как только эта операция уже выполняется - то ставим этот флаг, чтобы в этом потоке операции выполнялись под lock.
        operationImpl.ExternLockAcqured = true;

        // ExternLockAcqured is set only after the core lock is taken, so OnAfterExecuteOperation
        // unlocks the core only when it was actually locked.
        try
        {
            operationImpl.Start();
        }
        finally
        {
            OnAfterExecuteOperation(operationImpl);
        }
    }

    /// <summary>
    /// Undoes the acquisition: it unlocks the core if flagged, exits the monitor if held, and
    /// clears both flags even when Unlock throws.
    /// </summary>
    private void OnAfterExecuteOperation(RealAsyncOperationImpl operationImpl)
    {
        try
        {
            if (operationImpl.ExternLockAcqured)
                OnAfterExecuteLastOperation();
        }
        finally
        {
            if (operationImpl.Acqured)
                Monitor.Exit(_operationLock);

            operationImpl.Acqured = false;
            operationImpl.ExternLockAcqured = false;
        }
    }

    private void OnBeforeExecuteFirstOperation()
    {
        _coreObjectManager.Lock();
    }

    private void OnAfterExecuteLastOperation()
    {
        _coreObjectManager.Unlock();
    }

    /// <summary>
    /// Called from a running real async operation on its own thread to let others run. It releases
    /// both locks, sleeps for one millisecond, and reacquires them. If reacquiring fails during
    /// disposal, both flags stay false, so a later OnAfterExecuteOperation does nothing.
    /// </summary>
    public void SwitchOperation(RealAsyncOperationImpl operationImpl)
    {
        // если других операций нет - то просто выходим
        lock (_operationImpls)
        {
            // With only this operation registered, no other operation could take the lock.
            if (_operationImpls.Count <= 1)
                return;
        }

        OnAfterExecuteOperation(operationImpl);

        // даем другим операциям возможность захватить lock
        Thread.Sleep(1);

        // Only proceeds if PrepareToExecute reacquired the monitor; otherwise it returns with no
        // locks held.
        if (!PrepareToExecute(operationImpl))
            return;

        OnBeforeExecuteFirstOperation();

        // как только эта операция уже выполняется - то ставим этот флаг, чтобы в этом потоке операции выполнялись под lock.
        operationImpl.ExternLockAcqured = true;
    }

    public AsyncOperationImpl GetAsyncOperationImpl(ApiObjectIdentifier operationId)
    {
        // Returns null for an unknown identifier.
        lock (_operationImpls)
            return _operationImpls.GetValueOrDefault(operationId);
    }

    public void RemoveOperationImpls(IReadOnlyCollection<ApiObjectIdentifier> guids)
    {
        // The outer lock is held for the whole batch; the nested calls re-enter it, which Monitor
        // allows.
        lock (_operationImpls)
        {
            foreach (ApiObjectIdentifier g in guids)
            {
                AsyncOperationImpl operationImpl = GetAsyncOperationImpl(g);

                if (operationImpl != null)
                    RemoveOperationImpl(operationImpl);
            }
        }
    }

    public void RemoveOperationImpl(AsyncOperationImpl operationImpl)
    {
        lock (_operationImpls)
        {
            _operationImpls.Remove(operationImpl.Id);
            // OnRelease runs while the registry lock is held.
            operationImpl.OnRelease();
        }
    }
}
