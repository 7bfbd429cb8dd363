/*
 * Times method executions and publishes the results on the shared Meter. MeasureProcessingTime
 * returns a disposable that reads a Stopwatch timestamp when created and, on Dispose, passes the
 * elapsed milliseconds to MeasureCallback. That callback records the value in a histogram, adds
 * one to a call counter, and updates a per-method CounterWrapper. Three observable gauges read the
 * wrapper's min, max and running average. The wrapper dictionary is shared by the writers and the
 * gauge callbacks, so every access goes through _lock_group, and every measurement is tagged
 * "Method.name".
 */
using System.Diagnostics;
using System.Diagnostics.Metrics;
using System.Runtime.CompilerServices;

namespace Welletec.GARVANEX.Common.Metrics;

/// <summary>
/// Метрики для мониторинга <see cref="MonitoringInvokeAttribute"/>
/// </summary>
public class MethodMonitoringMetrics : BaseMetrics
{
    /// <summary>
    /// A single shared no-op that is returned when UseMetrics is false, so callers can always wrap
    /// their code in a using block.
    /// </summary>
    private static readonly EmptyDisposable Empty = new EmptyDisposable();

   

    #region Счетчики

    private readonly Counter<long> _executeMethodCount;
   
    #endregion

    #region Гистограммы

    /// <summary>
    /// Keeps fractional milliseconds, while the CounterWrapper values behind the gauges are
    /// truncated to long.
    /// </summary>
    private readonly Histogram<double> _processingTime;
    #endregion

    #region Метрики типа обзервер
    /// <summary>
    /// Минимальное время выполнения
    /// </summary>
    private readonly ObservableGauge<long> _minTime;

    /// <summary>
    /// Максимальное время выполнения
    /// </summary>
    private readonly ObservableGauge<long> _maxTime;

    /// <summary>
    /// Среднее время выполнения
    /// </summary>
    private readonly ObservableGauge<long> _avrTime;
    #endregion

    /// <summary>
    /// Содержит информацию о времени выполнения методов
    /// </summary>
    Dictionary<string, CounterWrapper> _counters = new Dictionary<string, CounterWrapper>();

    /// <summary>
    /// Serialises SetLastTime's writes to _counters against the gauge callbacks that enumerate it.
    /// </summary>
    private object _lock_group = new object();

    /// <summary>
    /// Checked only when a measurement starts; a measurer already handed out still reports after
    /// this is switched off, because MeasureCallback does not check it.
    /// </summary>
    public bool UseMetrics { get; set; } = true; 

    public MethodMonitoringMetrics(Meter meter): base(meter)
    {
        _executeMethodCount = meter.CreateCounter<long>("mmm_processing_execute_count", "requests", "Количество вызовов метода.");
        _instrumentNames.Add(_executeMethodCount.Name);

        _processingTime = meter.CreateHistogram<double>("mmm_processing_time_histogram", "ms", "Время выполнения метода (Гистограмма)");
        _instrumentNames.Add(_processingTime.Name);

        _minTime = meter.CreateObservableGauge("mmm_processing_min_time", GetMinTime,"ms","Минимальное время выполнения.");
        _instrumentNames.Add(_minTime.Name);

        _maxTime = meter.CreateObservableGauge("mmm_processing_max_time", GetMaxTime, "ms", "Максимальное время выполнения.");
        _instrumentNames.Add(_maxTime.Name);

        _avrTime = meter.CreateObservableGauge("mmm_processing_avr_time", GetAvrTime, "ms", "Среднее время выполнения.");
        _instrumentNames.Add(_avrTime.Name);
    }

    #region Observable instruments

    
    
    /// <summary>
    /// Taken when the Meter starts enumerating and held until enumeration ends or the enumerator is
    /// disposed, so no wrapper can be added during iteration.
    /// </summary>
    private IEnumerable<Measurement<long>> GetAvrTime()
    {
        lock (_lock_group)
        {
            foreach (var counter in _counters)
            {
                yield return new Measurement<long>(counter.Value.AvrTime, new KeyValuePair<string, object?>("Method.name", counter.Key));
            }
        }
    }

    private IEnumerable<Measurement<long>> GetMaxTime()
    {
        lock (_lock_group)
        {
            foreach (var counter in _counters)
            {
                yield return new Measurement<long>(counter.Value.MaxTime, new KeyValuePair<string, object?>("Method.name", counter.Key));
            }
        }
    }

    private IEnumerable<Measurement<long>> GetMinTime()
    {
        lock (_lock_group)
        {
            foreach (var counter in _counters)
            {
                yield return new Measurement<long>(counter.Value.MinTime, new KeyValuePair<string, object?>("Method.name", counter.Key));
            }
        }
    }

    #endregion

    /// <inheritdoc/>
    public override void InitInstruments(string[]? tags = null)
    {
        // With no tags, one zero sample under "InitMetrics" makes the histogram series exist
        // before any method is measured.
        if (tags == null || tags.Length == 0)
        { 
            _processingTime.Record(0, new KeyValuePair<string, object?>("Method.name", "InitMetrics"));
        }
        else
        {
            foreach(var tag in tags)
            {
                var kv = new KeyValuePair<string, object?>[] { new KeyValuePair<string, object?>("Method.name", tag) };

                _processingTime.Record(0, kv);

                _executeMethodCount.Add(0, kv);

                // Also creates the wrapper. This zero counts as a real sample, so Count becomes 1
                // and MinTime, MaxTime and AvrTime all start at 0.
                SetLastTime(0, tag);
            }
        }
    }

    /// <summary>
    /// Начать мониторинг метода
    /// </summary>
    /// <param name="methodName">Имя метода</param>
    /// <returns></returns>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public IDisposable MeasureProcessingTime(string methodName)
    {
        return UseMetrics ? new ProcessingTimeMeasurer(MeasureCallback, methodName) : Empty; //возращаем обертку для измерения
    }

    /// <summary>
    /// Invoked from ProcessingTimeMeasurer.Dispose, so for each method the call counter equals the
    /// number of measurers disposed.
    /// </summary>
    private void MeasureCallback(double elapsed, string methodName)
    {
        var kv = new KeyValuePair<string, object?>[] { new KeyValuePair<string, object?>("Method.name", methodName) };

        _processingTime.Record(elapsed, kv);
        _executeMethodCount.Add(1, kv);
        SetLastTime(elapsed, methodName);
    }

    public void SetLastTime(double elapsed, string methodName)
    {
        lock (_lock_group)
        {
            var group = GetGroup(methodName);
            // Truncates to whole milliseconds, so 12.7 becomes 12. The wrapper then keeps an
            // integer running mean: samples 10 then 20 give 10, then 10 + (20 - 10) / 2 = 15.
            group.LastTime = (long)elapsed;
            
        }
    }

    /// <summary>
    /// Creates the wrapper on the first use of a name. Callers must already hold _lock_group,
    /// because Dictionary is not thread-safe.
    /// </summary>
    private CounterWrapper GetGroup(string groupName)
    {
        if (!_counters.ContainsKey(groupName))
        {
            _counters[groupName] = new CounterWrapper() { GroupName = groupName };
        }

        return _counters[groupName];
    }

    /// <remarks>Идея взята из реализации <see cref="CpuMetrics"/> и <see cref="ProcessMetrics"/></remarks>
    private class ProcessingTimeMeasurer : IDisposable
    {
        private readonly long _startTimestamp;

        private ProcessingTimeMeasurerDelegate _processingTimeMeasurer;

        private string _methodName;
        public ProcessingTimeMeasurer(ProcessingTimeMeasurerDelegate processingTimeMeasurer, string methodName)
        {
            _processingTimeMeasurer = processingTimeMeasurer;
            _methodName = methodName;
            // Raw Stopwatch ticks; they are converted to milliseconds only in Dispose, through
            // GetElapsedTime.
            _startTimestamp = Stopwatch.GetTimestamp();
            
        }
        public void Dispose()
        {
            double elapsed = Stopwatch.GetElapsedTime(_startTimestamp).TotalMilliseconds;
            // When the measurer comes from MeasureProcessingTime, this delegate is
            // MeasureCallback.
            _processingTimeMeasurer?.Invoke(elapsed, _methodName);
        }
    }

    // не нашел в .Net реализации пустого диспозаблита (похожа реализацию пустого семафора)
    private struct EmptyDisposable : IDisposable
    {
        public void Dispose()
        {

        }
    }
}
