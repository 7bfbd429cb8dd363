using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.Data.SqlTypes;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;

namespace Welletec.GARVANEX.Common.REGULATOR
{
    public class AggregatorEventArgs : EventArgs
    {
        public object EventData { get; set; }
        public string Username { get; set; }
        public string AgregatorName { get; set; } = string.Empty;
        public AggregatorEventArgs(object data, string userName, string agregatorName)
        {
            EventData = data;
            Username = userName;
            AgregatorName = agregatorName;
        }
    }


    /// <summary>
    /// Агрегатор событий - собирает значения, вызывает событие с задержкой (для регулирования нагрузки на интерфейс)
    /// 1. Если большое количество событий приходит быстрее чем один раз в Timer, то они агрегируется в коллекции
    /// 2. Коллекция передается в AggregatorEventArgs.EventData
    /// 3. Первое значение передается событием сразу, без задержки
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public class Aggregator<T>
    {
        private ILogger _logger;
        private string _name;
        private EventHandler _ievent;
        private string _username;
        public object timerLock = new object();
        private System.Threading.Timer _timer;
        private bool _timerStarted = false;
        private int _timerInterval;
        private int _stepMs; // Шаг задержки увеличения интервала вызова события
        private int _maxMs; // Предельное значение задержки увеличения интервала вызова события
        /// <summary>
        /// The HashSet collapses duplicate values within one interval, so each distinct value is
        /// delivered only once per batch.
        /// </summary>
        private HashSet<T> _accumulate = new HashSet<T>();

        public Aggregator(string name, EventHandler ievent, int stepMs, int maxMs, string username)
        {
            _name = name;
            _stepMs = stepMs; 
            _maxMs = maxMs;
            _logger = CommonData.LoggerFactory?.CreateLogger<Aggregator<T>>();
            _ievent = ievent;
            _username = username;
            _timer = new Timer(OnTimer, null, Timeout.Infinite, Timeout.Infinite);
            ValidateType();
        }

        public void Add(T data)
        {
            SetTimer(data);
        }

        private void SetTimer()
        {
            SetTimer(default(T));
        }

        private void SetTimer(T data)
        {
            lock (timerLock)
            {
                // 1. Если таймер не запущен - выполняет событие генерируемое агрегатором для первого значения (отображения без задержки)
                // 2. Кладет группу в список сгенерированных событий (аккумулирует)
                _accumulate.Add(data);
                // 3. Если таймер не запущен - запускает его на интервал
                if (!_timerStarted)
                {
                    // Вызов события для первой строки
                    var keysData = new HashSet<T>() { data };
                    // The handler runs inside the lock. A handler that calls back into Add from
                    // another thread would block until it returns.
                    _ievent.Invoke(data, new AggregatorEventArgs(keysData, _username, _name));
                }
                if (!_timerStarted)
                {
                    // Запускает таймер
                    // _timerInterval == 0 - первый вызов - время ожидания устанавливаем _stepMs
                    _timerInterval = _timerInterval == 0 ? _stepMs : _timerInterval >= _maxMs ? _maxMs : _timerInterval + _stepMs;
                    _timer.Change(_timerInterval, Timeout.Infinite);
                    _timerStarted = true;
                    var dataValue = (IsDefaultOrNull(data)) ? "" : ", данные: " + FormatData(data);
                    CommonData.LogInfo($"§§§§{_name}.Aggregator: SetTimer on {_timerInterval} msec.{dataValue}");
                }
            }
        }
        /// <summary>
        /// Событие таймера - вызывает событие для всех значений, накопленных за интервал таймера
        /// </summary>
        /// <param name="state"></param>
        public void OnTimer(object state)
        {
            int accumulateCount = 0;
            HashSet<T> keysData = null; // ключи событий которые вызовут сгенерированное событие

            lock (timerLock)
            {
                accumulateCount = _accumulate.Count;
                // The flag is cleared before the restart; the timer is re-armed below only
                // if an Add has not already armed it in the meantime.
                _timerStarted = false;
                // если аккумулятор не пуст, то перезапускаем таймер (с увеличенной на шаг задержкой), и перезапускаем агрегирование данных
                if (accumulateCount > 0)
                {
                    keysData = new HashSet<T>(_accumulate);
                }
                _accumulate.Clear();
            }
            // Событие вызывается вне блокировки
            if (accumulateCount > 0)
            {
                // Batches are sent with 0 as the sender, to tell them apart from the immediate
                // first-value call.
                _ievent.Invoke(0, new AggregatorEventArgs(keysData, _username, _name));
                lock (timerLock)
                {
                    if (!_timerStarted)
                    {
                        _timerInterval = _timerInterval == 0 ? _stepMs : _timerInterval >= _maxMs ? _maxMs : _timerInterval + _stepMs;
                        _timer.Change(_timerInterval, Timeout.Infinite);
                        _timerStarted = true;
                    }
                }
            }
            else
            {
                lock (timerLock)
                    _timerInterval = 0;
            }
        }

        // Метод для форматирования данных (Исключение для base types и tuples)
        private string FormatData(T data)
        {
            if (data == null)
                return "null";
            // Для простых типов и строк - форматирование по умолчанию
            if (data is int || data is float || data is double || data is decimal || data is bool || data is char || data is byte || data is string)
            {
                return data.ToString();  // Простое отображение
            }
            // Если это тип ITuple (кортеж), отображаем его содержимое
            if (data is System.Runtime.CompilerServices.ITuple tuple)
            {
                var tupleElements = new object[tuple.Length];
                for (int i = 0; i < tuple.Length; i++)
                {
                    tupleElements[i] = tuple[i];
                }
                return "(" + string.Join(", ", tupleElements) + ")";
            }
            // Для класса или структуры - выводим with type and data
            return $"{data.GetType().Name}: {data}"; // Применяем ToString()
        }

        // Метод для очистки агрегатора
        public void Clear()
        {
            lock (timerLock)
            {
                _accumulate.Clear();
                // The timer is not stopped, so a pending tick still fires and, with nothing
                // accumulated, resets the interval.
                _timerInterval = 0;
                _logger?.LogDebug("Агрегатор " + _name + " очищен");
            }
        }

        // Метод для проверки является ли значение default или null
        private bool IsDefaultOrNull(T value)
        {
            if (value == null)
                return true;

            if (typeof(T).IsValueType)
                return EqualityComparer<T>.Default.Equals(value, default(T));

            return false;
        }

        // Метод для получения текущего размера аккумулятора (группы события таймера)
        public int Count
        {
            get
            {
                lock (timerLock)
                {
                    return _accumulate.Count;
                }
            }
        }

        // Структура значений агрегатора
        // Для корректной работы HasSet
        // - для классов - переопределите методы Equals и GetHashCode
        // - для структур - IEquatable<T>
        // Если тип T является ссылочным (class), рекомендуется переопределить методы Equals и GetHashCode, чтобы корректно работало сравнение объектов в HashSet
        // Для структур (если T - структура), можно также переопределить методы Equals и GetHashCode, но если вы работаете с IEquatable<T>, сравнение будет более эффективным и предсказуемым
        private void ValidateType()
        {
            var type = typeof(T);

            // Проверка если тип поддерживает корректную работу с коллекциями
            if (!type.IsValueType && !type.IsClass)
            {
                if (_logger != null)
                    CommonData.LogWarning(_logger, "Тип " + type.Name + " может не полностью поддерживаться агрегатором");
            }

            // Проверка если тип реализует необходимые интерфейсы
            if (type.IsClass && !typeof(IEquatable<T>).IsAssignableFrom(type))
            {
                _logger?.LogInformation("Тип " + type.Name + " не реализует IEquatable<T>. Будет использоваться стандартное сравнение.");
            }
        }

    }
}
