/*
 * Provides two async locks built on SemaphoreSlim, each handing out an IDisposable whose Dispose
 * releases what the acquire took. AsyncReaderWriterLock lets readers in freely while the write
 * semaphore is free. A writer first takes that semaphore, then waits on a TaskCompletionSource
 * that the last departing reader completes. TwoPhaseLocker lets a group of parallel holders share
 * one semaphore while an exclusive holder takes it alone, and uses gate semaphores so that a
 * waiting exclusive caller stops new parallel entries. Every releaser ignores repeated Dispose
 * calls.
 */
using System.Collections.Concurrent;
using System.Reflection.Emit;

namespace Welletec.GARVANEX.Common;

/// <summary>
/// Потокобезопасный async аналог ReaderWriterLockSlim, 
/// полученный чисто по технологии SemaphoreSlim
/// </summary>
public class AsyncReaderWriterLock
{

    /// <summary>
    /// Held by a writer for its whole lock; CurrentCount is then 0, which sends new readers to
    /// queue on it.
    /// </summary>
    private readonly SemaphoreSlim _writeSemaphore = new SemaphoreSlim(1, 1);

    private int _readersCount;

    private readonly object _lockObj = new object();

    /// <summary>
    /// Set by a writer that finds readers inside; the reader that brings _readersCount to 0
    /// completes and clears it.
    /// </summary>
    private TaskCompletionSource<bool>? _waitForReadersTcs;

    public async Task<IDisposable> ReaderLockAsync()
    {
        Task waitTask;
        lock (_lockObj)
        {
            if (_writeSemaphore.CurrentCount == 1)
            {
                _readersCount++;
                return new ReaderLockReleaser(this);
            }

            waitTask = _writeSemaphore.WaitAsync();
        }

        // Waiting here admits the reader only after the active writer disposes; the semaphore is
        // then handed straight back so others can proceed.
        await waitTask;

        lock (_lockObj)
        {
            _readersCount++;
        }

        _writeSemaphore.Release();

        return new ReaderLockReleaser(this);
    }

    public async Task<IDisposable> WriterLockAsync()
    {
        await _writeSemaphore.WaitAsync();

        TaskCompletionSource<bool>? tcs = null;

        lock (_lockObj)
        {
            // Readers that entered earlier may still be inside, and new ones are held back by the
            // taken semaphore, so the writer waits only for the current ones to leave.
            if (_readersCount > 0)
            {
                tcs = new TaskCompletionSource<bool>();
                _waitForReadersTcs = tcs;
            }
        }

        if (tcs != null)
        {
            await tcs.Task;
        }

        return new WriterLockReleaser(this);
    }

    private class ReaderLockReleaser : IDisposable
    {
        private readonly AsyncReaderWriterLock _parent;
        private bool _disposed;

        public ReaderLockReleaser(AsyncReaderWriterLock parent)
        {
            _parent = parent;
        }

        public void Dispose()
        {
            if (!_disposed)
            {
                TaskCompletionSource<bool>? tcs = null;

                lock (_parent._lockObj)
                {
                    _parent._readersCount--;

                    // Example: with two readers inside and a writer waiting, the first Dispose
                    // leaves 1, and the second reaches 0 and completes the writer's source.
                    if (_parent._readersCount == 0 && _parent._waitForReadersTcs != null)
                    {
                        tcs = _parent._waitForReadersTcs;
                        _parent._waitForReadersTcs = null;
                    }
                }

                // Completing outside _lockObj keeps the writer's continuation, which may run
                // inline on this thread, from running while the lock object is held.
                tcs?.SetResult(true);
                _disposed = true;
            }
        }
    }

    private class WriterLockReleaser : IDisposable
    {
        private readonly AsyncReaderWriterLock _parent;
        private bool _disposed;

        public WriterLockReleaser(AsyncReaderWriterLock parent)
        {
            _parent = parent;
        }

        public void Dispose()
        {
            if (!_disposed)
            {
                _parent._writeSemaphore.Release();
                _disposed = true;
            }
        }
    }
}

/// <summary>
/// Двухфазная блокировка
/// </summary>
public class TwoPhaseLocker
{
    private readonly SemaphoreSlim _method1Semaphore = new SemaphoreSlim(1, 1); // "Эксклюзивный метод 1"
    /// <summary>
    /// Taken only by exclusive callers, so they queue here one at a time.
    /// </summary>
    private readonly SemaphoreSlim _method2Gate = new SemaphoreSlim(1, 1);      // "Фаза входа"
    private readonly SemaphoreSlim _method1Gate = new SemaphoreSlim(1, 1);      // "Эксклюзивный метод 2"
    private int _method2Count;
    private readonly object _lockObj = new object(); // Для потокобезопасного обновления _method2Count

    /// <summary>
    /// The exclusive lock takes three semaphores in a fixed order: _method2Gate, then
    /// _method1Gate, then _method1Semaphore. They are all released together when the returned
    /// object is disposed.
    /// </summary>
    public async Task<IDisposable> LockExclusiveAsync() 
    {
        // Занимаем "фазу входа", чтобы никто не мог вклиниться
        await _method2Gate.WaitAsync();

        try
        {

            // Holding this gate for the whole exclusive lock stops new LockParallelAsync calls, so
            // the current parallel group can drain and free _method1Semaphore.
            await _method1Gate.WaitAsync();

            // Теперь, когда точно никто не войдёт, занимаем основной поток "Method1"
            await _method1Semaphore.WaitAsync();

            return new Method1LockReleaser(this);
        }
        catch
        {
            _method2Gate.Release(); 

            throw;
        }
    }

    public async Task<IDisposable> LockParallelAsync()
    {
        await _method1Gate.WaitAsync();

        try
        {

            bool isFirst;
            lock (_lockObj)
            {
                // Example: the first caller moves the count from 0 to 1 and must take the
                // semaphore for the group; a second caller moves it to 2 and returns without
                // waiting.
                isFirst = ++_method2Count == 1;
            }

            // The count is read here under the lock.
            if (isFirst)
            {
                // The gate is still held during this wait, so a second parallel caller cannot
                // return before the group actually owns the semaphore.
                await _method1Semaphore.WaitAsync();
            }

            return new Method2LockReleaser(this);
        }
        finally
        {
            _method1Gate.Release();
        }
    }

    private class Method1LockReleaser : IDisposable
    {
        private readonly TwoPhaseLocker _parent;
        private bool _disposed;

        public Method1LockReleaser(TwoPhaseLocker parent)
        {
            _parent = parent;
        }

        public void Dispose()
        {
            if (!_disposed)
            {
                _parent._method1Semaphore.Release();
                _parent._method1Gate.Release();
                _parent._method2Gate.Release();
                _disposed = true;
            }
        }
    }

    private class Method2LockReleaser : IDisposable
    {
        private readonly TwoPhaseLocker _parent;
        private bool _disposed;

        public Method2LockReleaser(TwoPhaseLocker parent)
        {
            _parent = parent;
        }

        public void Dispose()
        {
            if (!_disposed)
            {
                lock (_parent._lockObj)
                {
                    _parent._method2Count--;
                    // Only the last parallel holder to leave frees the semaphore, which lets a
                    // waiting exclusive caller proceed.
                    if (_parent._method2Count == 0)
                    {
                        _parent._method1Semaphore.Release();
                    }
                }
                _disposed = true;
            }
        }
    }
}
