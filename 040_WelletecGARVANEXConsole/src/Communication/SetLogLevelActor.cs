/*
 * Pushes a log level to the monitor and repeats until the monitor confirms it. A self-signal,
 * scheduled at once and then every interval, sends a copy of the SET_LOG_LEVEL and reads back a
 * GET_LOG_LEVEL. A reply whose Name equals the requested Name ends with a success callback. A
 * different name, a timeout or an error counts as a failed attempt. Past the limit, the callback
 * gets false with the monitor's last reported name (or an empty string after a timeout or error),
 * and the actor stops itself.
 */
using Welletec.GARVANEX.Common;
using Welletec.GARVANEX.Grpc;
using Proto;
using Proto.Timers;

namespace Welletec.GARVANEX.Console.Communication;
public class SetLogLevelResponseSignal { }

public class SetLogLevelActor : IActor
{
    private SET_LOG_LEVEL _level;

    private Scheduler scheduler;
    private CancellationTokenSource _token;
    private readonly Func<bool, string, Task> _onLogLevelReceived;

    private int _tryMax = 20;
    private int _tryCount = 0;
    private int _secInterval = 10;

    public SetLogLevelActor(SET_LOG_LEVEL level, int secInterval, int tryMax, Func<bool, string, Task> onLogLevelReceived)
    {
        _level = level;
        _tryMax = tryMax;
        // The same 5-second floor applies, so the request timeout of interval − 1 is at least 4
        // seconds.
        _secInterval = secInterval < 5 ? 5 : secInterval;
        _onLogLevelReceived = onLogLevelReceived;
    }

    public async Task ReceiveAsync(IContext context)
    {
        switch (context.Message)
        {
            case Started _:
                scheduler = new Scheduler(context);
                _token = scheduler.SendRepeatedly(TimeSpan.FromSeconds(0), TimeSpan.FromSeconds(_secInterval), context.Self, new SetLogLevelResponseSignal());
                break;

            case Stopping _:
                _token.Cancel();
                break;

            case SetLogLevelResponseSignal _:
                try
                {
                    var monitor = PID.FromAddress($"{Program.MonitorHost}:7180", "$1/MonitorMessageDispatherH");
                    // Clone sends a fresh copy on each attempt and leaves _level as it is for the
                    // comparison below.
                    var monitorResponse = await context.RequestAsync<GET_LOG_LEVEL>(monitor, _level.Clone(), TimeSpan.FromSeconds(_secInterval - 1));

                    if (monitorResponse is not null)
                    {
                        // Only Name is compared. On a mismatch, the old count is checked before
                        // the increment, so with tryMax 20 the 21st mismatch ends the polling.
                        if (monitorResponse.Name == this._level.Name)
                        {
                            await _onLogLevelReceived.Invoke(true, monitorResponse.Name);
                            context.Stop(context.Self);
                        }
                        else if (_tryCount++ >= _tryMax)
                        {
                            await _onLogLevelReceived.Invoke(false, monitorResponse.Name);
                            context.Stop(context.Self);
                        }
                    }
                }
                catch (TimeoutException)
                {
                    // Timeouts and other errors share the counter with name mismatches.
                    if (_tryCount++ >= _tryMax)
                    {
                        CommonData.LogWarning($"SetLogLevelActor Timeout after {_tryMax} attempts");
                        await _onLogLevelReceived.Invoke(false, string.Empty);
                        context.Stop(context.Self);
                    }
                }
                catch (Exception ex)
                {
                    CommonData.LogError($"SetLogLevelActor error: {ex.Message}");
                    if (_tryCount++ >= _tryMax)
                    {
                        await _onLogLevelReceived.Invoke(false, string.Empty);
                        context.Stop(context.Self);
                    }
                }
                break;
        }
    }
}
