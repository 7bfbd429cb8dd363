using Welletec.GARVANEX.Common.Regulator.TicketManager2;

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

    [Fact]
    public void RescaledGroupKeepsItsMinimumSize()
    {
        using var manager = new ProvidedGroupManager<int, object>(null, 100, ProvidedGroupManager<int, object>.GetDefaultParametrs());
        manager.AddGroup("A", ProvidedGroupManager<int, object>.GetDefaultParametrs(), 40);
        manager.AddGroup("B", ProvidedGroupManager<int, object>.GetDefaultParametrs(), 30, 80);
        Assert.Contains("\nB: 15% 80[80]", manager.GroupsInfo);
    }
}
