/*
 * Polls the monitor for its log level. On start, a self-signal is scheduled at once and then every
 * interval, and each signal sends GET_LOG_LEVEL to the monitor's dispatcher and waits for the
 * reply. A non-empty name ends the polling with a success callback. Empty names, timeouts and
 * other errors count as failed attempts; past the limit, the callback gets false and an empty
 * string. The actor stops itself either way, and Stopping cancels the schedule.
 */
using Welletec.GARVANEX.Common;
using Welletec.GARVANEX.Grpc;

using Proto;
using Proto.Timers;

namespace Welletec.GARVANEX.Console.Communication;

public class GetLogLevelResponseSignal { }

public class GetLogLevelActor : IActor
{
    private Scheduler scheduler;
    private CancellationTokenSource _token;
    private readonly Func<bool, string, Task> _onLogLevelReceived;

    private int _tryMax = 20;
    private int _tryCount = 0;
    private int _secInterval = 10;
    public GetLogLevelActor(int secInterval, int tryMax, Func<bool, string, Task> onLogLevelReceived)
    {
        _tryMax = tryMax;
        // Intervals under 5 seconds are raised to 5, which keeps the request timeout of interval −
        // 1 at 4 seconds or more.
        _secInterval = secInterval < 5 ? 5 : secInterval;
        _onLogLevelReceived = onLogLevelReceived ?? throw new ArgumentNullException(nameof(onLogLevelReceived));
    }

    public async Task ReceiveAsync(IContext context)
    {
        switch (context.Message)
        {
            case Started _:
                scheduler = new Scheduler(context);
                // A zero initial delay makes the first attempt immediate.
                _token = scheduler.SendRepeatedly(TimeSpan.FromSeconds(0), TimeSpan.FromSeconds(_secInterval), context.Self, new GetLogLevelResponseSignal());
                break;

            case Stopping _:
                _token.Cancel();
                break;

            case GetLogLevelResponseSignal _:

                try
                {
                    var monitor = PID.FromAddress($"{Program.MonitorHost}:7180", "$1/MonitorMessageDispatherH");
                    // ReceiveAsync awaits here, so later signals queue in the mailbox. The timeout
                    // is one second under the interval (9 s for 10), so a request ends before the
                    // next signal is due.
                    var monitorResponse = await context.RequestAsync<GET_LOG_LEVEL>(monitor, new GET_LOG_LEVEL(), TimeSpan.FromSeconds(_secInterval - 1));

                    // A null reply is neither a success nor a counted failure.
                    if (monitorResponse is not null)
                    {
                        if (!string.IsNullOrEmpty(monitorResponse.Name))
                        {
                            await _onLogLevelReceived.Invoke(true, monitorResponse.Name);
                            context.Stop(context.Self);
                        }
                        else if (_tryCount++ >= _tryMax)
                        {
                            await _onLogLevelReceived.Invoke(false, string.Empty);
                            context.Stop(context.Self);
                        }
                    }
                }
                catch (TimeoutException)
                {
                    // The post-increment compares the old count, so with tryMax 20 the callback
                    // fires on the 21st failure, when the count is 20; tryMax 0 ends on the first
                    // failure. All three failure paths share this counter.
                    if (_tryCount++ >= _tryMax)
                    {
                        CommonData.LogWarning($"GetLogLevelActor Timeout after {_tryMax} attempts");
                        await _onLogLevelReceived.Invoke(false, string.Empty);
                        context.Stop(context.Self);
                    }
                }
                catch (Exception ex)
                {
                    CommonData.LogError($"GetLogLevelActor error: {ex.Message}");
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
