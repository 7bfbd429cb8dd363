namespace Welletec.GARVANEX.Common
{
    /// <summary>
    /// Асинхронная блокировка с поддержкой async/await
    /// Позволяет безопасно использовать сценарий множества читателей и одного писателя
    /// (multiple readers, single writer).
    /// </summary>
    public class TwoPhaseAsyncLocker
    {
        int _maxReaders;
        volatile bool _isWrite = false;
        readonly SemaphoreSlim _synchroSemaphore = new(1, 1);
        readonly SemaphoreSlim _synchro2Semaphore = new(1, 1);
        readonly SemaphoreSlim _writeSemaphore = new(1, 1);
        readonly SemaphoreSlim _readSemaphore;
        int _readerCounter = 0;
        int _writerCounter = 0;
        int _readCounter = 0;

        /// <summary>
        /// maxReaders caps how many readers may hold the lock at once; with the default
        /// int.MaxValue the cap is effectively off. A value of zero or less makes every
        /// LockParallelAsync wait forever or fails in the SemaphoreSlim constructor.
        /// </summary>
        public TwoPhaseAsyncLocker(int maxReaders = int.MaxValue)
        {
            _maxReaders = maxReaders;
            _readSemaphore = new(_maxReaders);
        }

        /// <summary>
        /// Эксклюзивный доступ
        /// </summary>
        /// <returns></returns>
        public async Task<IDisposable> LockExclusiveAsync()
        {
            // A writer takes _writeSemaphore first so new readers, which briefly pass through it,
            // queue behind the writer instead of overtaking it.
            await _writeSemaphore.WaitAsync(); //захват писателя
            _isWrite = true; //режим отделения писателя от входа новых читателей

            // _synchroSemaphore serialises this step with a reader's counter update, so a reader
            // cannot slip in between the writer's checks.
            await _synchroSemaphore.WaitAsync();

            // _synchro2Semaphore is held by the reader group as a whole (taken by the first
            // reader, released by the last), so this wait returns only once no reader holds the
            // lock.
            await _synchro2Semaphore.WaitAsync(); //проход, если не осталось активных читателей
            Interlocked.Increment(ref _writerCounter);
            if (_readCounter != 0)
                Console.WriteLine($"\t<!!!!!> ПОПАДЕНИЕ В СЕКЦИЮ ПИСАТЕЛЯ ПРИ АКТИВНЫХ ЧИТАТЕЛЯХ: {_readCounter} шт!!!!! \t\t<!!!!!>");
            try
            {
                // Disposing releases the writer gate before the reader-group gate; both must be
                // released exactly once, so the returned object must be disposed only once.
                return new Releaser(() => {
                    Interlocked.Decrement(ref _writerCounter);
                    _isWrite = false;
                    _writeSemaphore.Release();
                    _synchro2Semaphore.Release();
                }); //выход из режим отделения писателя
            }
            finally
            {
                _synchroSemaphore.Release();
            }
        }

        /// <summary>
        /// Согласованный с другими разделяемый доступ
        /// </summary>
        /// <returns></returns>
        public async Task<IDisposable> LockParallelAsync()
        {
            // The finally releases _synchroSemaphore even if an earlier wait threw before taking
            // it, which would over-release it; callers should not cancel or abort these waits.
            try
            {
                await _readSemaphore.WaitAsync();   //регулировка максимального общего количества читателей, захват читателя

                // Taking and immediately releasing the writer gate makes a reader wait for any
                // writer that already holds or is queued on it, without blocking other readers.
                await _writeSemaphore.WaitAsync();  //если есть активный писатель, то ждать до его выхода
                _writeSemaphore.Release();

                await _synchroSemaphore.WaitAsync();

                // Only the first reader of a group takes _synchro2Semaphore; later readers enter
                // freely until the count drops back to zero.
                if (Interlocked.Increment(ref _readerCounter) == 1) //если первый в списке активных читателей
                    await _synchro2Semaphore.WaitAsync();  //если есть успевшие захватить ресурс на запись, то проход этого читателя будет после них

                Interlocked.Increment(ref _readCounter);  //проход
                if (_writerCounter != 0)
                    Console.WriteLine($"\t<!!!!!> ПОПАДЕНИЕ В СЕКЦИЮ ЧИТАТЕЛЯ ПРИ АКТИВНОМ ПИСАТЕЛЕ: {_writerCounter} шт!!!!! \t\t<!!!!!>");
                return new Releaser(() => Release());
            }
            finally
            {
                _synchroSemaphore.Release();
            }
        }

        /// <summary>
        /// Reader release order: the reader-group gate is returned when the last reader leaves,
        /// then the per-reader quota slot; every LockParallelAsync must be matched by exactly one
        /// Dispose.
        /// </summary>
        void Release()
        {
            Interlocked.Decrement(ref _readCounter); //выход
            if (Interlocked.Decrement(ref _readerCounter) == 0)  //если это последний активный читатель
                _synchro2Semaphore.Release();  //то пропустить остальных (заблокированных)
            _readSemaphore.Release();  //освобождение квоты на общее количество читателей
        }

        class Releaser : IDisposable
        {
            private Action? _callback;

            public Releaser(Action? callback)
            {
                _callback = callback;
            }

            /// <summary>
            /// Exceptions from the release callback are swallowed, so a failed release leaves no
            /// trace at the call site.
            /// </summary>
            public void Dispose()
            {
                try
                {
                    _callback?.Invoke();
                }
                catch
                { }
            }
        }

    }

}
