using System;
using System.Collections.Generic;
using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Engine.Extensions;
using Welletec.Polynom.Wrapper.Common.Extensions.Model;

namespace Welletec.Polynom.Wrapper.EventLogRecords.Extensions.Model
{
    public class EventLogRoot : RecordsGroup, IEventLogRoot
    {
        private readonly IEventLogRecordsModelRegistry _registry;

        public EventLogRoot(IEventLogRootData data, IEventLogRecordsModelRegistry registry, ISubscriptionsManager subscriptionsManager)
            : base(data, registry, subscriptionsManager)
        {
            _registry = registry;
        }

        /// <summary>
        /// Casts the base data, which the constructor always receives as IEventLogRootData.
        /// </summary>
        public IEventLogRootData Data => (IEventLogRootData) base.Data;

        /// <summary>
        /// Включена/отключена функция автоматической очистки журнала
        /// </summary>
        public bool IsAutoClearEnabled
        {
            get => Data.AutoClear;
            set => Data.AutoClear = value;
        }

        /// <summary>
        /// Порог дней по хранению сессий с записями в журнале
        /// </summary>
        public int AutoClearHistoryStorageTimeInDays
        {
            get => Data.HistoryStorageTimeInDays;
            set => Data.HistoryStorageTimeInDays = value;
        }

        /// <summary>
        /// Включена ли глобально запись журнала
        /// </summary>
        public bool IsLoggingEnabledGlobal
        {
            get => Data.IsEventLogEnabledGlobal;
            set => Data.IsEventLogEnabledGlobal = value;
        }

        /// <summary>
        /// Очищает журнал
        /// </summary>
        public void ClearLog()
        {
            // Takes a snapshot of the sessions so that deleting them does not change the sequence
            // being walked.
            Queue<ISessionRecordsGroup> recordsToDelete = new Queue<ISessionRecordsGroup>(_registry.AllSessionRecordsGroups);
            while (recordsToDelete.Count > 0)
            {
                var sessionRecord = recordsToDelete.Dequeue();
                if (sessionRecord.SessionResult != SessionResultTypes.Opened)
                {
                    // Each session is deleted in its own transaction, unlike the registry
                    // ClearLog, so sessions deleted before a failure stay deleted and only the
                    // failing one is rolled back before the exception is rethrown.
                    using var transaction = _registry.BeginTransaction();
                    try
                    {
                        sessionRecord.Delete();
                        transaction.Commit();
                    }
                    catch (Exception)
                    {
                        transaction.Rollback();
                        throw;
                    }
                }
            }
        }

        /// <summary>
        /// Производит поиск записей в журнале по строке сообщения
        /// </summary>
        /// <param name="message">часть сообщения для поиска в журнале</param>
        /// <returns>коллекция из найденных записей журнала</returns>
        public IEnumerable<IEventRecord> FindEventRecordsContainsMessage(string message)
        {
            return _registry.FindEventRecordsContainsMessage(message);
        }

        /// <summary>
        /// Производит поиск записей в журнале по строке сообщения между указанными датами
        /// </summary>
        /// <param name="message">часть сообщения для поиска в журнале</param>
        /// <param name="startDateTime">Начальная дата</param>
        /// <param name="finishDateTime">Конечная дата</param>
        /// <returns>коллекция из найденных записей журнала</returns>
        public IEnumerable<IEventRecord> FindEventRecordsContainsMessage(string message, DateTime startDateTime, DateTime finishDateTime)
        {
            return _registry.FindEventRecordsContainsMessage(message, startDateTime, finishDateTime);
        }

        /// <summary>
        /// Changes to the data members are raised again under the names of the model properties, so
        /// bindings to IsAutoClearEnabled and the other wrappers are notified.
        /// </summary>
        protected override void ProcessMemberChangedEvent(string memberName)
        {
            base.ProcessMemberChangedEvent(memberName);

            switch (memberName)
            {
                case nameof(IEventLogRootData.AutoClear):
                    OnPropertyChanged(nameof(IsAutoClearEnabled));
                    break;
                case nameof(IEventLogRootData.HistoryStorageTimeInDays):
                    OnPropertyChanged(nameof(AutoClearHistoryStorageTimeInDays));
                    break;
                case nameof(IEventLogRootData.IsEventLogEnabledGlobal):
                    OnPropertyChanged(nameof(IsLoggingEnabledGlobal));
                    break;
            }
        }
    }
}
