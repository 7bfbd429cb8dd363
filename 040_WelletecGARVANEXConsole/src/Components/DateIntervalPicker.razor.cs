/*
 * A Blazor component that keeps a working DateInterval, built from SourceInterval, and passes the
 * accepted interval to the parent through ApplyInterval. Edits come from two single-date pickers,
 * a date-range picker, a dialog or a draggable popup. Each of these paths updates interval, calls
 * BeforeSaving and then Apply. While the popup is open, bufInterval holds a copy of the interval,
 * and pickerPos keeps the popup's screen position so the drag script can reopen it where it was
 * left. When session.Chummy is set, the handlers also show a snackbar trace of each event.
 */
using Welletec.GARVANEX.Console.ConsoleCommon;
using Welletec.GARVANEX.Common;
using Welletec.GARVANEX.Console.Data;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;
using MudBlazor;
using static MudBlazor.CategoryTypes;
using Action = System.Action;

namespace Welletec.GARVANEX.Console.Components;

public partial class DateIntervalPicker : ComponentPlus
{
    /// <summary> Параметр установки интервала дат </summary>
    [Parameter] public DateInterval? SourceInterval { get; set; }
    /// <summary> Ссылка на Блейзорную процедуру, которая будет вызвана при Apply </summary>
    [Parameter] public EventCallback<DateInterval> ApplyInterval { get; set; }

    private bool DateRangePickerError { get; set; } = false;
    private bool PickerIsOpened { get; set; } = false;
    /// <summary>
    /// Becomes true on the first popup opening. Later openings take their position from pickerPos
    /// instead of the click point.
    /// </summary>
    private bool dragableJoined { get; set; } = false;
    /// <summary>
    /// Client X and Y of the popup. These come from the first opening click, and after that from
    /// the position the script reports when the popup closes.
    /// </summary>
    private double[] pickerPos = new double[2];

    [Inject] private IDialogService DialogService { get; set; } = null;
    [Inject] IJSRuntime js { get; set; } = null!;
    [Inject] NavigationManager navigation { get; set; } = null!;


    private DateInterval interval { get; set; }
    private DateInterval bufInterval;
    private ElementReference calendarPopover;

    /// <summary> Устанавливаем интервал дат </summary>
    protected override void OnInitialized()
    {
        if (SourceInterval != null)
        {
            // Builds a new DateInterval from SourceInterval instead of keeping the parameter
            // object itself.
            interval = new(SourceInterval);
        }
        else
        {
            interval = new();
        }
        Refresh();
    }

    private async Task Apply()
    {
        await ApplyInterval.InvokeAsync(interval);
    }

    #region PickerEvents
    MudDatePicker BegDatePicker;
    MudDatePicker EndDatePicker;
    /// <summary>
    /// A null range resets the interval, and any other range sets its start and end. In both cases
    /// BeforeSaving runs before the parent is notified.
    /// </summary>
    private async Task OnDateRangeChanged(DateRange newDateRange)
    {
        if (session.Chummy) Snackbar.Add("OnDateRangeChanged " + newDateRange.RangeString(), Severity.Info);
        if (newDateRange == null)
        {
            interval?.Reset();
        }
        else
        {
            interval?.SetDateInterval(newDateRange.Start, newDateRange.End);
        }

        interval?.BeforeSaving();
        await Apply();
    }

    private async Task OnBegDateChanged(DateTime? date)
    {
        // If the field still holds text but the value is null, the event is ignored and the stored
        // date is kept. Only an empty field clears the begin date.
        if ((BegDatePicker?.Text ?? "") != "" && !date.HasValue)
            return;
        if (session.Chummy) Snackbar.Add("BegDateChanged " + (!date.HasValue ? "EMPTY" : date.Value.ToString("dd.MM.yy")), Severity.Info);
        interval.BegDateTime = date;
        // Goes through OnDateRangeChanged so that a single-date edit gets the same BeforeSaving
        // and Apply steps as a range edit.
        await OnDateRangeChanged(interval.dateRange);
    }

    private async Task OnEndDateChanged(DateTime? date)
    {
        if ((EndDatePicker?.Text ?? "") != "" && !date.HasValue)
            return;
        if (session.Chummy) Snackbar.Add("EndDateChanged " + (!date.HasValue ? "EMPTY" : date.Value.ToString("dd.MM.yy")), Severity.Info);
        interval.EndDateTime = date;
        await OnDateRangeChanged(interval.dateRange);
    }

    public async Task OnBegDateKeyDown(KeyboardEventArgs e)
    {
        // Enter only moves focus to the end picker. It does not apply a value.
        if (e.Code == "Enter" || e.Code == "NumpadEnter")
        {
            if (session.Chummy) Snackbar.Add("BegDate Enter " + interval.dateRange.RangeString(), Severity.Info);
            if (EndDatePicker != null)
            {
                await EndDatePicker.FocusAsync();
            }
        }
    }
    public async Task OnEndDateKeyDown(KeyboardEventArgs e)
    {
        if (e.Code == "Enter" || e.Code == "NumpadEnter")
        {
            if (session.Chummy) Snackbar.Add("EndDate Enter " + interval.dateRange.RangeString(), Severity.Info);
            if (BegDatePicker != null)
            {
                await BegDatePicker.FocusAsync();
            }
        }
    }
    #endregion PickerEvents
    /// <summary>
    /// Dialog route. DateIntervalDialog edits a copy, and the live interval is overwritten and
    /// applied only when the result is not cancelled.
    /// </summary>
    private async Task OnDateRangePickerOpenedOldy()
    {
        DateInterval bufInterval = new DateInterval(interval);
        var parameters = new DialogParameters();
        parameters.Add("interval", bufInterval);

        var options = new DialogOptions()
        {
            CloseButton = true,
            MaxWidth = MaxWidth.Medium,
            NoHeader = false
        };
        var dialog = await DialogService.ShowAsync<DateIntervalDialog>("Выбор периода", parameters, options);
        var result = await dialog.Result;

        if (result != null && !result.Canceled)
        {
            interval.Copy(result.Data as DateInterval);
            interval.BeforeSaving();
            await Apply();

        }
        Refresh();
    }
    /// <summary>
    /// Callback from the popup. It copies the chosen interval, normalises it, notifies the parent
    /// and only then marks the popup closed.
    /// </summary>
    private async void ApplyPickerInterval(DateInterval _interval)
    {
        interval.Copy(_interval);
        interval.BeforeSaving();
        await Apply();
        PickerIsOpened = false;
        Refresh();
    }
    private async Task ClosePicker()
    {
        await CloseDateRangePicker();
        Refresh();
    }
    private async Task OnDateRangePickerOpened(MouseEventArgs meArgs)
    {
        bufInterval = new DateInterval(interval);
        PickerIsOpened = true;
        // The popup is rendered, and rendered again after 100 ms, before the drag script is
        // attached to the element with id pickerdia.
        await RefreshAsync();
        await Task.Delay(100);
        await RefreshAsync();
        var x = meArgs.ClientX;
        var y = meArgs.ClientY;
        if (!dragableJoined)
        {
            dragableJoined = true;
            pickerPos[0] = meArgs.ClientX;
            pickerPos[1] = meArgs.ClientY;
        }
        else
        {
            x = pickerPos[0];
            y = pickerPos[1];
        }
        // Example: the first click at (300, 200) opens the popup there. If the user drags it to
        // (500, 120) and closes it, the next click opens it at (500, 120) wherever the click
        // lands.
        await js.InvokeVoidAsyncIgnoreErrors("dragablejs.dragable", "pickerdia", x, y, null, null);
        Refresh();
    }
    private async Task CloseDateRangePicker()
    {
        PickerIsOpened = false;
        await RefreshAsync();
        // Reads the popup's last position from the script after it is hidden and stores it for the
        // next opening.
        var result = await js.InvokeAsync<double[]>("get_dragable_window_pos", "pickerdia");
        pickerPos[0] = result[0];
        pickerPos[1] = result[1];
        Refresh();
    }
}
