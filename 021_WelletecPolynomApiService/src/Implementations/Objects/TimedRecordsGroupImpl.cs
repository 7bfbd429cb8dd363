/*
 * Brings the timed part of a records group to the API layer: it reads the opening and closing
 * times and runs two operations that add a transaction records group or an event record directly
 * to the wrapped group. The class is abstract, so concrete subclasses supply the ApiObjectMeta
 * given to the constructor, and each override defers to RecordsGroupImpl first. Changes to the two
 * time properties reported by the wrapped group are forwarded as queued API property events.
 */
using System;
using Welletec.Polynom.Api.Metadata.Metas;
using Welletec.Polynom.Api.Service.Implementations.Interfaces;
using Welletec.Polynom.Api.Service.Implementations.Operations;
using Welletec.Polynom.Api.Service.Internal;
using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Api;
using Welletec.Polynom.Wrapper.FullMdm.Interfaces;
using Meta = Welletec.Polynom.Api.Metadata.Meta.Meta;

namespace Welletec.Polynom.Api.Service.Implementations.Objects
{
    internal abstract class TimedRecordsGroupImpl : RecordsGroupImpl, ITimedRecordsGroupImpl
    {
        #region internal
        internal TimedRecordsGroupImpl(ObjectManager objectManager, ApiObjectMeta apiObjectMeta, ITimedRecordsGroup fullMdmTimedRecordsGroup) : base(objectManager, apiObjectMeta, fullMdmTimedRecordsGroup)
        {
            TimedRecordsGroup = fullMdmTimedRecordsGroup;
        }
        #endregion

        #region ITimedRecordsGroupImpl
        public ITimedRecordsGroup TimedRecordsGroup { get; }
        #endregion

        #region ModelObjectImpl
        public override bool ExecuteOperation(SyncOverAsyncOperationImpl operationImpl, byte index)
        {
            if (base.ExecuteOperation(operationImpl, index))
                return true;

            if (Meta.TimedRecordsGroup.AddTransactionRecordsGroupDirectlyByOpeningDateTimeAndClosingDateTimeAndResult.Match(index))
            {
                DateTime openingDateTime = operationImpl.GetParam<DateTime>(0);
                DateTime closingDateTime = operationImpl.GetParam<DateTime>(1);
                // The result enum arrives as a byte and is cast directly; C# does not check that
                // the byte is a defined TransactionRecordsGroupResult value. EventRecordType below
                // is read the same way.
                TransactionRecordsGroupResult result = (TransactionRecordsGroupResult)operationImpl.GetParam<byte>(2);
                return operationImpl.ReturnResult(ObjectManager.GetApiObjectData(TimedRecordsGroup.AddTransactionRecordsGroupDirectly(openingDateTime, closingDateTime, result)));
            }

            if (Meta.TimedRecordsGroup.AddEventRecordDirectlyByMessageAndDateTimeAndLoggedObjectAndTypeAndReference.Match(index))
            {
                string message = operationImpl.GetParam<string>(0);
                DateTime dateTime = operationImpl.GetParam<DateTime>(1);
                // Parameter 2 may hold either a model object or a data object, so it is read as
                // both. Through ??, the model object wins and the data object is used only when
                // the model side is null, and the as cast leaves loggedObject null if the chosen
                // object is not an IApiObject.
                var modelObjectImpl = operationImpl.GetParamImpl<ModelObjectImpl>(2);
                var dataObjectImpl = operationImpl.GetParamImpl<DataObjectImpl>(2);
                modelObjectImpl.EnsureValidOrNull("modelObject");
                dataObjectImpl.EnsureValidOrNull("dataObject");
                IApiObject loggedObject = ((object)modelObjectImpl?.ModelObject ?? dataObjectImpl?.DataObject) as IApiObject;
                EventRecordType type = (EventRecordType)operationImpl.GetParam<byte>(3);
                // The reference parameter is optional: a null ReferenceImpl gives a null reference
                // through ?.
                IReference reference = operationImpl.GetParamImpl<ReferenceImpl>(4)?.Reference;
                return operationImpl.ReturnResult(ObjectManager.GetApiObjectData(TimedRecordsGroup.AddEventRecordDirectly(message, dateTime, loggedObject, type, reference)));
            }

            return false;
        }

        protected override bool GetValue(byte index, out object value)
        {
            if (base.GetValue(index, out value))
                return true;

            if (Meta.TimedRecordsGroup.OpeningDateTime.Match(index))
            {
                value = TimedRecordsGroup.OpeningDateTime;
                return true;
            }

            if (Meta.TimedRecordsGroup.ClosingDateTime.Match(index))
            {
                value = TimedRecordsGroup.ClosingDateTime;
                return true;
            }

            return false;
        }

        /// <summary>
        /// Adds no settable members of its own, so the opening and closing times stay read-only
        /// through this layer.
        /// </summary>
        protected override bool SetValue(byte index, object value)
        {
            if (base.SetValue(index, value))
                return true;

            return false;
        }

        protected override void ProcessPropertyChangedEvent(IPublisher publisher, string propertyName)
        {
            base.ProcessPropertyChangedEvent(publisher, propertyName);

            // Only the two time properties are mapped here; other names are left to the base class
            // handling above.
            switch (propertyName)
            {
                case nameof(TimedRecordsGroup.OpeningDateTime):
                    EnqueuePropertyEvent(Meta.TimedRecordsGroup.OpeningDateTime);
                    break;

                case nameof(TimedRecordsGroup.ClosingDateTime):
                    EnqueuePropertyEvent(Meta.TimedRecordsGroup.ClosingDateTime);
                    break;
            }
        }
        #endregion
    }
}
