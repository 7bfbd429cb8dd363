using Bunit;
using Welletec.GARVANEX.Console.Components;
using Xunit;

namespace Welletec.GARVANEX.Console.Tests;

/// <summary>The events tab of a host's card lists the events of the period the user applies.</summary>
[Collection("CommonData.WebRootPath")]
public class HostEventsPeriodTests(ConsoleSession console) : IClassFixture<ConsoleSession>
{
    [Fact]
    public void Applied_period_lists_only_the_events_within_it()
    {
        console.Sql($"INSERT INTO host_event (hostid, eventsource, eventlevel, message, eventat) VALUES ({console.Host.HostId}, 1, 2, 'update check failed', LOCALTIMESTAMP - interval '40 days')");
        console.Session.area!.hostList.SetCurrentHost(console.Host);
        var card = console.Ctx.Render<HostInfo>();
        card.InvokeAsync(() => card.FindAll(".mud-tab")[2].Click());
        card.WaitForAssertion(() => Assert.Contains("update check failed", card.Markup));
        Assert.Contains("disk almost full", card.Markup);

        var events = card.FindComponent<HostEvents>();
        card.InvokeAsync(() => events.Instance.ApplyDateInterval(new DateInterval(DateTime.Today.AddDays(-60), DateTime.Today.AddDays(-30))));

        card.WaitForAssertion(() => Assert.DoesNotContain("disk almost full", card.Markup));
        Assert.Contains("update check failed", card.Markup);
    }
}
