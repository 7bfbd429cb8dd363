/*
 * Declares the deletable base shared by session and transaction groups, with opening and closing
 * times, a user and a settable parent group.
 */
using System;
using Welletec.Polynom.Wrapper.Common.Extensions.Model;

namespace Welletec.Polynom.Wrapper.EventLogRecords.Extensions.Model
{
    public interface ITimedRecordsGroup : IRecordsGroup, IRecordWithUser, IDeleteable
    {
        ITimedRecordsGroupData Data { get; }
        DateTime ClosingDateTime { get; set; }
        DateTime OpeningDateTime { get; set; }
        IRecordsGroup Parent { get; set; }
    }
}
