/*
 * Tells callers when it is time to act, either after a number of OnFire reads or on a periodic
 * timer. The constructor registers the instance with FireStarterProcessor, whose background thread
 * later calls OnTimerElapsed. That sets the fired flag and raises Fired, and the next OnFire read
 * then returns true. With autoReset each true result clears the counter and flag, and Dispose
 * removes the registration.
 */
using System;
using System.Threading;

namespace Welletec.Polynom.Common.Starter
{
    /// <summary>
    /// Запускатель событий. Создание раз в delay, срабатывание первого события через delay.
    /// Различные триггеры для запуска события
    /// </summary>
    public class FireStarter : IDisposable
    {
        /// <summary>
        /// Number of OnFire reads that makes it return true; the delay-only constructor passes
        /// int.MaxValue, leaving the timer as the trigger.
        /// </summary>
        private readonly int _maxCount;
        private readonly bool _autoReset;
        /// <summary>
        /// _fireLocker guards the counter in OnFire; _eventLocker keeps Fired handlers from
        /// overlapping.
        /// </summary>
        private readonly object _fireLocker = new object();
        private readonly object _eventLocker = new object();
        private int _count;
        /// <summary>
        /// Set by the timer path and cleared by Reset; makes the next OnFire read return true
        /// whatever the count.
        /// </summary>
        private bool _fired;
        private bool _disposed;

        public int Id { get; }

        /// <summary>
        /// Конструктор
        /// </summary>
        /// <param name="maxCount">после скольки обращений к OnFire срабатывает событие</param>
        /// <param name="delay">период триггера запуска события через таймер</param>
        /// <param name="autoReset">Автоматически сбрасывается ли счетчик</param>
        public FireStarter(int maxCount, TimeSpan delay, bool autoReset = true)
        {
            _maxCount = maxCount;
            _autoReset = autoReset;
            Delay = delay;
            _count = 0;
            // Delay must be set before registering; a delay under one whole second makes
            // RegisterFireStarter throw ArgumentException, and fractions are dropped, so 2.9 s
            // ticks as 2 s.
            Id = FireStarterProcessor.RegisterFireStarter(Delay, this);
        }

        /// <summary>
        /// Конструктор
        /// </summary>
        /// <param name="delay">Период триггера запуска события через таймер</param>
        /// <param name="autoReset">Автоматически сбрасывается ли счетчик</param>
        public FireStarter(TimeSpan delay, bool autoReset = true) : this(int.MaxValue, delay, autoReset)
        {
        }

        /// <summary>
        /// Период срабатывания триггера событий по таймеру
        /// </summary>
        public TimeSpan Delay { get; }


        /// <summary>
        /// Установить сигнал срабатывания триггера
        /// </summary>
        public bool OnFire
        {
            get
            {
                lock (_fireLocker)
                {
                    // Every read counts. With maxCount 3 and no timer signal, reads one and two
                    // return false and the third returns true.
                    if (++_count < _maxCount && !_fired) return false;

                    // Without autoReset the count and flag stay set, so every later read returns
                    // true until Reset is called.
                    if (_autoReset)
                        Reset();
                    return true;
                }
            }
        }

        /// <summary>
        /// Событие выполнение запуска для таймера
        /// </summary>
        internal void OnTimerElapsed(object state)
        {
            if(_disposed) return;
            // If an earlier Fired invocation still holds the lock, this tick is dropped entirely
            // and _fired is not set.
            if (!Monitor.TryEnter(_eventLocker))
                return;
            // Set before handlers run, so an OnFire read inside a handler already returns true.
            _fired = true;
            // A handler exception is swallowed, so later ticks still run, though handlers after
            // the failing one in the invocation list are skipped this time.
            try
            {
                Fired?.Invoke(this, EventArgs.Empty);
            }
            catch (Exception)
            {
            }
            finally
            {
                Monitor.Exit(_eventLocker);
            }
        }

        /// <summary>
        /// Сбросить счетчик
        /// </summary>
        public void Reset()
        {
            // Takes no lock itself; OnFire calls it while holding _fireLocker.
            _count = 0;
            _fired = false;
        }


        public event EventHandler Fired;

        public void Dispose()
        {
            // Calls after the first do nothing.
            if (_disposed) return;
            _disposed = true;
            // Drops handlers and the registration; OnTimerElapsed also checks _disposed for a tick
            // already scheduled.
            Fired = null;
            FireStarterProcessor.UnregisterFireStarter(this);
        }

        private static int _laskTickCount;
        private static DateTime _lastUtcNow;
        /// <summary>
        /// Returns a cached DateTime.UtcNow that is refreshed only when Environment.TickCount
        /// changes, so reads within the same tick return the same instant without querying the
        /// clock again.
        /// </summary>
        public static DateTime FastUtcNow
        {
            get
            {
                int currentTickCount = System.Environment.TickCount;
                if (currentTickCount != _laskTickCount)
                {
                    _laskTickCount = currentTickCount;
                    _lastUtcNow = DateTime.UtcNow;
                }

                return _lastUtcNow;
            }
        }
    }
}
