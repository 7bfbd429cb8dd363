// Daily timer of the background services: the first tick comes at once, then one a day.
namespace Welletec.Common.Web.Timers;

public sealed class DailyPeriodicTimer : IDisposable
{
    private readonly PeriodicTimer _Timer = new(TimeSpan.FromDays(1));
    private bool _Started;

    public async ValueTask<bool> WaitForNextTickAsync(CancellationToken cancellationToken = default)
    {
        if (!_Started)
        {
            _Started = true;
            return !cancellationToken.IsCancellationRequested;
        }
        return await _Timer.WaitForNextTickAsync(cancellationToken);
    }

    public void Dispose() => _Timer.Dispose();
}
