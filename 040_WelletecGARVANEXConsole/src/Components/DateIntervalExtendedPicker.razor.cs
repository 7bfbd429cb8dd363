/*
 * A picker component that edits a shared DateInterval parameter in three ways: a relative "last N
 * of a type" choice, a month interval, or a date range picker, calling Refresh after each change.
 * Relative choices and range changes both set a short-lived ignore flag, so that the next
 * range-changed event is dropped instead of overwriting the interval just computed. Confirming
 * raises ApplyInterval with the edited interval, and cancelling raises CancelPicker.
 */
using Welletec.GARVANEX.Common;
using Welletec.GARVANEX.Console.Data;
using Welletec.GARVANEX.WinRepo;
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;
using MudBlazor;

namespace Welletec.GARVANEX.Console.Components
{
    public partial class DateIntervalExtendedPicker : ComponentPlus
    {
        [Parameter]
        public DateInterval interval { get; set; }

        [Parameter]
        public EventCallback<DateInterval> ApplyInterval { get; set; }
        [Parameter]
        public EventCallback CancelPicker { get; set; }

        private MudDateRangePicker datePicker;

        private string SubmitText = "OK";

        /// <summary>
        /// A null interval becomes a new one; an existing interval not in last-interval mode has
        /// its type and number cleared, so the relative controls start empty.
        /// </summary>
        protected override void OnInitialized()
        {
            if (interval == null)
            {
                interval = new DateInterval();
            }
            else if (!interval.LastInterval)
            {
                interval.IntervalType = null;
                interval.IntervalNumber = null;
            }
            Refresh();
        }

        /// <summary>
        /// Clears the ignore flag 1000 ms after the last lock, so an event that never arrives
        /// cannot block later user edits.
        /// </summary>
        SimpleTimer LockDateRangeTimer = new SimpleTimer("LockDateRangeTimer");
        private void UnlockDateRange()
        {
            DateRangeChangeIgnore = false;
            LockDateRangeTimer.Stop();
        }
        /// <summary>
        /// Calling this again before the timer fires restarts the 1000 ms window through SetTimer.
        /// </summary>
        private void LockDateRange()
        {
            DateRangeChangeIgnore = true;
            LockDateRangeTimer.SetTimer(1000, UnlockDateRange);
        }

        private void OnIntervalNumberchanged(uint? intervalNumber)
        {
            if (interval != null)
            {
                LockDateRange();
                interval.IntervalNumber = intervalNumber;
                SetLastInterval();
            }
        }
        private void OnIntervalTypeChanged(DateIntervalType? intervalType)
        {
            if (interval != null)
            {
                LockDateRange();
                interval.IntervalType= intervalType;
                SetLastInterval();
            }
        }

        private bool LastIntervalDefined()
        {
            return interval != null && interval.IntervalType != null && interval.IntervalNumber != null;
        }

        /// <summary>
        /// Acts only once both type and number are set; choosing a type while the number is still
        /// null changes nothing yet.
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

        private async Task Clear()
        {
            interval?.Reset();
            if (datePicker != null)
                await datePicker.ClearAsync(true);
            Refresh();
        }

        private bool DateRangeChangeIgnore { get; set; }

        private void OnDateRangeChanged(DateRange newDateRange, bool buffer = true)
        {
            // The flag swallows just one event and is cleared at once, whether or not the timer
            // has fired.
            if (DateRangeChangeIgnore)
            {
                DateRangeChangeIgnore = false;
                return;
            }
            // Locks after a real change too, so an echoed range event within a second is skipped.
            LockDateRange();
            if (newDateRange == null)
            {
                interval?.Reset();
            }
            else
                interval?.SetDateInterval(newDateRange.Start, newDateRange.End);
            Refresh();
        }

        private void OnSelectMonthInterval(uint monthInterval)
        {
            interval.MonthInterval = monthInterval;
            interval?.Finish();
            Refresh();
        }

        private void Cancel() => CancelPicker.InvokeAsync();

        [Inject]
        private IJSRuntime js { get; set; } = null;
        [Inject]
        private NavigationManager navigation { get; set; } = null;

        /// <summary>
        /// True passes the edited interval to the parent, and false behaves like Cancel.
        /// </summary>
        private void SetInterval(bool ok)
        {
            if (ok)
            {
                ApplyInterval.InvokeAsync(interval);
            }
            else
                CancelPicker.InvokeAsync();
        }
    }
}
