/*
 * An identifiable record group bounded by an opening and a closing date and time.
 */
#region using

using System;
using Welletec.Polynom.Web.Api.Data.Base;

#endregion

namespace Welletec.Polynom.Web.Api.Data.EventLog;

public class TimedRecordGroup : IdentifiableObject
{
    public DateTime OpeningDateTime { get; set; }

    public DateTime ClosingDateTime { get; set; }
}
