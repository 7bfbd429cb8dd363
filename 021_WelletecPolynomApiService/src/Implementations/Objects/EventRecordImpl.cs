/*
 * Exposes a wrapper event record through the index-addressed object API as read-only data: it adds
 * no operations and no writable properties beyond the base class. GetValue reads the record's
 * message, type, time, result and linked objects from the wrapper, converting object references
 * with GetApiObjectData and enums to bytes. ProcessPropertyChangedEvent turns wrapper change
 * notifications into queued property events, and GetValueManual offers a second way to produce
 * LoggedObjectId from the wrapper record's numeric type and object identifiers.
 */
namespace Welletec.Polynom.Api.Service.Implementations.Objects
{
    using Welletec.Polynom.Api.Metadata.Meta;
    using Welletec.Polynom.Api.Service.Implementations.Interfaces;
    using Welletec.Polynom.Api.Service.Implementations.Operations;
    using Welletec.Polynom.Api.Service.Internal;
    using Welletec.Polynom.Wrapper.FullMdm.Interfaces;

    internal class EventRecordImpl : ModelObjectImpl, IEventRecordImpl
    {
        internal EventRecordImpl(
            ObjectManager objectManager,
            IEventRecord fullMdmEventRecord)
            : base(objectManager, Meta.EventRecord, fullMdmEventRecord, true)
        {
            this.EventRecord = fullMdmEventRecord;
        }

        public IEventRecord EventRecord { get; }

        /// <summary>
        /// Contributes no operations of its own; every index is left to the base class.
        /// </summary>
        public override bool ExecuteOperation(SyncOverAsyncOperationImpl operationImpl, byte index)
        {
            if (base.ExecuteOperation(operationImpl, index))
            {
                return true;
            }

            return false;
        }

        protected override bool GetValue(byte index, out object value)
        {
            if (base.GetValue(index, out value))
            {
                return true;
            }

            // On this path LoggedObjectId goes through GetApiObjectData like the object-valued
            // members below; GetValueManual builds the same member another way.
            if (Meta.EventRecord.LoggedObjectId.Match(index))
            {
                value = this.ObjectManager.GetApiObjectData(this.EventRecord.LoggedObjectId);

                return true;
            }

            if (Meta.EventRecord.Message.Match(index))
            {
                value = this.EventRecord.Message;

                return true;
            }

            if (Meta.EventRecord.Type.Match(index))
            {
                // Enums leave as their byte value, the same form in which EventLogRootImpl
                // receives record types before casting them back.
                value = (byte)this.EventRecord.Type;

                return true;
            }

            if (Meta.EventRecord.DateTime.Match(index))
            {
                value = this.EventRecord.DateTime;

                return true;
            }

            // LoggedObject, Reference and User are all converted to API object data rather than
            // returned as wrapper objects.
            if (Meta.EventRecord.LoggedObject.Match(index))
            {
                value = this.ObjectManager.GetApiObjectData(this.EventRecord.LoggedObject);

                return true;
            }

            if (Meta.EventRecord.Reference.Match(index))
            {
                value = this.ObjectManager.GetApiObjectData(this.EventRecord.Reference);

                return true;
            }

            if (Meta.EventRecord.User.Match(index))
            {
                value = this.ObjectManager.GetApiObjectData(this.EventRecord.User);

                return true;
            }

            if (Meta.EventRecord.Result.Match(index))
            {
                value = (byte)this.EventRecord.Result;

                return true;
            }

            return false;
        }

        /// <summary>
        /// No event record property is writable here; only indexes the base class accepts are set.
        /// </summary>
        protected override bool SetValue(byte index, object value)
        {
            if (base.SetValue(index, value))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// After the base class, maps each of the eight wrapper property names to its descriptor
        /// and queues a property event; other names are ignored.
        /// </summary>
        protected override void ProcessPropertyChangedEvent(Common.Subscriptions.IPublisher publisher, string propertyName)
        {
            base.ProcessPropertyChangedEvent(publisher, propertyName);

            switch (propertyName)
            {
                case nameof(this.EventRecord.LoggedObjectId):
                    {
                        this.EnqueuePropertyEvent(Meta.EventRecord.LoggedObjectId);

                        break;
                    }

                case nameof(this.EventRecord.Message):
                    {
                        this.EnqueuePropertyEvent(Meta.EventRecord.Message);

                        break;
                    }

                case nameof(this.EventRecord.Type):
                    {
                        this.EnqueuePropertyEvent(Meta.EventRecord.Type);

                        break;
                    }

                case nameof(this.EventRecord.DateTime):
                    {
                        this.EnqueuePropertyEvent(Meta.EventRecord.DateTime);

                        break;
                    }

                case nameof(this.EventRecord.LoggedObject):
                    {
                        this.EnqueuePropertyEvent(Meta.EventRecord.LoggedObject);

                        break;
                    }

                case nameof(this.EventRecord.Reference):
                    {
                        this.EnqueuePropertyEvent(Meta.EventRecord.Reference);

                        break;
                    }

                case nameof(this.EventRecord.User):
                    {
                        this.EnqueuePropertyEvent(Meta.EventRecord.User);

                        break;
                    }

                case nameof(this.EventRecord.Result):
                    {
                        this.EnqueuePropertyEvent(Meta.EventRecord.Result);

                        break;
                    }
            }
        }

        /// <summary>
        /// Alternative read path keyed on the same descriptors; it answers only LoggedObjectId and
        /// defers everything else to the base class.
        /// </summary>
        protected override bool GetValueManual(byte index, out object value)
        {
            if (base.GetValueManual(index, out value))
            {
                return true;
            }

            if (Meta.EventRecord.LoggedObjectId.Match(index))
            {
                // The wrapper record keeps the logged object's class and object numbers.
                var record = this.EventRecord.GetWrapper<Welletec.Polynom.Wrapper.EventLogRecords.Extensions.Model.IEventRecord>();
                // The identifier is built in three steps: CoreObjectIdentifier.Create combines the
                // type and object numbers, ToFullMdmApiObjectIdentifier maps that through
                // ObjectIdMapper, and ApiObjectIdentifierConverter turns the result into the API
                // identifier returned as value.
                value = this.ObjectManager.ApiObjectIdentifierConverter.CreateApiObjectIdentifier(this.ObjectManager.ObjectIdMapper.ToFullMdmApiObjectIdentifier(
                    Welletec.Polynom.Engine.Common.Identificable.CoreObjectIdentifier.Create(record.LoggedTypeId, record.LoggedObjectId)));

                return true;
            }

            return false;
        }
    }
}
