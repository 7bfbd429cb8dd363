using System;
using System.Collections.Generic;
using Welletec.Polynom.Api;
using Welletec.Polynom.Engine.Common.Identificable;
using Welletec.Polynom.Engine.Common.Interfaces;
using Welletec.Polynom.Wrapper.EventLogRecords;
using WrapperEventLogRoot = Welletec.Polynom.Wrapper.EventLogRecords.Extensions.Model.IEventLogRoot;
using WrapperEventRecord = Welletec.Polynom.Wrapper.EventLogRecords.Extensions.Model.IEventRecord;
using WrapperUser = Welletec.Polynom.Wrapper.Security.Extensions.Model.IUser;

namespace Welletec.Polynom.Wrapper.FullMdm.Registries
{
    /// <summary>
    /// The event log root of the session's objects API: the stored root of the event log
    /// registry, with the session's own logging switch and records written through the
    /// session's event logger (into its current session or transaction group). It carries the
    /// stored root's identifier, so the stored root (the event log tree's root node) is shown as it.
    /// </summary>
    internal sealed class EventLogRootSource : IIdentificable
    {
        private readonly FullMdmRegistry _registry;

        public EventLogRootSource(FullMdmRegistry registry)
        {
            _registry = registry;
        }

        private WrapperEventLogRoot Root => _registry.EventLogRecordsModelRegistry.EventLogRoot;

        public short TypeId => Root.TypeId;

        public int ObjectId => Root.ObjectId;

        public object Children => Root.Children;

        public object EventRecords => Root.EventRecords;

        public object SessionRecordsGroups => _registry.EventLogRecordsModelRegistry.AllSessionRecordsGroups;

        public bool IsLoggingEnabled
        {
            get => _registry.EventLoggersSource.IsLoggingEnabled;
            set => _registry.EventLoggersSource.IsLoggingEnabled = value;
        }

        public bool IsLoggingEnabledGlobal
        {
            get => Root.IsLoggingEnabledGlobal;
            set => Root.IsLoggingEnabledGlobal = value;
        }

        public bool IsAutoClearEnabled
        {
            get => Root.IsAutoClearEnabled;
            set => Root.IsAutoClearEnabled = value;
        }

        public int AutoClearHistoryStorageTimeInDays
        {
            get => Root.AutoClearHistoryStorageTimeInDays;
            set => Root.AutoClearHistoryStorageTimeInDays = value;
        }

        public object AddSessionRecordsGroupDirectly(string moduleName, string machineName, WrapperUser? user,
            DateTime openingDateTime, DateTime closingDateTime, SessionResultTypes result) =>
            _registry.EventLogRecordsModelRegistry.CreateSessionRecordsGroup(Root, moduleName, machineName, user?.ObjectId ?? 0, 0,
                openingDateTime, closingDateTime, result);

        public void AddRecord(string message, EventRecordTypes type) => _registry.EventLoggersSource.AddRecord(message, type);

        /// <summary>
        /// The logged object comes as its wrapper (the API object's wrapper); null logs no object.
        /// </summary>
        public void AddRecord(string message, EventRecordTypes type, object? loggedObject)
        {
            if (loggedObject is IIdentificable identificable)
                _registry.EventLoggersSource.AddRecord(message, type, CoreObjectIdentifier.Create(identificable));
            else
                _registry.EventLoggersSource.AddRecord(message, type);
        }

        public void ClearLog() => Root.ClearLog();

        public IEnumerable<WrapperEventRecord> FindEventRecordsContainsMessage(string message) => Root.FindEventRecordsContainsMessage(message);

        public IEnumerable<WrapperEventRecord> FindEventRecordsContainsMessage(string message, DateTime startDateTime, DateTime finishDateTime) =>
            Root.FindEventRecordsContainsMessage(message, startDateTime, finishDateTime);
    }
}
