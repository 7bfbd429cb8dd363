using System;
using System.Timers;

namespace Welletec.GARVANEX.Common;

/// <summary>
/// Таймер, тикающий с заданым интервалом
/// </summary>
public class TickTimer
{
    private System.Timers.Timer timer;
    private int Ticks;
    private string Name = "noname";
    private double Interval = 1.0;
    private DateTime StartTime = DateTime.Now;
    private int MaxTicks = 10;
    private Action? OnTick;
    private Action? OnSignal;
    public event EventHandler? TimerSignalNotify;

    /// <summary>
    /// Таймер, тикающий с заданым интервалом
    /// </summary>
    /// <param name="name">Имя таймера</param>
    /// <param name="interval">Интервал тика в секундах</param>
    /// <param name="maxTicksCount">Кол-во тиков до срабатывания</param>
    public TickTimer(string name, Action? onTick, Action? onSignal, double interval, int maxTicksCount = 10)
    {
        Name = name;
        Interval = interval;
        MaxTicks = maxTicksCount;
        OnTick = onTick;
        OnSignal = onSignal;
        // Interval is in seconds and System.Timers.Timer takes milliseconds, e.g. 1.5 becomes
        // 1500; the timer repeats until disposed.
        timer = new System.Timers.Timer(Interval * 1000);
         timer.Elapsed += OnIntervalElapsed;
        timer.Enabled = true;
    }

    /// <summary>
    /// Runs on a thread-pool thread, so OnTick and OnSignal must be thread-safe. Ticks counts up to
    /// MaxTicks.
    /// </summary>
    private void OnIntervalElapsed(object sender, ElapsedEventArgs e)
    {
        Ticks++;
        if(OnTick != null) OnTick();
        var totalTime = Math.Round(Ticks * Interval); // сколько уже прошло с начала
        // Once MaxTicks is reached the signal fires once and the timer is disposed. An elapsed
        // event already queued may still arrive and signal again.
        if (Ticks >= MaxTicks)
        {
            if(OnSignal != null) OnSignal();
            // Уведомляем подписчиков
            TimerSignalNotify?.Invoke(this, EventArgs.Empty);
            // finish
            timer.Dispose();
        }
    }

    /// <summary>
    /// Останавливает таймер
    /// </summary>
    public void Stop() => timer.Dispose();
}
