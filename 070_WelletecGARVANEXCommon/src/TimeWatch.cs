/*
 * Captures one checkpoint when it is built: the current time, the seconds since a start time and
 * the seconds since a previous time. TimeInfo shows them as "since previous * since start".
 */
namespace Welletec.GARVANEX.Common;

/// <summary>
/// Часы
/// </summary>
public class TimeWatch
{
    public string Name { get; set; } = string.Empty;
    public DateTime ScoreTime { get; private set; }
    public double TotalSecond { get; set; }
    public double WatchSecond { get; set; }
    public string TimeInfo { get => $"{CommonFunc.SpecifiedTimeInterval(WatchSecond)} * {CommonFunc.SpecifiedTimeInterval(TotalSecond)}"; }
    
    public TimeWatch(string name, DateTime start, DateTime prev)
    {
        Name = name;
        ScoreTime = DateTime.Now;
        TotalSecond = (ScoreTime - start).TotalSeconds;
        WatchSecond = (ScoreTime - prev).TotalSeconds;
    }
}
