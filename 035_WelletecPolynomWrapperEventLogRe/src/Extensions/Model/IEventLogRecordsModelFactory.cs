/*
 * Declares a disposable factory that is handed an event-log registry through Init and builds
 * transaction groups, session groups, event records and the log root, each from its own data
 * object.
 */
using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using System;

namespace Welletec.Polynom.Wrapper.EventLogRecords.Extensions.Model
{
    public interface IEventLogRecordsModelFactory : IModelObjectsFactory, IDisposable
    {
        void Init(IEventLogRecordsModelRegistry registry);
        ITransactionRecordsGroup CreateTransactionRecordsGroup(ITransactionRecordsGroupData data);
        ISessionRecordsGroup CreateSessionRecordsGroup(ISessionRecordsGroupData data);
        IEventRecord CreateEventRecord(IEventRecordData data);
        IEventLogRoot CreateEventLogRoot(IEventLogRootData data);
    }
}
