/*
 * Shows a host's events for a chosen date interval on a Blazor page. The interval starts from the
 * one held by the session's task manager. Events load whenever a host cascades in, and
 * ApplyDateInterval swaps the interval, reloads, saves it and refreshes.
 */
using Welletec.GARVANEX.Common;
using Welletec.GARVANEX.Console.Data;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Logging;

namespace Welletec.GARVANEX.Console.Components;

[Route("/console/computers/host/common/events")]

public partial class HostEvents : ComponentPlus
{
    /// <summary>
    /// Stays null until OnInitializedAsync sets it; Blazor finishes that before OnParametersSet, so
    /// Reload can read it.
    /// </summary>
    DateInterval interval = null;

    [CascadingParameter]
    public HostModel host { get; set; }

    private List<EventModel> events = new List<EventModel>();
    private GroupModel currentGroup { get; set; }
    private string groupName = "";
    private int rowsPerPage { get;  set; } = 20;
    private bool dense = false;
    private bool hover = true;
    private bool striped = false;
    private bool bordered = false;
    private bool fixed_header = true;
    private bool fixed_footer = true;
    private string infoFormat = "{first_item}-{last_item} из {all_items}";
    protected override void OnParametersSet()
    {
        // With no host yet, nothing is queried and the list stays empty.
        if (host != null)
        {
            Reload();
            Refresh();
        }
    }

    protected override async Task OnInitializedAsync()
    {
        logger = loggerFactory?.CreateLogger<HostTasks>();
        interval = new DateInterval(session.area.taskManager.hostEventsDateInterval);
        await base.OnInitializedAsync();
    }
    public void Reload()
    {
        events = host.GetEvents(session.pgEngine, interval.dateRange);
    }
    public async Task ApplyDateInterval(DateInterval interval)
    {
        this.interval = interval;
        // Copy writes into the session's stored interval, so later initializations start from this
        // choice; a missing link skips it.
        session?.area?.taskManager?.hostEventsDateInterval.Copy(interval);
        Reload();
        SaveEventsDateRange();
        Refresh();
    }

    public void SaveEventsDateRange()
    {
        ConsoleParam param = session.area.ConsoleSettings?.GetParameter("host_event_interval");
        // With no stored parameter, a new one under the same key is created.
        if (param == null)
        {
            param = new ConsoleParam("host_event_interval", typeof(DateInterval), "Период отображения событий ПК", false, null);
        }
        interval.BeforeSaving();
        param.ValueObject = interval;
        bool result = param.ToDB(session.pgEngine, session.Username);
        // A failed save is only logged; the new interval stays applied.
        if (!result)
        {
            CommonData.LogErrorPlus("Не сохранен в БД период отображения заданий ПК.");
        }
    }
}
