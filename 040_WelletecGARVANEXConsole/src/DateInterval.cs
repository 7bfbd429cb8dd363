/*
 * Holds a nullable begin and end date for a MudBlazor date range picker, either as fixed dates or
 * as a "last N" span of days, weeks or months that ends today. The constructors, the setters and
 * the save and read hooks all end by calling Finish. Finish keeps PickerStart and MonthInterval
 * (the first month shown and how many months are shown, 1 to 12) fitted to the chosen dates.
 * BeforeSaving turns a range that ends today into the last-N form and records whether it began on
 * a Monday. AfterReading rebuilds the dates from today and from that flag.
 */
using MudBlazor;
using System.Text.Json.Serialization;
using Welletec.GARVANEX.Common;

namespace Welletec.GARVANEX.Console;
public class DateInterval
{
    /// <summary>
    /// JSON deserialization uses this constructor. It sets no dates and does not call Finish, so
    /// the picker fields stay as loaded until AfterReading calls it.
    /// </summary>
    [JsonConstructor]
    public DateInterval() { }
    public DateInterval(DateTime? begDateTime, DateTime? endDateTime)
    {
        BegDateTime = begDateTime;
        EndDateTime = endDateTime;
        Finish();
    }
    public DateInterval(DateInterval likeAs)
    {
        // A null source leaves the new object empty through Reset before Finish runs.
        Copy(likeAs);
        Finish();
    }
    public DateTime? BegDateTime;
    public DateTime? EndDateTime;
    /// <summary>
    /// The getter builds a new DateRange on each read, so changing its Start or End does not change
    /// this interval. Only assigning the property does.
    /// </summary>
    public DateRange dateRange
    {
        get => new DateRange(BegDateTime, EndDateTime);
        set
        {
            if (value == null)
            {
                BegDateTime = null;
                EndDateTime = null;
            }
            else
            {
                BegDateTime = value.Start;
                EndDateTime = value.End;
            }
            // Picking dates drops the last-N mode, and the LastInterval setter also clears
            // IntervalType and IntervalNumber.
            LastInterval = false;
        }
    }
    /// <summary>
    /// Finish only ever sets this to the first day of a month.
    /// </summary>
    public DateTime? PickerStart;
    public DateIntervalType? IntervalType;
    public uint? IntervalNumber;
    /// <summary>
    /// Finish raises this to cover the span of the dates and then clamps it to 1..12.
    /// </summary>
    public uint MonthInterval { get; set; } = 3;
    private bool lastInterval = false;
    /// <summary>
    /// Turning this off also forgets the type and the count. A later SetLastInterval with no type
    /// then leaves the begin date as it was.
    /// </summary>
    public bool LastInterval
    {
        get => lastInterval;
        set
        {
            lastInterval = value;
            if (!lastInterval)
            {
                IntervalType = null;
                IntervalNumber = null;
            }
        }
    }
    /// <summary>
    /// BeforeSaving sets this from the begin date. AfterReading uses it to move a recomputed begin
    /// back to a Monday.
    /// </summary>
    public bool MondayStart { get; set; } = false;
    public void Copy(DateInterval likeAs)
    {
        if (likeAs == null)
        {
            Reset();
        }
        else
        {
            BegDateTime = likeAs.BegDateTime;
            EndDateTime = likeAs.EndDateTime;
            // The field is set directly, so the setter's clearing does not run. The type and the
            // count are copied next.
            lastInterval = likeAs.lastInterval;
            IntervalType = likeAs.IntervalType;
            IntervalNumber = likeAs.IntervalNumber;
            PickerStart = likeAs.PickerStart;
            MonthInterval = likeAs.MonthInterval;
        }
    }
    public override string ToString()
    {
        string s = "";
        if (lastInterval)
        {
            // A missing IntervalNumber prints as 1, which is the same default SetLastInterval uses
            // for weeks and months.
            s = $"Последн. {IntervalNumber ?? 1} {((Enum)IntervalType).ToName()}(";
        }
        // A missing side leaves its place empty, so an open end prints only the begin date
        // followed by the dash.
        if (BegDateTime != null) s += ((DateTime)BegDateTime).ToString("dd.MM.yyyy");
        s += " - ";
        if (EndDateTime != null) s += ((DateTime)EndDateTime).ToString("dd.MM.yyyy");
        s += ")";
        return s;
    }
    public bool Empty()
    {
        // True only when both sides are null. A range with one open side does not count as empty.
        return ((BegDateTime == null) && (EndDateTime == null));
    }
    public void Reset()
    {
        BegDateTime = null;
        EndDateTime = null;
        // This goes through the property, so IntervalType and IntervalNumber are cleared as well.
        // PickerStart and MonthInterval keep their values.
        LastInterval = false;
    }
    public void SetDateInterval(DateTime? begDateTime, DateTime? endDateTime)
    {
        BegDateTime = begDateTime;
        EndDateTime = endDateTime;
        // Fixed dates replace any last-N mode before Finish fits the picker again.
        LastInterval = false;
        Finish();
    }
    public void BeforeSaving()
    {
        // A range ending today is saved as "last N days". For example, begin on the 1st and end on
        // the 10th is 9 whole days, so N is 9.
        if ((EndDateTime == DateTime.Today) && (BegDateTime != null))
        {
            // An interval already in last-N mode keeps its type and count, even if the dates now
            // span a different number of days.
            if (!lastInterval)
            {
                lastInterval = true;
                IntervalType = DateIntervalType.Day;
                IntervalNumber = (uint)(Convert.ToInt32(Math.Floor(((DateTime)EndDateTime - (DateTime)BegDateTime).TotalDays)));
            }
        }
        if (BegDateTime != null)
        {
            // This is recorded on every save that has a begin date.
            MondayStart = (((DateTime)BegDateTime).DayOfWeek == DayOfWeek.Monday);
        }
        Finish();
    }
    public void SetLastInterval()
    {
        // The end is always today. Only the begin depends on the type and the count.
        EndDateTime = DateTime.Today;
        // With no type, or a week or month number of 0, the begin stays as it was; a day number
        // of 0 begins today. Week with N of 2 goes back 14 days.
        if (IntervalType == DateIntervalType.Day)
        {
            // A null count converts to 0 here, so a day interval with no number begins today.
            BegDateTime = DateTime.Today.AddDays(-Convert.ToDouble(IntervalNumber));
        }
        else
        if ((IntervalType == DateIntervalType.Week) && ((IntervalNumber ?? 1) != 0))
        {
            BegDateTime = DateTime.Today.AddDays(-Convert.ToDouble(IntervalNumber ?? 1) * 7);
        }
        else
        if ((IntervalType == DateIntervalType.Month) && ((IntervalNumber ?? 1) != 0))
        {
            // AddMonths clamps to the shorter month, so one month back from the 31st lands on the
            // last day of that month.
            BegDateTime = DateTime.Today.AddMonths(-(int)(IntervalNumber ?? 1));
        }
        lastInterval = true;
    }
    /// <summary>
    /// First, PickerStart moves to the month of the begin date (or else the end date, or else now)
    /// if it is unset or later than that date. Next, MonthInterval grows to the inclusive month
    /// span of the dates. Finally, the window moves when the begin date falls outside it.
    /// </summary>
    public void Finish()
    {
        DateTime dtmp = DateTime.Now;
        if (BegDateTime != null) dtmp = (DateTime)BegDateTime; else if (EndDateTime != null) dtmp = (DateTime)EndDateTime;
        if ((PickerStart == null) || (PickerStart > dtmp))
        {
            PickerStart = new DateTime(dtmp.Year, dtmp.Month, 1);
        }
        if (BegDateTime != null && EndDateTime != null)
        {
            // This is an inclusive count of calendar months. A begin in November and an end in
            // February of the next year give 2 - 11 + 12 + 1 = 4.
            uint MonthIntervalNew = (uint)(((DateTime)EndDateTime).Month - ((DateTime)BegDateTime).Month + 12 * (((DateTime)EndDateTime).Year - ((DateTime)BegDateTime).Year) + 1);
            if (MonthInterval < MonthIntervalNew)
            {
                MonthInterval = MonthIntervalNew;
            }
        }
        // An open begin is taken as PickerStart and an open end as today, so half-open ranges are
        // still checked against the window.
        DateTime beg = ((BegDateTime == null)) ? ((DateTime)PickerStart) : (DateTime)BegDateTime;
        DateTime end = (EndDateTime == null) ? DateTime.Today : (DateTime)EndDateTime;
        DateTime pBeg = (DateTime)PickerStart;
        // This is the last day of the window. Starting on the 1st with 3 months, it is the day
        // before the 1st three months later.
        DateTime pEnd = pBeg.AddMonths((int)MonthInterval).AddDays(-1);
        if ((beg >= pBeg) && (end <= pEnd))
        {
            // в этом случае не меняем ничего - инетрвал покрыт PickerStart + MonthInterval -> больше предлагать нечего
        }
        else
        if (beg < pBeg)
        {
            // When the begin date is before the window, the window restarts at the begin date's
            // month.
            PickerStart = new DateTime(beg.Year, beg.Month, 1);
        }
        else
        if (beg >= pEnd)
        {
            // A begin on or after the window's last day also restarts the window at that month.
            PickerStart = new DateTime(beg.Year, beg.Month, 1);
        }
        // The clamping runs after the window check, so that check used the unclamped count.
        if (MonthInterval == 0)
        {
            MonthInterval = 1;
        }
        if (MonthInterval > 12)
        {
            MonthInterval = 12;
        }
        if (Empty())
        {
            // With no dates, the window ends with the current month. For MonthInterval 3 it starts
            // on the first day of the month two months back.
            PickerStart = new DateTime(DateTime.Today.Year, DateTime.Today.Month, 1).AddMonths(-(int)MonthInterval+1);
        }
    }
    /// <summary>
    /// First, a last-N interval is recomputed to end today. Then a begin that was a Monday when
    /// saved is moved back onto a Monday. Last, Finish fits the picker to the new dates.
    /// </summary>
    public void AfterReading()
    {
        if (lastInterval)
        {
            SetLastInterval();
        }
        if (MondayStart && BegDateTime != null)
        {
            if (((DateTime)BegDateTime).DayOfWeek != DayOfWeek.Monday)
            {
                // DayOfWeek counts Monday as 1, so a Wednesday (3) moves 2 days back.
                BegDateTime = ((DateTime)BegDateTime).AddDays(-((int)((DateTime)BegDateTime).DayOfWeek - 1));
            } 
        }
        Finish();
    }
}
