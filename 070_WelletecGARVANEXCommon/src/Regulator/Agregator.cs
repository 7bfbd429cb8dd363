/*
 * Collects items passed to Add in a set and reports them through one EventHandler. When no timer
 * is pending, a new item is raised at once as a one-element set. Items that arrive after that are
 * batched until a one-shot timer fires. A firing with pending items raises a snapshot of the set
 * and rearms the timer with a longer delay. An empty firing resets the delay, so the next item
 * starts again from the step. The set, the started flag and the delay are all read and changed
 * under timerLock.
 */
namespace Welletec.GARVANEX.Common.REGULATOR
{
    using Microsoft.Extensions.Logging;

    using System;
    using System.Collections.Generic;
    using System.Threading;

    /// <summary>
    /// Агрегатор для накопления событий
    /// </summary>
    /// <typeparam name="T">Тип данных с реализацией интерфейса IEquatable</typeparam>
    public class Agregator<T>
    {
        /// <summary>
        /// Holds the pending items; the HashSet uses T's default equality, so an item added twice
        /// before a firing is reported once.
        /// </summary>
        private readonly HashSet<T> _accumulate = new HashSet<T>();
        private ILogger? _logger;

        private readonly string _name;

        private readonly EventHandler _ievent;

        private readonly string _username;

        private Timer _timer;

        /// <summary>
        /// True while a one-shot timer is pending; it decides whether Add raises an immediate event
        /// and whether SetTimer arms the timer.
        /// </summary>
        private bool _timerStarted = false;

        public object timerLock = new object();

        /// <summary>
        /// Current timer delay in milliseconds; 0 means the next arming starts from _stepMs.
        /// </summary>
        private int _timerInterval = 0;

        private readonly int _stepMs;

        private readonly int _maxMs;

        public Agregator(string name, EventHandler ievent, int stepMs, int maxMs, string username)
        {
            _name = name;
            _stepMs = stepMs;
            _maxMs = maxMs;
            _logger = CommonData.LoggerFactory?.CreateLogger<Agregator<T>>();
            _ievent = ievent;
            _username = username;
            // Created disarmed; the Infinite period keeps every later arming one-shot.
            _timer = new Timer(OnTimer, null, Timeout.Infinite, Timeout.Infinite);

            ValidateType();
        }

        public void Add(T data)
        {
            SetTimer(data);
        }

        private void SetTimer()
        {
            SetTimer(default);
        }

        private void SetTimer(T data)
        {
            lock (timerLock)
            {
                // Default values such as 0 for int are neither stored nor raised, but can still
                // arm the timer below.
                if (!IsDefaultOrNull(data))
                {
                    _accumulate.Add(data);
                    if (!_timerStarted)
                    {
                        // The immediate event runs while timerLock is held, and the item also
                        // stays in _accumulate, so it appears again in the next batch.
                        var set = new HashSet<T> { data };
                        _ievent(data, new AgregatorEventArgs(set, _username, _name));
                    }
                }
                if (!_timerStarted)
                {
                    // The delay grows by _stepMs per arming and sticks at _maxMs once reached;
                    // with step 100 and max 300 the delays are 100, 200, 300, 300.
                    _timerInterval = _timerInterval == 0 ? _stepMs : (_timerInterval >= _maxMs ? _maxMs : _timerInterval + _stepMs);
                    _timer.Change(_timerInterval, Timeout.Infinite);
                    _timerStarted = true;
                    string dataText = !IsDefaultOrNull(data) ? $", данные: {FormatData(data)}" : "";
                    CommonData.LogInfo($"§§§§{_name}.Agragatore: SetTimer on {_timerInterval} msec." + dataText);
                }
            }
        }

        public void OnTimer(object? state)
        {
            int count = 0;
            HashSet<T>? snapshot = null;

            lock (timerLock)
            {
                count = _accumulate.Count;
                _timerStarted = false;

                if (count > 0)
                {
                    // The copy is taken under the lock, so the handler, called outside it, gets a
                    // set that later Add calls cannot change.
                    snapshot = new HashSet<T>(_accumulate);
                }

                _accumulate.Clear();
            }

            if (count > 0)
            {
                // Batch events pass a boxed 0 as sender, unlike the immediate event, which passes
                // the item itself.
                _ievent(0, new AgregatorEventArgs(snapshot, _username, _name));
                // Rearms without data, so items that keep arriving are batched at the next longer
                // delay.
                SetTimer();
            }
            else
            {
                lock (timerLock)
                {
                    _timerInterval = 0;
                }
            }
        }

        /// <summary>
        /// Used only to build the SetTimer log text; tuples are expanded element by element.
        /// </summary>
        private string FormatData(T data)
        {
            if (data == null)
                return "null";

            if (data is int || data is float || data is double || data is decimal || data is bool || data is char || data is byte || data is string)
                return data.ToString();

            if (data is System.Runtime.CompilerServices.ITuple tuple)
            {
                var values = new object[tuple.Length];
                for (int i = 0; i < tuple.Length; i++)
                    values[i] = tuple[i];
                return $"({string.Join(", ", values)})";
            }

            return $"{data.GetType().Name}: {data}";
        }

        /// <summary>
        /// Очищает все накопленные данные
        /// </summary>
        public void Clear()
        {
            lock (timerLock)
            {
                _accumulate.Clear();
                // A pending timer is not stopped here; when it fires it finds an empty set and
                // resets the delay.
                _timerInterval = 0;
                _logger?.LogDebug($"Агрегатор {_name} очищен");
            }
        }

        /// <summary>
        /// Проверяет, является ли значение null или дефолтным для value types
        /// </summary>
        private bool IsDefaultOrNull(T value) => value switch
        {
            null => true,
            _ when typeof(T).IsValueType => EqualityComparer<T>.Default.Equals(value, default),
            _ => false
        };

        /// <summary>
        /// Получает количество накопленных элементов
        /// </summary>
        public int Count
        {
            get { lock (timerLock) { return _accumulate.Count; } }
        }

        /// <summary>
        /// Валидирует поддерживаемые типы данных
        /// </summary>
        private void ValidateType()
        {
            // This check only logs and rejects no type.
            Type type = typeof(T);

            // Проверяем, что тип может быть null для reference types или является nullable value type
            if (!type.IsValueType && !type.IsClass)
            {
                _logger?.LogWarning($"Тип {type.Name} может не полностью поддерживаться агрегатором");
            }

            // Проверяем, что тип реализует IEquatable<T>
            if (type.IsClass && !typeof(IEquatable<T>).IsAssignableFrom(type))
            {
                _logger?.LogInformation($"Тип {type.Name} не реализует IEquatable<T>. Будет использоваться стандартное сравнение.");
            }
        }
    }
}
