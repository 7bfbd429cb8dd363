/*
 * Wraps a GUID property value for index-based access. Value can be read, and a ToValueData
 * operation returns its data form. Changes to Value are forwarded as queued property events, and
 * every index is offered to the base class first.
 */
using Welletec.Polynom.Api.Service.Implementations.Operations;
using Welletec.Polynom.Api.Service.Internal;
using Welletec.Polynom.Common.Subscriptions;
using Meta = Welletec.Polynom.Api.Metadata.Meta.Meta;

namespace Welletec.Polynom.Api.Service.Implementations.Objects
{
    internal class GuidPropertyValueImpl : PropertyValueImpl, Welletec.Polynom.Api.Service.Implementations.Interfaces.IGuidPropertyValueImpl
    {
        internal GuidPropertyValueImpl(ObjectManager objectManager, Welletec.Polynom.Api.IGuidPropertyValue fullMdmGuidPropertyValue)
            : base(objectManager, Meta.GuidPropertyValue, fullMdmGuidPropertyValue)
        {
            GuidPropertyValue = fullMdmGuidPropertyValue;
        }
        public Welletec.Polynom.Api.IGuidPropertyValue GuidPropertyValue { get; }
        public override bool ExecuteOperation(SyncOverAsyncOperationImpl operationImpl, byte index)
        {
            if (base.ExecuteOperation(operationImpl, index))
            {
                return true;
            }

            // The result of ToValueData is converted through ObjectManager.GetApiObjectData before
            // it is returned to the caller.
            if (Meta.GuidPropertyValue.ToValueData.Match(index))
            {
                return operationImpl.ReturnResult(ObjectManager.GetApiObjectData(GuidPropertyValue.ToValueData()));
            }
            return false;
        }
        protected override bool GetValue(byte index, out object? value)
        {
            if (base.GetValue(index, out value))
            {
                return true;
            }

            if (Meta.GuidPropertyValue.Value.Match(index))
            {
                value = GuidPropertyValue.Value;
                return true;
            }
            return false;
        }
        /// <summary>
        /// No member of this type is writable here, so Value can be read by index but not set
        /// through this method.
        /// </summary>
        protected override bool SetValue(byte index, object? value)
        {
            if (base.SetValue(index, value))
            {
                return true;
            }

            return false;
        }
        protected override void ProcessPropertyChangedEvent(IPublisher publisher, string? propertyName)
        {
            base.ProcessPropertyChangedEvent(publisher, propertyName);

            switch (propertyName)
            {
                // The case label uses nameof, so the compared name stays tied to the interface
                // member.
                case nameof(GuidPropertyValue.Value):
                    EnqueuePropertyEvent(Meta.GuidPropertyValue.Value);
                    break;
            }
        }
    }
}
