/*
 * Declares the top records group of the event log. It adds its data object, an auto-clear switch
 * with a retention period in days, a global logging switch, log clearing and message search with
 * an optional date range.
 */
using System;
using System.Collections.Generic;
using Welletec.Polynom.Wrapper.Common.Extensions.Model;

namespace Welletec.Polynom.Wrapper.EventLogRecords.Extensions.Model
{
    public interface IEventLogRoot : IRecordsGroup
    {
        IEventLogRootData Data { get; }
        bool IsAutoClearEnabled { get; set; }
        int AutoClearHistoryStorageTimeInDays { get; set; }
        bool IsLoggingEnabledGlobal { get; set; }
        void ClearLog();
        IEnumerable<IEventRecord> FindEventRecordsContainsMessage(string message);
        IEnumerable<IEventRecord> FindEventRecordsContainsMessage(string message, DateTime startDateTime, DateTime finishDateTime);
    }
}
