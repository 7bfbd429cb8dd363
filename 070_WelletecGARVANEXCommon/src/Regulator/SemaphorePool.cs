using System;
using System.Collections.Concurrent;
using System.Threading.Tasks;
using System.Threading;
using Newtonsoft.Json;

namespace Welletec.GARVANEX.Common.REGULATOR
{
    /// <summary>
    /// Пул семафоров с возможностью задания начального количества
    /// </summary>
    public class SemaphorePool : IDisposable
    {
        private readonly SemaphoreSlim _semaphore;
        private readonly int _maxCount;
        /// <summary>
        /// Volatile so the fast-path checks in every acquire and release see shutdown without
        /// taking _disposeLock; they can still race with Dispose, which is why each call also
        /// catches ObjectDisposedException.
        /// </summary>
        private volatile bool _disposed = false;
        private readonly object _disposeLock = new object();

        /// <summary>
        /// Создает пул семафоров с указанным количеством доступных мест
        /// </summary>
        /// <param name="maxCount">Максимальное количество семафоров (и начальное количество свободных мест)</param>
        public SemaphorePool(int maxCount)
        {
            if (maxCount <= 0)
                throw new ArgumentException("Количество семафоров должно быть больше 0", nameof(maxCount));

            _maxCount = maxCount;
            // Создаем семафор с начальным количеством = maxCount
            _semaphore = new SemaphoreSlim(maxCount, maxCount);
        }

        /// <summary>
        /// Получить текущее количество доступных семафоров
        /// </summary>
        public int AvailableCount => _disposed ? 0 : _semaphore.CurrentCount;

        /// <summary>
        /// Получить максимальное количество семафоров
        /// </summary>
        public int MaxCount => _maxCount;

        /// <summary>
        /// Получить количество занятых мест
        /// </summary>
        public int Busy => _disposed ? 0 : (_maxCount - _semaphore.CurrentCount);

        /// <summary>
        /// Попытка получить доступ к семафору (синхронно)
        /// </summary>
        /// <param name="timeoutMilliseconds">Таймаут в миллисекундах</param>
        /// <returns>true, если удалось получить, false - если таймаут</returns>
        public bool TryAcquire(int timeoutMilliseconds)
        {
            if (_disposed)
                return false;

            try
            {
                // A timeout of -1 waits forever and 0 only tests the slot; other negative values
                // throw ArgumentOutOfRangeException.
                return _semaphore.Wait(timeoutMilliseconds);
            }
            catch (ObjectDisposedException)
            {
                return false;
            }
        }

        /// <summary>
        /// Получение доступа к семафору (асинхронно, без таймаута)
        /// </summary>
        /// <returns>Task, завершающийся после получения доступа</returns>
        public Task AcquireAsync()
        {
            // After shutdown the returned task is already complete, so an awaiting caller proceeds
            // as if it held a slot although none was taken; the same holds for the using variants,
            // which hand back a no-op releaser.
            if (_disposed)
                return Task.CompletedTask;

            try
            {
                return _semaphore.WaitAsync();
            }
            catch (ObjectDisposedException)
            {
                return Task.CompletedTask;
            }
        }

        /// <summary>
        /// Попытка получить доступ к семафору (асинхронно)
        /// </summary>
        /// <param name="timeoutMilliseconds">Таймаут в миллисекундах</param>
        /// <returns>Task с результатом true, если удалось получить, false - если таймаут</returns>
        public async Task<bool> TryAcquireAsync(int timeoutMilliseconds)
        {
            if (_disposed)
                return false;

            try
            {
                return await _semaphore.WaitAsync(timeoutMilliseconds).ConfigureAwait(false);
            }
            catch (ObjectDisposedException)
            {
                return false;
            }
        }


        /// <summary>
        /// Освобождение семафора
        /// </summary>
        /// <param name="releaseCount">Количество освобождаемых семафоров (по умолчанию 1)</param>
        public void Release(int releaseCount = 1)
        {
            // A release after shutdown is silently dropped, so a releaser disposed late never
            // throws.
            if (_disposed)
                return;

            if (releaseCount <= 0)
                throw new ArgumentException("Количество должно быть больше 0", nameof(releaseCount));

            try
            {
                // SemaphoreSlim was built with a ceiling of maxCount, so releasing more slots than
                // are held throws SemaphoreFullException, which is not caught here.
                _semaphore.Release(releaseCount);
            }
            catch (ObjectDisposedException)
            {
                // Пул уже уничтожен - игнорируем
            }
        }

        /// <summary>
        /// Использование семафора с автоматическим освобождением (синхронно)
        /// </summary>
        /// <returns>Disposable объект для использования в блоке using</returns>
        public IDisposable UseSemaphore()
        {
            if (_disposed)
                return new NullDisposable();

            try
            {
                // The wait comes before the releaser is built, so a releaser exists only for a
                // slot that was really taken.
                _semaphore.Wait();
                return new SemaphoreReleaser(this);
            }
            catch (ObjectDisposedException)
            {
                return new NullDisposable();
            }
        }

        /// <summary>
        /// Использование семафора с автоматическим освобождением (асинхронно)
        /// </summary>
        /// <returns>Disposable объект для использования в блоке using</returns>
        public async Task<IDisposable> UseSemaphoreAsync()
        {
            if (_disposed)
                return new NullDisposable();

            try
            {
                await _semaphore.WaitAsync().ConfigureAwait(false);
                return new SemaphoreReleaser(this);
            }
            catch (ObjectDisposedException)
            {
                return new NullDisposable();
            }
        }

        /// <summary>
        /// Освобождение ресурсов
        /// </summary>
        public void Dispose()
        {
            // The lock with the flag check makes Dispose idempotent, so the semaphore is disposed
            // once even under concurrent calls.
            lock (_disposeLock)
            {
                if (!_disposed)
                {
                    _disposed = true;
                    _semaphore.Dispose();
                }
            }
        }

        #region Вспомогательные классы

        /// <summary>
        /// Returned when no slot was taken, so disposing it must not release anything.
        /// </summary>
        private class NullDisposable : IDisposable
        {
            public void Dispose() { }
        }

        private class SemaphoreReleaser : IDisposable
        {
            private SemaphorePool _pool;
            private bool _released = false;

            public SemaphoreReleaser(SemaphorePool pool)
            {
                _pool = pool;
            }

            public void Dispose()
            {
                // Releases exactly once per releaser; clearing _pool also drops the reference to
                // the pool. The flag is not synchronized, so concurrent Dispose calls on one
                // releaser are not guarded.
                if (!_released && _pool != null)
                {
                    _pool.Release();
                    _released = true;
                    _pool = null; // Защита от повторного Dispose
                }
            }
        }

        #endregion
    }
}
