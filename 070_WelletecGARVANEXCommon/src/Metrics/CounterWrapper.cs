namespace Welletec.GARVANEX.Common.Metrics;

/// <summary>
/// Обертка над счетчиком для метрик <see cref="MethodMonitoringMetrics"/>
/// </summary>
public class CounterWrapper
{
    /// <summary>
    /// Имя группы
    /// </summary>
    public string GroupName { get; set; } = string.Empty;

    /// <summary>
    /// Количество
    /// </summary>
    public long Count { get; set; }

    /// <summary>
    /// Минимальное время
    /// </summary>
    public long MinTime { get; private set; } = long.MaxValue;

    /// <summary>
    /// Максимальное время
    /// </summary>
    public long MaxTime { get; private set; }

    /// <summary>
    /// Среднее время
    /// </summary>
    public long AvrTime { get; private set; }

    /// <summary>
    /// Set only through LastTime, which also updates Count and the min, max and average.
    /// </summary>
    private long _lastTime;

    /// <summary>
    /// Последнее время
    /// </summary>
    public long LastTime
    {
        get
        {
            return _lastTime;
        }
        set
        {
            _lastTime = value;
            Count++;
            // This check never matches, since MinTime starts at long.MaxValue and only moves to a
            // smaller sample.
            if (MinTime == -1)
            { 
                MinTime = _lastTime;
            }
            // MinTime starts at long.MaxValue, so the first sample always replaces it.
            MinTime = _lastTime < MinTime ? _lastTime : MinTime;
            MaxTime = _lastTime > MaxTime ? _lastTime : MaxTime;
            // Running mean in integer math, so each step truncates. Samples 10 then 15: 10, then
            // 10 + 5/2 = 12, not 12.5.
            AvrTime += (value - AvrTime) / Count;
        }
    }

}
