/*
 * Collects named TimeWatch checkpoints measured from the watcher's creation time. Each AddStart or
 * AddFinish records the time elapsed since creation and since the last checkpoint, then moves Last
 * to now. The constructor adds a first START entry whose times are close to zero. Dispose only
 * clears the list.
 */
using System.Collections.Generic;
using System.Linq;

namespace Welletec.GARVANEX.Common;

/// <summary>
/// Часы
/// </summary>
public class TimeWatcher : IDisposable
{
    public string Name { get; set; }
    public DateTime Start { get; set; }
    DateTime Last { get; set; }
    public List<TimeWatch> Scores = new();
    public string LastInfo
    {
        get
        {
            // Last() throws on an empty list, for example after Dispose.
            var last = Scores.Last();
            return $"TimeWatcher {Name}: {last.ScoreTime:HH:mm:ss} {last.TimeInfo}";
        } 
    }
    
    public TimeWatcher(string name)
    {
        Name = name;
        Start = DateTime.Now;
        Last = DateTime.Now;
        AddStart(name);
    }
    
    public string Info()
    {
        var result = $"TimeWatcher {Name}:";
        foreach(var score in Scores)
        {
            result += $"\n{score.ScoreTime:HH:mm:ss}>> {score.Name}: {score.TimeInfo} ({Name})";
        }
        return result;
    }
    
    /// <summary>
    /// This measures up to the most recent checkpoint, not to the current time.
    /// </summary>
    public string TimeInfo() => $"TimeWatcher {Name}: {CommonFunc.SecsTime((long)(Last - Start).TotalSeconds)}";

    public void AddStart(string name)
    {
        // For example, with Start at 10:00:00 and Last at 10:00:05, a call at 10:00:08 records 8
        // seconds total and 3 seconds since the last checkpoint.
        var score = new TimeWatch("START " + name, Start, Last);
        Scores.Add(score);
        Last = DateTime.Now;
    }
    
    public void AddFinish(string name)
    {
        var score = new TimeWatch("FINISH " + name, Start, Last);
        Scores.Add(score);
        Last = DateTime.Now;
    }

    public void Dispose()
    {
        Scores.Clear();
    }
}
