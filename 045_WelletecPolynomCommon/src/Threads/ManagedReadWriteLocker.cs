using System;
using System.Collections.Generic;
using System.Threading;

namespace Welletec.Polynom.Common.Threads
{
    /// <summary>
    /// Класс для блокировки чтения-записи по любому значению
    /// применение для реализации внутренних блокировок
    /// </summary>
    public class ManagedReadWriteLocker<T>
    {
        /// <summary>
        /// Объект для синхронизации
        /// </summary>
        private readonly object _lock = new object();
        /// <summary>
        /// Карта для подсчёта вытянутых блокировок на чтение
        /// </summary>
        private readonly Dictionary<T, int> _readKeys = new Dictionary<T, int>();
        /// <summary>
        /// Карта для подсчёта вытянутых блокировок на запись
        /// </summary>
        private readonly Dictionary<T, int> _writeKeys = new Dictionary<T, int>();

        /// <summary>
        /// Проверить возможность получения блокировки на чтение
        /// </summary>
        /// <param name="key">Ключ, по которому необходимо получить блокировку</param>
        /// <returns>Признак возможности заблокировать</returns>
        private bool CanTakeReadLock(T key)
        {
            // A key that is already read- or write-locked lets further reads on it through, even
            // while writes on it are held. Counts are kept per key, not per thread.
            if (_readKeys.ContainsKey(key) || _writeKeys.ContainsKey(key))
                return true;

            // A new key can be read-locked only while no write lock exists on any key.
            return _writeKeys.Count == 0;
        }

        /// <summary>
        /// Попытка получения блокировки на чтение
        /// </summary>
        /// <param name="key">Ключ, по которому необходимо получить блокировку</param>
        /// <returns>Результат попытки заблокировать</returns>
        private bool TryTakeReadLock(T key)
        {
            if (!CanTakeReadLock(key))
                return false;

            if (_readKeys.TryGetValue(key, out var refs))
                _readKeys[key] = refs + 1;
            else
                _readKeys.Add(key, 1);

            // Waiters are woken on every state change because each one re-checks its own key.
            Monitor.PulseAll(_lock);
            return true;
        }

        /// <summary>
        /// Вход в режим заблокированного доступа на чтение.
        /// </summary>
        /// <param name="key">Ключ, по которому необходимо получить блокировку</param>
        public void EnterReadLock(T key)
        {
            while (true)
            {
                lock (_lock)
                {
                    if (TryTakeReadLock(key))
                        break;

                    // Monitor.Wait releases the monitor while waiting and retakes it before the
                    // check is repeated.
                    Monitor.Wait(_lock);
                }
            }
        }

        /// <summary>
        /// Попытка входа в режим заблокированного доступа на чтение.
        /// </summary>
        /// <param name="key">Ключ, по которому необходимо получить блокировку</param>
        /// <param name="timeSpan">Длительность ожидания блокировки</param>
        /// <returns>Результат попытки заблокировать</returns>
        public bool TryEnterReadLock(T key, TimeSpan timeSpan)
        {
            var endTime = DateTime.UtcNow + timeSpan;
            // With a zero or negative span the loop never runs and no attempt is made, so the
            // result is always false.
            while (endTime > DateTime.UtcNow)
            {
                lock (_lock)
                {
                    if (TryTakeReadLock(key))
                        return true;

                    // The remaining time is recomputed after each wake-up, so a pulse that wakes
                    // this thread early does not extend the overall deadline.
                    var timeout = endTime - DateTime.UtcNow;
                    // Monitor.Wait rejects negative timeouts, so it is skipped once the deadline
                    // has passed and the loop ends.
                    if (timeout > TimeSpan.Zero)
                        Monitor.Wait(_lock, timeout);
                }
            }
            return false;
        }

        /// <summary>
        /// Выход из режима заблокированного доступа на чтение.
        /// </summary>
        /// <param name="key">Ключ, по которому необходимо снять блокировку</param>
        public void ExitReadLock(T key)
        {
            lock (_lock)
            {
                // An exit on a key with no read count is ignored.
                if (!_readKeys.TryGetValue(key, out var refs))
                    return;

                // Each exit undoes one enter. The key is dropped at zero, so a read count of 2
                // needs two exits.
                refs--;
                if (refs == 0)
                    _readKeys.Remove(key);
                else
                    _readKeys[key] = refs;

                Monitor.PulseAll(_lock);
            }
        }

        /// <summary>
        /// Проверить возможность получения блокировки на запись
        /// </summary>
        /// <param name="key">Ключ, по которому необходимо получить блокировку</param>
        /// <returns>Результат проверки</returns>
        private bool CanTakeWriteLock(T key)
        {
            // Re-entry on a key already write-locked always succeeds, whichever other keys are
            // read-locked.
            if (_writeKeys.ContainsKey(key))
                return true;

            // A write lock is granted only when no key holds a write lock and read locks are held
            // on no key or on this key alone. Reading {A:1} allows writing A, but {A:1, B:1}
            // blocks it.
            return _writeKeys.Count == 0 && (_readKeys.Count == 0 || (_readKeys.Count == 1 && _readKeys.ContainsKey(key)));
        }

        /// <summary>
        /// Попытка получения блокировки на запись
        /// </summary>
        /// <param name="key">Ключ, по которому необходимо получить блокировку</param>
        /// <returns>Результат попытки заблокировать</returns>
        private bool TryTakeWriteLock(T key)
        {
            if (!CanTakeWriteLock(key))
                return false;

            if (_writeKeys.TryGetValue(key, out var refs))
                _writeKeys[key] = refs + 1;
            else
                _writeKeys.Add(key, 1);

            Monitor.PulseAll(_lock);
            return true;
        }

        /// <summary>
        /// Вход в режим заблокированного доступа на запись.
        /// </summary>
        /// <param name="key">Ключ, по которому необходимо получить блокировку</param>
        public void EnterWriteLock(T key)
        {
            while (true)
            {
                lock (_lock)
                {
                    if (TryTakeWriteLock(key))
                        break;

                    Monitor.Wait(_lock);
                }
            }
        }

        /// <summary>
        /// Попытка входа в режим заблокированного доступа на запись.
        /// </summary>
        /// <param name="key">Ключ, по которому необходимо получить блокировку</param>
        /// <param name="timeSpan">Длительность ожидания блокировки</param>
        /// <returns>Результат попытки заблокировать</returns>
        public bool TryEnterWriteLock(T key, TimeSpan timeSpan)
        {
            var endTime = DateTime.UtcNow + timeSpan;
            while (endTime > DateTime.UtcNow)
            {
                lock (_lock)
                {
                    if (TryTakeWriteLock(key))
                        return true;

                    var timeout = endTime - DateTime.UtcNow;
                    if (timeout > TimeSpan.Zero)
                        Monitor.Wait(_lock, timeout);
                }
            }
            return false;
        }

        /// <summary>
        /// Выход из режима заблокированного доступа на запись.
        /// </summary>
        /// <param name="key">Ключ, по которому необходимо снять блокировку</param>
        public void ExitWriteLock(T key)
        {
            lock (_lock)
            {
                // An exit on a key with no write count is ignored.
                if (!_writeKeys.TryGetValue(key, out var refs))
                    return;

                refs--;

                if (refs == 0)
                    _writeKeys.Remove(key);
                else
                    _writeKeys[key] = refs;

                Monitor.PulseAll(_lock);
            }
        }

        /// <summary>
        /// Удаляет любые записи о блокировках по ключу
        /// </summary>
        /// <param name="key">Значение ключа</param>
        public void Remove(T key)
        {
            lock (_lock)
            {
                // Both counts are cleared whatever their value, so later exits on this key do
                // nothing until it is locked again.
                _readKeys.Remove(key);
                _writeKeys.Remove(key);
                // Threads blocked by these entries must re-check, because some may now succeed.
                Monitor.PulseAll(_lock);
            }
        }
    }
}
