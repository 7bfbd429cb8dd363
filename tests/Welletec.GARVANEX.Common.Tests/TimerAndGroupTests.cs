namespace Welletec.GARVANEX.Common.Tests;

public class TimerAndGroupTests
{
    [Fact]
    public async Task IntervalOnlySetTimerKeepsTheCallbackOfARunningTimer()
    {
        var ticks = 0;
        using var timer = new SimpleTimer("t", 60, () => Interlocked.Increment(ref ticks), true);
        timer.SetTimer(20, true);
        for (int i = 0; i < 100 && Volatile.Read(ref ticks) == 0; i++)
            await Task.Delay(30);
        Assert.True(ticks > 0);
    }

}
