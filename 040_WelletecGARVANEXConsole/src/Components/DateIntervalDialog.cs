/*
 * Shows a MudBlazor dialog where the user picks a date period for a DateInterval, either as a
 * range on a static calendar or as a count with a unit of days, weeks or months, and hands the
 * interval back when applied. The handlers edit the parameter object in place. The count and unit
 * handlers call its SetLastInterval and Finish once both values are set. The calendar handler
 * calls SetDateInterval or Reset, and the months-shown field changes how many calendar months are
 * drawn. Handlers that change the interval raise a shared ignore flag, held for a timer window, so
 * the first DateRangeChanged event arriving inside that window is dropped. Applying returns the
 * same object through DialogResult.Ok, while cancelling returns nothing.
 */
using Welletec.GARVANEX.Common;
using Welletec.GARVANEX.Console.Data;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using MudBlazor;
using System.Timers;

namespace Welletec.GARVANEX.Console.Components;

/// <summary>
/// Derives from ComponentPlus, whose Refresh method most handlers call after changing the interval;
/// all markup is produced by hand in BuildRenderTree.
/// </summary>
public class DateIntervalDialog : ComponentPlus
{
    /// <summary>
    /// Supplied by the enclosing dialog host; Cancel and SetInterval close the dialog through it.
    /// </summary>
    [CascadingParameter]
    private IMudDialogInstance MudDialog { get; set; } = null!;
    /// <summary>
    /// The interval being chosen. The dialog edits this object in place and Apply returns the same
    /// instance; a null value is replaced with a new one in OnInitialized, so the render code reads
    /// it without checks.
    /// </summary>
    [Parameter]
    public DateInterval interval { get; set; }

    [Inject]
    private IDialogService DialogService { get; set; } = null!;
    [Inject]
    private NavigationManager navigation { get; set; } = null!;

    private string SubmitText = "OK";

    protected override void OnInitialized()
    {
        // A caller that passes no interval gets a fresh default, which Apply will then return.
        if (interval == null)
        {
            interval = new();
        }
        else 
        {
            // When the incoming interval was not built from a last-N count, the count and unit
            // fields start blank while the calendar range is left as it was. For example, an
            // interval with LastInterval false and IntervalNumber 7 opens with an empty count
            // field.
            if (!interval.LastInterval)
            {
                interval.IntervalType = null;
                interval.IntervalNumber = null;
            }
        }
        Refresh();
    }

    /// <summary>
    /// Drives the ignore window: LockDateRange arms it with UnlockDateRange as the callback, and
    /// UnlockDateRange stops it.
    /// </summary>
    private SimpleTimer LockDateRangeTimer = new(nameof(LockDateRangeTimer));
    /// <summary>
    /// Ends the ignore window so calendar edits are applied again; it is only reached as the
    /// callback armed in LockDateRange.
    /// </summary>
    private void UnlockDateRange()
    {
        DateRangeChangeIgnore = false;
        LockDateRangeTimer.Stop();
    }

    /// <summary>
    /// Raises DateRangeChangeIgnore and arms the timer with 1000 and UnlockDateRange. The flag
    /// drops either when the timer fires or when OnDateRangeChanged consumes it, whichever comes
    /// first.
    /// </summary>
    private void LockDateRange()
    {
        DateRangeChangeIgnore = true;
        LockDateRangeTimer.SetTimer(1000, UnlockDateRange, false);
    }

    /// <summary>
    /// Handles the count field, which allows 1 to 1000 or empty. The lock is taken before the
    /// interval changes, so a DateRangeChanged arriving in the window is dropped rather than passed
    /// to SetDateInterval.
    /// </summary>
    private void OnIntervalNumberchanged(uint? intervalNumber)
    {
        if (interval != null)
        {
            LockDateRange();
            interval.IntervalNumber = intervalNumber;
            // Recomputes only once the unit is also set; with a count but no unit nothing further
            // happens.
            SetLastInterval();
        }
    }

    /// <summary>
    /// Mirrors the count handler for the unit select. Example: with count 7 already set, choosing
    /// Week makes both values non-null, so the interval's SetLastInterval runs, followed by Finish
    /// and Refresh.
    /// </summary>
    private void OnIntervalTypeChanged(DateIntervalType? intervalType)
    {
        if (interval != null)
        {
            LockDateRange();
            interval.IntervalType = intervalType;
            SetLastInterval();
        }
    }

    /// <summary>
    /// True only when both parts of a last-N period are present; a count without a unit, or the
    /// reverse, is treated as incomplete.
    /// </summary>
    private bool LastIntervalDefined()
    {
        return interval != null && interval.IntervalType != null && interval.IntervalNumber != null;
    }

    /// <summary>
    /// Turns the count and unit into the interval's period by calling the interval's own
    /// SetLastInterval and then Finish, in that order, and then Refresh. Does nothing while the
    /// period is incomplete.
    /// </summary>
    private void SetLastInterval()
    {
        if (LastIntervalDefined())
        {
            interval?.SetLastInterval();
            interval?.Finish();
            Refresh();
        }
    }

    /// <summary>
    /// Handler for the clear button: resets the interval, then clears the picker's own selection.
    /// datePicker is null until the picker has been rendered and its reference captured, hence the
    /// check. If the picker reports the emptied range, OnDateRangeChanged resets the interval again
    /// unless an ignore window is open.
    /// </summary>
    private async Task Clear()
    {
        interval?.Reset();
        if (datePicker != null)
            await datePicker.ClearAsync();
        Refresh();
    }

    /// <summary>
    /// Handles calendar edits. While the ignore flag is up, the event is dropped and the flag
    /// cleared, so only the first event in a window is swallowed and a second one inside the same
    /// window is applied. Otherwise a new window opens before the range is applied: null resets the
    /// interval, and a range is passed to SetDateInterval with its Start and End.
    /// </summary>
    private void OnDateRangeChanged(DateRange newDateRange, bool buffer = true)
    {
        if (DateRangeChangeIgnore)
            DateRangeChangeIgnore = false;
        else
        {
            LockDateRange();
            if (newDateRange is null)
            {
                interval?.Reset();
            }
            else
            {
                interval?.SetDateInterval(newDateRange.Start, newDateRange.End);
            }
            Refresh();
        }
    }

    /// <summary>
    /// Shared between the lock helpers and OnDateRangeChanged; true means the next DateRangeChanged
    /// is ignored.
    /// </summary>
    private bool DateRangeChangeIgnore { get; set; } = false;

    /// <summary>
    /// Reference to the rendered picker, filled by AddComponentReferenceCapture in BuildRenderTree;
    /// null before the picker is first rendered.
    /// </summary>
    private MudDateRangePicker datePicker;

    /// <summary>
    /// Closes the dialog with a cancelled result; edits already made to interval stay on the
    /// caller's object.
    /// </summary>
    void Cancel() => MudDialog.Cancel();

    /// <summary>
    /// true closes with DialogResult.Ok carrying the interval object itself, and false cancels. The
    /// apply button passes true.
    /// </summary>
    void SetInterval(bool ok)
    {
        if (ok)
        {

            MudDialog.Close(DialogResult.Ok<DateInterval>(interval));
        }
        else
            Cancel();
    }


    /// <summary>
    /// Handles the months-shown field, which allows 1 to 12. MonthInterval feeds the picker's
    /// DisplayMonths on the next render, so choosing 3 shows three calendar months. Finish is then
    /// called on the interval and the dialog refreshed.
    /// </summary>
    private void OnSelectMonthInterval(uint monthInterval)
    {
        interval.MonthInterval = monthInterval;
        interval?.Finish();
        Refresh();
    }

    /// <summary>
    /// Builds the dialog by hand with RenderTreeBuilder. Sequence numbers are fixed per source
    /// position so Blazor's diff can match frames between renders, and new elements need new unique
    /// numbers. Each nested RenderFragment lambda writes into its own builder, and every
    /// OpenComponent must be matched by CloseComponent on that same builder.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // Injects the dialog's CSS as raw markup; the task-datepicker and input-custom classes
        // defined here are the ones applied to the picker and input fields below.
        builder.AddMarkupContent(0, "<style>\n    .mud-dialog .mud-dialog-content {\n        padding:0px;\n        border-bottom: 0.063rem solid #e1e1e1;\n    }\n\n    .mud-picker-content{\n        display:block;\n    }\n\n    .task-datepicker {\n    }\n    .task-datepicker .mud-picker-content {\n        overflow-y: auto;\n        height: calc(50vh + 100px);\n        padding: 5px;\n        justify-items: center;\n    }\n\n    .date-custom {\n    }\n\n        .date-custom .mud-input > input.mud-input-root, div.mud-input-slot.mud-input-root {\n            font-size: 0.8rem;\n            text-align: center;\n            padding: 0px;\n        }\n\n    .mud-picker-paper {\n        zoom: 0.8;\n    }\n    .input-custom {\n    }\n\n        .input-custom .mud-input > input.mud-input-root-outlined.mud-input-root-adorned-end, div.mud-input-slot.mud-input-root-outlined.mud-input-root-adorned-end {\n    font-size: 0.8rem;\n    }\n\n        .input-custom .mud-input > input.mud-input-root-outlined.mud-input-root-margin-dense, div.mud-input-slot.mud-input-root-outlined.mud-input-root-margin-dense {\n        font-size: 0.8rem;\n    }\n</style>\n\n");
        builder.OpenComponent<MudBlazor.MudDialog>(1);
        builder.AddComponentParameter(2, "Class", "pa-0");
        builder.AddComponentParameter(3, "Style", "width:810px; height:fit-content;");
        // The title holds the heading, then a bordered strip with the months-shown field followed
        // by the count and unit pair.
        builder.AddComponentParameter(4, "TitleContent", (RenderFragment)(title =>
        {
            title.OpenComponent<MudItem>(5);
            title.AddComponentParameter(6, "xs", 6);
            title.AddComponentParameter(7, "Class", "pb-5");
            title.AddComponentParameter(8, "ChildContent", (RenderFragment)(item =>
            {
                item.OpenComponent<MudStack>(9);
                item.AddComponentParameter(10, "Row", true);
                item.AddComponentParameter(11, "ChildContent", (RenderFragment)(stack =>
                {
                    stack.OpenComponent<MudText>(12);
                    stack.AddComponentParameter(13, "Typo", Typo.h6);
                    stack.AddComponentParameter(14, "Class", "align-self-center");
                    stack.AddComponentParameter(15, "ChildContent", (RenderFragment)(text => text.AddMarkupContent(16, "Выбор периода")));
                    stack.CloseComponent();
                }));
                item.CloseComponent();
            }));
            title.CloseComponent();
            title.AddMarkupContent(17, "\n        ");
            title.OpenComponent<MudPaper>(18);
            title.AddComponentParameter(19, "Outlined", true);
            title.AddComponentParameter(20, "Class", "pa-2");
            title.AddComponentParameter(21, "Style", "height:fit-content;");
            title.AddComponentParameter(22, "Elevation", 0);
            title.AddComponentParameter(23, "ChildContent", (RenderFragment)(paper =>
            {
                paper.OpenComponent<MudStack>(24);
                paper.AddComponentParameter(25, "Row", true);
                paper.AddComponentParameter(26, "Class", "justify-content-center");
                paper.AddComponentParameter(27, "ChildContent", (RenderFragment)(row =>
                {
                    row.OpenComponent<MudItem>(28);
                    row.AddComponentParameter(29, "Class", "align-self-center");
                    row.AddComponentParameter(30, "ChildContent", (RenderFragment)(monthItem =>
                    {
                        monthItem.OpenComponent<MudStack>(31);
                        monthItem.AddComponentParameter(32, "Row", true);
                        monthItem.AddComponentParameter(33, "ChildContent", (RenderFragment)(monthStack =>
                        {
                            monthStack.OpenComponent<MudTooltip>(34);
                            monthStack.AddComponentParameter(35, "Text", "Количество отображаемых месяцев календаря");
                            monthStack.AddComponentParameter(36, "Arrow", true);
                            monthStack.AddComponentParameter(37, "Placement", Placement.Top);
                            monthStack.AddComponentParameter(38, "Color", Color.Info);
                            monthStack.AddComponentParameter(39, "ChildContent", (RenderFragment)(tooltip =>
                            {
                                tooltip.OpenComponent<MudNumericField<uint>>(40);
                                // Read without a null check, relying on OnInitialized having
                                // replaced a null parameter.
                                tooltip.AddComponentParameter(41, "Value", interval.MonthInterval);
                                tooltip.AddComponentParameter(42, "Label", "Месяцев");
                                tooltip.AddComponentParameter(43, "ValueChanged", EventCallback.Factory.Create<uint>(this, OnSelectMonthInterval));
                                tooltip.AddComponentParameter(44, "Variant", Variant.Outlined);
                                tooltip.AddComponentParameter(45, "Min", 1u);
                                tooltip.AddComponentParameter(46, "Max", 12u);
                                tooltip.AddComponentParameter(47, "Style", "width:93px; height:40px;");
                                tooltip.AddComponentParameter(48, "Class", "pr-10 input-custom");
                                tooltip.AddComponentParameter(49, "Margin", Margin.Dense);
                                tooltip.CloseComponent();
                            }));
                            monthStack.CloseComponent();
                        }));
                        monthItem.CloseComponent();
                    }));
                    row.CloseComponent();
                    row.AddMarkupContent(50, "\n                ");
                    row.OpenComponent<MudStack>(51);
                    row.AddComponentParameter(52, "Row", true);
                    row.AddComponentParameter(53, "ChildContent", (RenderFragment)(lastStack =>
                    {
                        lastStack.OpenComponent<MudItem>(54);
                        lastStack.AddComponentParameter(55, "ChildContent", (RenderFragment)(numberItem =>
                        {
                            numberItem.OpenComponent<MudTooltip>(56);
                            numberItem.AddComponentParameter(57, "Text", "Последние N дней(недель, месяцев)");
                            numberItem.AddComponentParameter(58, "Arrow", true);
                            numberItem.AddComponentParameter(59, "Placement", Placement.Top);
                            numberItem.AddComponentParameter(60, "Color", Color.Info);
                            numberItem.AddComponentParameter(61, "ChildContent", (RenderFragment)(tooltip =>
                            {
                                tooltip.OpenComponent<MudNumericField<uint?>>(62);
                                // A nullable field lets the count be empty, which leaves the
                                // last-N period incomplete so SetLastInterval skips it.
                                tooltip.AddComponentParameter(63, "Value", interval?.IntervalNumber);
                                tooltip.AddComponentParameter(64, "ValueChanged", EventCallback.Factory.Create<uint?>(this, OnIntervalNumberchanged));
                                tooltip.AddComponentParameter(65, "Label", "Кол-во");
                                tooltip.AddComponentParameter(66, "Variant", Variant.Outlined);
                                tooltip.AddComponentParameter(67, "Min", (uint?)1u);
                                tooltip.AddComponentParameter(68, "Max", (uint?)1000u);
                                tooltip.AddComponentParameter(69, "Adornment", Adornment.Start);
                                tooltip.AddComponentParameter(70, "Style", "width:100px; height:40px;");
                                tooltip.AddComponentParameter(71, "Class", "input-custom");
                                tooltip.AddComponentParameter(72, "Margin", Margin.Dense);
                                tooltip.CloseComponent();
                            }));
                            numberItem.CloseComponent();
                        }));
                        lastStack.CloseComponent();
                        lastStack.AddMarkupContent(73, "\n                ");
                        lastStack.OpenComponent<MudItem>(74);
                        lastStack.AddComponentParameter(75, "ChildContent", (RenderFragment)(typeItem =>
                        {
                            typeItem.OpenComponent<MudSelect<DateIntervalType?>>(76);
                            typeItem.AddComponentParameter(77, "Value", interval?.IntervalType);
                            typeItem.AddComponentParameter(78, "Style", "width:7.5rem; height:40px; font-size: 0.8rem;");
                            typeItem.AddComponentParameter(79, "ValueChanged", EventCallback.Factory.Create<DateIntervalType?>(this, OnIntervalTypeChanged));
                            typeItem.AddComponentParameter(80, "Class", "input-custom");
                            typeItem.AddComponentParameter(81, "Variant", Variant.Outlined);
                            typeItem.AddComponentParameter(82, "Label", "Ед. изм.");
                            typeItem.AddComponentParameter(83, "Placeholder", "Выбрать");
                            typeItem.AddComponentParameter(84, "Margin", Margin.Dense);
                            typeItem.AddComponentParameter(85, "Dense", true);
                            typeItem.AddComponentParameter(86, "ChildContent", (RenderFragment)(select =>
                            {
                                select.OpenComponent<MudSelectItem<DateIntervalType?>>(87);
                                // Items carry nullable values to match the select's
                                // DateIntervalType? Value; with no selection the placeholder
                                // shows.
                                select.AddComponentParameter(88, "Value", (DateIntervalType?)DateIntervalType.Day);
                                select.AddComponentParameter(89, "ChildContent", (RenderFragment)(text => text.AddMarkupContent(90, "Дней")));
                                select.CloseComponent();
                                select.AddMarkupContent(91, "\n                    ");
                                select.OpenComponent<MudSelectItem<DateIntervalType?>>(92);
                                select.AddComponentParameter(93, "Value", (DateIntervalType?)DateIntervalType.Week);
                                select.AddComponentParameter(94, "ChildContent", (RenderFragment)(text => text.AddMarkupContent(95, "Недель")));
                                select.CloseComponent();
                                select.AddMarkupContent(96, "\n                    ");
                                select.OpenComponent<MudSelectItem<DateIntervalType?>>(97);
                                select.AddComponentParameter(98, "Value", (DateIntervalType?)DateIntervalType.Month);
                                select.AddComponentParameter(99, "ChildContent", (RenderFragment)(text => text.AddMarkupContent(100, "Месяцев")));
                                select.CloseComponent();
                            }));
                            typeItem.CloseComponent();
                        }));
                        lastStack.CloseComponent();
                    }));
                    row.CloseComponent();
                }));
                paper.CloseComponent();
            }));
            title.CloseComponent();
        }));
        builder.AddComponentParameter(101, "DialogContent", (RenderFragment)(content =>
        {
            content.OpenComponent<MudItem>(102);
            content.AddComponentParameter(103, "xs", 12);
            content.AddComponentParameter(104, "ChildContent", (RenderFragment)(item =>
            {
                item.OpenComponent<MudDateRangePicker>(105);
                item.AddComponentParameter(106, "Style", "width:100%;");
                item.AddComponentParameter(107, "Class", "task-datepicker");
                // The picker takes an int, so the uint month count is cast; when set through the
                // field it stays within 1 to 12.
                item.AddComponentParameter(108, "DisplayMonths", (int)interval.MonthInterval);
                item.AddComponentParameter(109, "PickerMonth", interval.PickerStart);
                // The picker shows interval.dateRange, and its changes come back only through
                // OnDateRangeChanged, which may drop them during an ignore window.
                item.AddComponentParameter(110, "DateRange", interval.dateRange);
                item.AddComponentParameter(111, "DateRangeChanged", EventCallback.Factory.Create<DateRange>(this, e => OnDateRangeChanged(e)));
                // The static variant keeps the calendar open inside the dialog instead of in a
                // popup.
                item.AddComponentParameter(112, "PickerVariant", PickerVariant.Static);
                item.AddComponentParameter(113, "Editable", true);
                // Stores the picker instance so Clear can call ClearAsync on it.
                item.AddComponentReferenceCapture(114, value => datePicker = (MudDateRangePicker)value);
                item.CloseComponent();
            }));
            content.CloseComponent();
        }));
        builder.AddComponentParameter(115, "DialogActions", (RenderFragment)(actions =>
        {
            actions.OpenComponent<MudButton>(116);
            actions.AddComponentParameter(117, "StartIcon", "<g><rect fill=\"none\" height=\"24\" width=\"24\"/><rect fill=\"none\" height=\"24\" width=\"24\"/></g><g><path d=\"M16,11h-1V4c0-1.66-1.34-3-3-3h0c-1.66,0-3,1.34-3,3v7H8c-2.76,0-5,2.24-5,5v5c0,1.1,0.9,2,2,2h14c1.1,0,2-0.9,2-2v-5 C21,13.24,18.76,11,16,11z M19,21h-2v-3c0-0.55-0.45-1-1-1s-1,0.45-1,1v3h-2v-3c0-0.55-0.45-1-1-1s-1,0.45-1,1v3H9v-3 c0-0.55-0.45-1-1-1s-1,0.45-1,1v3H5v-5c0-1.65,1.35-3,3-3h8c1.65,0,3,1.35,3,3V21z\"/></g>");
            actions.AddComponentParameter(118, "Style", "text-transform:none;");
            actions.AddComponentParameter(119, "Size", Size.Small);
            actions.AddComponentParameter(120, "Variant", Variant.Filled);
            // Clear returns a Task, and the callback created here awaits it.
            actions.AddComponentParameter(121, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, Clear));
            actions.AddComponentParameter(122, "DropShadow", false);
            actions.AddComponentParameter(123, "ChildContent", (RenderFragment)(text => text.AddMarkupContent(124, "Очистить")));
            actions.CloseComponent();
            actions.AddMarkupContent(125, "\n        ");
            actions.OpenComponent<MudButton>(126);
            actions.AddComponentParameter(127, "StartIcon", "<path d=\"M0 0h24v24H0V0z\" fill=\"none\"/><path d=\"M9 16.17L5.53 12.7c-.39-.39-1.02-.39-1.41 0-.39.39-.39 1.02 0 1.41l4.18 4.18c.39.39 1.02.39 1.41 0L20.29 7.71c.39-.39.39-1.02 0-1.41-.39-.39-1.02-.39-1.41 0L9 16.17z\"/>");
            actions.AddComponentParameter(128, "Style", "text-transform:none;");
            actions.AddComponentParameter(129, "Color", Color.Info);
            actions.AddComponentParameter(130, "Size", Size.Small);
            actions.AddComponentParameter(131, "Variant", Variant.Filled);
            // Apply closes the dialog with the current interval through SetInterval(true).
            actions.AddComponentParameter(132, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => SetInterval(true)));
            actions.AddComponentParameter(133, "DropShadow", false);
            actions.AddComponentParameter(134, "ChildContent", (RenderFragment)(text => text.AddMarkupContent(135, "Применить")));
            actions.CloseComponent();
        }));
        builder.CloseComponent();
    }
}
