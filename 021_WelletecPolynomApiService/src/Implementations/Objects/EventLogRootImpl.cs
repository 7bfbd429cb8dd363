/*
 * Exposes a wrapper event-log root through the service's index-addressed object API: operations,
 * one member collection, four properties and their change events. Every override first hands the
 * index to the base class and tests it against the Meta.EventLogRoot descriptors only when the
 * base returns false, so inherited members take precedence. Operations read their arguments by
 * position from the operation object, call the wrapper and finish with ReturnVoid or ReturnResult.
 * Wrapper property-changed notifications are turned back into queued property events for the same
 * descriptors.
 */
namespace Welletec.Polynom.Api.Service.Implementations.Objects
{
    using System;
    using Welletec.Polynom.Api.Metadata.Meta;
    using Welletec.Polynom.Api.Service.Implementations.Collections;
    using Welletec.Polynom.Api.Service.Implementations.Interfaces;
    using Welletec.Polynom.Api.Service.Implementations.Operations;
    using Welletec.Polynom.Api.Service.Internal;
    using Welletec.Polynom.Api;
    using Welletec.Polynom.Wrapper.FullMdm.Interfaces;

    internal class EventLogRootImpl : RecordsGroupImpl, IEventLogRootImpl
    {
        internal EventLogRootImpl(
            ObjectManager objectManager,
            IEventLogRoot fullMdmEventLogRoot)
            : base(objectManager, Meta.EventLogRoot, fullMdmEventLogRoot)
        {
            // The same wrapper object goes to the base constructor and is also kept here with its
            // event-log type, so the members below reach it without casting.
            this.EventLogRoot = fullMdmEventLogRoot;
        }

        public IEventLogRoot EventLogRoot { get; }

        /// <summary>
        /// Returns true once an operation is handled, and false when neither the base class nor any
        /// branch here matches the index. Branches are tested in order and the first match wins.
        /// </summary>
        public override bool ExecuteOperation(SyncOverAsyncOperationImpl operationImpl, byte index)
        {
            if (base.ExecuteOperation(operationImpl, index))
            {
                return true;
            }

            if (Meta.EventLogRoot.AddRecordByMessageAndType.Match(index))
            {
                // Parameters are read by position: 0 is the message text and 1 is the record type,
                // sent as a byte.
                var message = operationImpl.GetParam<string>(0);
                var type = operationImpl.GetParam<byte>(1);

                // The byte-to-enum cast does not check that the value names a defined
                // EventRecordType member; a byte 2 simply becomes (EventRecordType)2.
                this.EventLogRoot.AddRecord(message, (EventRecordType)type);

                return operationImpl.ReturnVoid();
            }

            if (Meta.EventLogRoot.AddRecordByMessageAndTypeAndApiObject.Match(index))
            {
                var message = operationImpl.GetParam<string>(0);
                var type = operationImpl.GetParam<byte>(1);
                // Both lookups read parameter 2, so that one argument can arrive either as a model
                // object or as a data object.
                var modelObject = operationImpl.GetParamImpl<ModelObjectImpl>(2);
                var dataObject = operationImpl.GetParamImpl<DataObjectImpl>(2);

                modelObject.EnsureValidOrNull();
                dataObject.EnsureValidOrNull();

                // When both resolve, the model object's wrapper wins; when neither does, value is
                // null.
                var value = modelObject?.ModelObject ?? dataObject?.DataObject;
                // The as cast yields null instead of throwing when the value is not an IApiObject,
                // and that null is what AddRecord then receives.
                var apiObject = value as IApiObject;

                this.EventLogRoot.AddRecord(message, (EventRecordType)type, apiObject);

                return operationImpl.ReturnVoid();
            }

            if (Meta.EventLogRoot.AddSessionRecordsGroupDirectlyByModuleNameAndMachineNameAndUserAndOpeningDateTimeAndClosingDateTimeAndResult.Match(index))
            {
                var moduleName = operationImpl.GetParam<string>(0);
                var machineName = operationImpl.GetParam<string>(1);
                // A null user parameter gives a null user through ?. instead of throwing.
                var user = operationImpl.GetParamImpl<UserImpl>(2)?.User;
                var openingDateTime = operationImpl.GetParam<DateTime>(3);
                var closingDateTime = operationImpl.GetParam<DateTime>(4);
                var result = operationImpl.GetParam<byte>(5);

                var record = this.EventLogRoot.AddSessionRecordsGroupDirectly(
                    moduleName,
                    machineName,
                    user,
                    openingDateTime,
                    closingDateTime,
                    (SessionRecordsGroupResult)result);

                // The created group is returned as API object data rather than as the wrapper
                // object itself.
                return operationImpl.ReturnResult(ObjectManager.GetApiObjectData(record));
            }

            if (Meta.EventLogRoot.ClearLog.Match(index))
            {
                this.EventLogRoot.ClearLog();

                return operationImpl.ReturnVoid();
            }

            if (Meta.EventLogRoot.FindEventRecordsContainsMessageByMessage.Match(index))
            {
                var message = operationImpl.GetParam<string>(0);
                var collectionId = operationImpl.GetParam<ApiObjectIdentifier>(1);

                // The wrapper's search result is wrapped in a CollectionImpl tied to this object
                // and to the identifier the caller passed last, and that collection is the
                // operation result.
                var collection = new CollectionImpl(ObjectManager, ObjectManager.PropertiesModelRegistry, this, this.EventLogRoot.FindEventRecordsContainsMessage(message), collectionId);

                return operationImpl.ReturnResult(collection);
            }

            if (Meta.EventLogRoot.FindEventRecordsContainsMessageByMessageAndStartDateTimeAndFinishDateTime.Match(index))
            {
                var message = operationImpl.GetParam<string>(0);
                var startDateTime = operationImpl.GetParam<DateTime>(1);
                var finishDateTime = operationImpl.GetParam<DateTime>(2);
                var collectionId = operationImpl.GetParam<ApiObjectIdentifier>(3);

                var collection = new CollectionImpl(ObjectManager, ObjectManager.PropertiesModelRegistry, this, this.EventLogRoot.FindEventRecordsContainsMessage(message, startDateTime, finishDateTime), collectionId);

                return operationImpl.ReturnResult(collection);
            }

            return false;
        }

        /// <summary>
        /// Returns true only when the base class handled the index or the SessionRecordsGroups
        /// collection was built and IsAlive reports true; a matching index whose collection is not
        /// alive still returns false.
        /// </summary>
        public override bool GetMemberCollection(AsyncOperationImpl operationImpl, byte index, ApiObjectIdentifier collectionId)
        {
            if (base.GetMemberCollection(operationImpl, index, collectionId))
            {
                return true;
            }

            if (Meta.EventLogRoot.SessionRecordsGroups.Match(index) && new CollectionImpl(ObjectManager, ObjectManager.PropertiesModelRegistry, this, this.EventLogRoot.SessionRecordsGroups, collectionId).IsAlive())
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Reads the four event-log properties from the wrapper on each call; on false, value holds
        /// whatever the base call left in it.
        /// </summary>
        protected override bool GetValue(byte index, out object value)
        {
            if (base.GetValue(index, out value))
            {
                return true;
            }

            if (Meta.EventLogRoot.IsLoggingEnabled.Match(index))
            {
                value = this.EventLogRoot.IsLoggingEnabled;

                return true;
            }

            if (Meta.EventLogRoot.AutoClearHistoryStorageTimeInDays.Match(index))
            {
                value = this.EventLogRoot.AutoClearHistoryStorageTimeInDays;

                return true;
            }

            if (Meta.EventLogRoot.IsLoggingEnabledGlobal.Match(index))
            {
                value = this.EventLogRoot.IsLoggingEnabledGlobal;

                return true;
            }

            if (Meta.EventLogRoot.IsAutoClearEnabled.Match(index))
            {
                value = this.EventLogRoot.IsAutoClearEnabled;

                return true;
            }

            return false;
        }

        /// <summary>
        /// Handles the same four properties as GetValue. Each branch returns true once the index
        /// matches, whether or not the wrapper was written.
        /// </summary>
        protected override bool SetValue(byte index, object value)
        {
            if (base.SetValue(index, value))
            {
                return true;
            }

            if (Meta.EventLogRoot.IsLoggingEnabled.Match(index))
            {
                var currentValue = this.EventLogRoot.IsLoggingEnabled;
                // The unboxing cast throws InvalidCastException unless value is a boxed bool.
                var newValue = (bool)value;

                // The wrapper setter is skipped when the value is unchanged, so writing true over
                // true leaves the wrapper untouched.
                if (currentValue != newValue)
                {
                    this.EventLogRoot.IsLoggingEnabled = newValue;
                }

                return true;
            }

            if (Meta.EventLogRoot.AutoClearHistoryStorageTimeInDays.Match(index))
            {
                var currentValue = this.EventLogRoot.AutoClearHistoryStorageTimeInDays;
                // Unboxing needs a boxed int exactly; a boxed long holding the same number throws.
                var newValue = (int)value;

                if (currentValue != newValue)
                {
                    this.EventLogRoot.AutoClearHistoryStorageTimeInDays = newValue;
                }

                return true;
            }

            if (Meta.EventLogRoot.IsLoggingEnabledGlobal.Match(index))
            {
                var currentValue = this.EventLogRoot.IsLoggingEnabledGlobal;
                var newValue = (bool)value;

                if (currentValue != newValue)
                {
                    this.EventLogRoot.IsLoggingEnabledGlobal = newValue;
                }

                return true;
            }

            if (Meta.EventLogRoot.IsAutoClearEnabled.Match(index))
            {
                var currentValue = this.EventLogRoot.IsAutoClearEnabled;
                var newValue = (bool)value;

                if (currentValue != newValue)
                {
                    this.EventLogRoot.IsAutoClearEnabled = newValue;
                }

                return true;
            }

            return false;
        }

        /// <summary>
        /// Lets the base class handle the notification first, then maps the wrapper property name
        /// to its descriptor and queues a property event; names not listed here produce nothing
        /// more.
        /// </summary>
        protected override void ProcessPropertyChangedEvent(Common.Subscriptions.IPublisher publisher, string propertyName)
        {
            base.ProcessPropertyChangedEvent(publisher, propertyName);

            switch (propertyName)
            {
                // nameof yields the bare member name, e.g. "IsLoggingEnabled", which must equal
                // the name the wrapper publishes for the case to match.
                case nameof(this.EventLogRoot.IsLoggingEnabled):
                    {
                        this.EnqueuePropertyEvent(Meta.EventLogRoot.IsLoggingEnabled);

                        break;
                    }

                case nameof(this.EventLogRoot.AutoClearHistoryStorageTimeInDays):
                    {
                        this.EnqueuePropertyEvent(Meta.EventLogRoot.AutoClearHistoryStorageTimeInDays);

                        break;
                    }

                case nameof(this.EventLogRoot.IsLoggingEnabledGlobal):
                    {
                        this.EnqueuePropertyEvent(Meta.EventLogRoot.IsLoggingEnabledGlobal);

                        break;
                    }

                case nameof(this.EventLogRoot.IsAutoClearEnabled):
                    {
                        this.EnqueuePropertyEvent(Meta.EventLogRoot.IsAutoClearEnabled);

                        break;
                    }
            }
        }
    }
}
