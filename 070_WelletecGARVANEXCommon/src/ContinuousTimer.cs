/*
 * Runs an async callback over and over on a PeriodicTimer inside one background task, awaiting
 * each run before waiting for the next tick, so runs from one loop never overlap. Start builds the
 * timer, the token source and the loop. StopAsync cancels, disposes the timer, awaits the loop,
 * then disposes the token source. Callback errors are logged and the loop goes on, while
 * cancellation ends it quietly.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

namespace Welletec.GARVANEX.Common;

public class ContinuousTimer
{
    public string Name { get; set; }
    private PeriodicTimer _timer;
    private CancellationTokenSource _cts;
    private Task _timerTask;
    private readonly Func<Task> DoWorkAsync;
    private readonly TimeSpan _interval;

    public ContinuousTimer(string name, Func<Task> asyncAction, TimeSpan interval)
    {
        this.Name = name;
        DoWorkAsync = asyncAction;
        _interval = interval;
    }

    public void Start()
    {
        _timer = new PeriodicTimer(_interval);
        _cts = new CancellationTokenSource();
        
        _timerTask = Task.Run(async () =>
        {
            try
            {
                // The loop ends when the wait returns false because the timer was disposed, or
                // when it throws OperationCanceledException after the token is cancelled.
                while (await _timer.WaitForNextTickAsync(_cts.Token))
                {
                    // Важно: сначала дожидаемся выполнения задачи
                    try { await DoWorkAsync(); }
                    catch (Exception ex) when (!_cts.IsCancellationRequested) { CommonData.LogError("ContinuousTimer " + Name + " error: " + ex.Message + ""); }
                }
            }
            catch (OperationCanceledException) { }
            catch(Exception ex) { CommonData.LogError("ContinuousTimer " + Name + " error: " + ex.Message + ""); }
        });
    }

    public async Task StopAsync()
    {
        _cts?.Cancel();
        // Disposing the timer also ends a pending wait, so StopAsync does not hang until the next
        // tick.
        _timer?.Dispose();
        
        if (_timerTask != null)
            await _timerTask;
        
        // This runs only after the loop has finished, so the loop never reads the token of a
        // disposed source.
        _cts?.Dispose();
    }
}
