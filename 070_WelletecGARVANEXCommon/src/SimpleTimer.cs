/*
 * Wraps a System.Timers.Timer so that one Action runs after an interval, either once or repeatedly
 * with an optional tick limit, and keeps start timestamps for elapsed-time reporting. The
 * constructor or SetTimer stores the interval, callback and repeat mode, then InitializeTimer
 * builds a fresh inner timer. Each Elapsed goes through NotifyTimerElapsed, which decides whether
 * to Stop before running the callback it captured. Stop clears the callback and marks the instance
 * stopped, and Dispose also sets a flag that blocks Start. State changes take one lock object, and
 * nested calls such as SetTimer into Started and Stop work because that lock is re-entrant.
 */
using Welletec.GARVANEX.Common;
using System;
using System.Timers;

namespace Welletec.GARVANEX.Common
{
    public class SimpleTimer : IDisposable
    {
        /// <summary>
        /// Interval in milliseconds. The four-argument constructor converts from seconds, while
        /// both SetTimer overloads and Change store the value as given.
        /// </summary>
        private double _msecInterval;
        private System.Timers.Timer? _timer=null;
        private bool _nonStop;
        /// <summary>
        /// Tick limit for repeating mode. Zero or less means the timer repeats without a limit.
        /// </summary>
        private int _nonStopCounter;
        /// <summary>
        /// Ticks counted toward _nonStopCounter. It only advances in repeating mode with a positive
        /// limit.
        /// </summary>
        private int _counter;
        /// <summary>
        /// Set by Dispose and cleared again only by InitializeTimer. While it is set, Start returns
        /// at once and ticks are ignored.
        /// </summary>
        private bool _isDisposing = false;

        /// <summary>
        /// Уведомляет о фактическом Dispose
        /// </summary>
        public event EventHandler? DisposedNotify;
        
        /// <summary>
        /// Уведомляет о фактическом Start
        /// </summary>
        public event EventHandler? StartNotify;
        
        #region Props
        public string Name { get; set; }
        public int Counter { get { return _counter; } set { _counter = value; } }
        private int NonStopCounter { get { return _nonStopCounter; } set { _nonStopCounter = value; } }

        private DateTime _startTime = DateTime.Now;
        private DateTime _lastStartTime = DateTime.Now;
        /// <summary>
        /// The custom format drops hours, so 75.5 seconds gives "01:15.500" and 3725.25 seconds
        /// gives "02:05.250".
        /// </summary>
        public string TimeInfo { get { return (DateTime.Now - _startTime).ToString(@"mm\:ss\.fff") ?? ""; } }
        public string LastTimeInfo { get { return (DateTime.Now - _lastStartTime).ToString(@"mm\:ss\.fff") ?? ""; } }
        public TimeSpan Time { get { return DateTime.Now - _startTime; } }
        public TimeSpan LastTime { get { return DateTime.Now - _lastStartTime; } }
        /// <summary>
        /// Time of day only. _startTime stays at the first start after a stop, while _lastStartTime
        /// moves on every Start.
        /// </summary>
        public string StartTime { get { return _startTime.ToString(@"HH:mm:ss"); } }
        public string LastStartTime { get { return _lastStartTime.ToString(@"HH:mm:ss"); } }

        /// <summary>
        /// Проверка запущен ли таймер (может быть запущен но не соблюдены условия)
        /// </summary>
        public bool Started
        {
            get
            {
                lock (_lock)
                {
                    // All four conditions must hold. A timer that was stopped, never built, has no
                    // callback or is disabled reports false.
                    if (IsDisposed()) return false;
                    //
                    if (_timer == null) return false;
                    if (_onElapsed == null) return false;
                    if (_timer.Enabled == false) return false;
                    //
                    return true;
                }
            }
        }

        /// <summary>
        /// Событие таймера.
        /// </summary>
        public event Action OnElapsed
        {
            add
            {
                lock (_lock)
                {
                    _onElapsed += value;
                }
            }
            remove
            {
                lock (_lock)
                {
                    _onElapsed -= value;
                }
            }
        }

        /// <summary>
        /// Starts true, so an instance made with the name-only constructor counts as stopped: Stop
        /// returns at once and Started is false until a timer is built.
        /// </summary>
        private bool _disposed = true; // Для отслеживания состояния

        private Action? _onElapsed;
        private readonly object _lock = new object();

        #endregion

        public SimpleTimer(string name, double secinterval, Action action, bool nonstop = false)
        {
            Name = name;
            _nonStop = nonstop;
            // Seconds to milliseconds, for example 2.5 becomes 2500.
            _msecInterval = secinterval * 1000.0;
            _onElapsed = action;
            InitializeTimer(nonstop);
        }
        /// <summary>
        /// Leaves the interval at 0 and the callback null, so Start only logs an error until
        /// SetTimer supplies both.
        /// </summary>
        public SimpleTimer(string name)
        {
            Name = name;
        }

        private void InitializeTimer(bool nonstop)
        {
            lock (_lock)
            {
                // Any previous inner timer is disabled and disposed first, so two timers never
                // call NotifyTimerElapsed for the same instance.
                CleanupTimer();

                _timer = new System.Timers.Timer(_msecInterval);
                _timer.Disposed += new EventHandler(OnDisposed);
                _timer.Elapsed += new ElapsedEventHandler(NotifyTimerElapsed);
                // With AutoReset false, Elapsed fires once, and NotifyTimerElapsed then stops the
                // instance.
                _timer.AutoReset = nonstop;

                _disposed = false;
                _startTime = DateTime.Now;
                _lastStartTime = _startTime;
                _isDisposing = false; // таймер будет запущен

                // Enabled is set last, after the handlers and flags, so the first tick sees the
                // new state.
                _timer.Enabled = true;
            }
        }

        private void CleanupTimer()
        {
            lock (_lock)
            {
                if (_timer != null)
                {
                    try
                    {
                        _timer.Enabled = false;
                        // Handlers are detached before Dispose, so OnDisposed is not raised by
                        // this cleanup.
                        _timer.Elapsed -= NotifyTimerElapsed;
                        _timer.Disposed -= OnDisposed;
                        _timer.Dispose();
                        
                    }
                    catch (Exception ex)
                    {
                        CommonData.LogError("CleanupTimer error: " + ex.Message);
                    }
                    finally
                    {
                        // Cleared even when disposal throws, so a later build always starts from
                        // null.
                        _timer = null;
                    }
                }
            }
        }
        /// <summary>
        /// Запуск таймера, при повторном запуст, если таймер был запущен, то он останавливается
        /// </summary>
        /// <param name="msecInterval"></param>
        /// <param name="action"></param>
        public void SetTimer(double msecInterval, Action action, bool nonstop = false, int nonStopCounter = 0)
        {
            lock (_lock)
            {
                // Stop nulls the callback, but it is replaced from the action argument just below.
                if (Started)
                {
                    Stop("SimpleTimer.SetTimer " + this.Name);
                }

                _nonStop = nonstop;
                _nonStopCounter = nonStopCounter;
                _msecInterval = msecInterval;
                _counter = 0;
                _onElapsed = action;
                InitializeTimer(nonstop);
            }
        }

        /// <summary>
        /// Перезапуск таймера, при повторном запусе, если таймер был запущен, то он сначала будет остановлен и запущен заново
        /// </summary>
        /// <param name="msecInterval"></param>
        /// <param name="nonstop"></param>
        public void SetTimer(double msecInterval, bool nonstop = false)
        {
            lock (_lock)
            {
                // Stop() clears the callback, so it is kept here and given back to the rebuilt timer.
                var action = _onElapsed;
                if (Started)
                {
                    Stop("SimpleTimer.SetTimer");
                }

                _nonStop = nonstop;
                _nonStopCounter = 0;
                _msecInterval = msecInterval;
                _counter = 0;
                _onElapsed = action;
                InitializeTimer(nonstop);
            }
        }
        
        /// <summary>
        /// Перезапуск - определен конструктор и остановлен
        /// </summary>
        public void Start()
        {
            lock (_lock)
            {
                // Once Dispose has run, Start is refused. Only InitializeTimer, through SetTimer
                // or Change, clears the flag.
                if (_isDisposing) return; // если Dispose не должен работать, то не работает и Start
                CleanupTimer();

                // Both are required. After a Stop the callback is null, so Start only rebuilds
                // once a handler is added through OnElapsed.
                if (_msecInterval > 0 && _onElapsed != null)
                {
                    _timer = new System.Timers.Timer(_msecInterval);
                    _timer.Elapsed += new ElapsedEventHandler(NotifyTimerElapsed);
                    _timer.Enabled = true;
                    _timer.AutoReset = _nonStop;
                    _lastStartTime = DateTime.Now; // только последний рестарт

                    // _disposed is true on the first start after construction or Stop, so the tick
                    // counter and overall start time reset. A restart without a Stop keeps them.
                    if (_disposed)
                    {
                        _disposed = false;
                        _counter = 0;
                        _startTime = DateTime.Now;
                    }
                }
                else
                {
                    CommonData.LogError(Name + " interval = 0!!! No Restart.");
                }
            }
        }

        /// <summary>
        /// Меняем период и пуск
        /// </summary>
        /// <param name="newInterval"></param>
        public void Change(double newInterval)
        {
            lock (_lock)
            {
                // With no live timer, InitializeTimer builds one with the current repeat mode and
                // resets both start times. It also clears _isDisposing, so this path restarts a
                // disposed instance.
                if (_timer == null || _disposed || _isDisposing)
                {
                    _msecInterval = newInterval;
                    InitializeTimer(_nonStop);
                    return;
                }

                _msecInterval = newInterval;
                // On a live timer only the interval changes. _counter and the start times are
                // kept.
                _timer.Interval = newInterval; // Change timer interval
                if (!_timer.Enabled)
                {
                    _timer.Enabled = true;
                }
            }
        }

        /// <summary>
        /// Остановка/завершение
        /// </summary>
        public void Stop(string source="")
        {
            lock (_lock)
            {
                // A stopped or disposing instance is left as is, so repeated Stop calls do
                // nothing.
                if (_disposed || _isDisposing) return;
                try
                {
                    CleanupTimer();
                    _onElapsed = null; // Очищаем подписку
                    _disposed = true;
                }
                catch (Exception ex)
                {
                    CommonData.LogError($"SimpleTimer {this.Name} STOP{(!string.IsNullOrEmpty(source) ? "(" + source + ")" : "")} error:" + ex.Message);
                }
            }
        }

        public void Dispose() // IDisposable.Dispose implementation
        {
            lock (_lock)
            {
                // Guards against a second call, including the one from the finalizer.
                if (_isDisposing) return; // защита от повторного вызова
                _isDisposing = true;

                CleanupTimer();
                _onElapsed = null; // Очищаем подписку
                _disposed = true;

                // Dropping the subscribers means later disposal of an inner timer raises no
                // notification to them.
                DisposedNotify = null;
                StartNotify = null;
            }
            GC.SuppressFinalize(this);
        }

        public bool IsDisposed()
        {
            return _disposed || _isDisposing;
        }        
        
        /// <summary>
        /// Only attached to inner timers built by InitializeTimer. It sets the flag without taking
        /// the lock.
        /// </summary>
        public void OnDisposed(object? sender, EventArgs eargs)
        {
            _disposed = true;

            // Запускаем событие
            DisposedNotify?.Invoke(this, System.EventArgs.Empty);
        }
        
        public void OnStart(object sender, EventArgs eargs)
        {
            // Запускаем событие
            StartNotify?.Invoke(this, EventArgs.Empty);
        }


        // Обработка события таймера
        private void NotifyTimerElapsed(object? source, ElapsedEventArgs e)
        {
            // Ticks already queued when Stop or Dispose ran are dropped here.
            if (_isDisposing || _disposed) return;

            // Captured before Stop, because Stop sets _onElapsed to null. This lets the final tick
            // still run its action.
            var actionToExecute = _onElapsed;

            bool stop = !_nonStop;
            // For example, with a limit of 3 the counter reaches 1, 2, then 3 >= 3, so the third
            // tick stops the timer but still runs the action. A one-shot timer stops on its first
            // tick.
            if (_nonStop && _nonStopCounter > 0)
            {
                stop = (++_counter >= _nonStopCounter);
            }

            if (stop)
            {
                Stop("SimpleTimer.NotifyTimerElapsed" + (_nonStop ? "->Restart" : ""));
            }
            if (actionToExecute != null)
            {
                try
                {
                    // Exceptions are logged and not rethrown, so a failing action does not reach
                    // the timer thread.
                    actionToExecute();
                }
                catch (Exception ex)
                {
                    CommonData.LogError(this.Name + @" Action invoke error: " + ex.Message);
                }
            }
            else
            {
                CommonData.LogError(this.Name + @" NOT invoke action - OnElapsed is null.");
            }
        }

        /// <summary>
        /// Runs Dispose if the instance was never disposed. Dispose itself calls SuppressFinalize.
        /// </summary>
        ~SimpleTimer()
        {
            Dispose();
        }
    }
}
