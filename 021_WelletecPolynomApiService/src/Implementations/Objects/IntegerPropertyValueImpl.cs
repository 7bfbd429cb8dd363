/*
 * Adapts an integer property value from the wrapped model for the API. It serves the value's Value
 * by index, runs the ToValueData operation, and passes model change notifications on as metadata
 * property events. Each override defers to the base class first and handles its own entries only
 * when the base returns false.
 */
namespace Welletec.Polynom.Api.Service.Implementations.Objects
{
    using Welletec.Polynom.Api.DataContract.Objects;
    using Welletec.Polynom.Api.Metadata.Base;
    using Welletec.Polynom.Api.Metadata.Meta;
    using Welletec.Polynom.Api.Metadata.Metas;
    using Welletec.Polynom.Api.Service.Implementations.Collections;
    using Welletec.Polynom.Api.Service.Implementations.Interfaces;
    using Welletec.Polynom.Api.Service.Implementations.Operations;
    using Welletec.Polynom.Api.Service.Internal;
    using Welletec.Polynom.Common.Subscriptions;
    using Welletec.Polynom.Engine.Core;
    using Welletec.Polynom.Engine.Runtimemodel;
    using Welletec.Polynom.Wrapper.Common;
    using Welletec.Polynom.Wrapper.FullMdm.Impl;
    using Welletec.Polynom.Wrapper.FullMdm.Interfaces;
    using Welletec.Polynom.Wrapper.Properties;
    using Welletec.Polynom.Wrapper.Tickets;

    internal class IntegerPropertyValueImpl : PropertyValueImpl, IIntegerPropertyValueImpl
    {
        internal IntegerPropertyValueImpl(ObjectManager objectManager, IIntegerPropertyValue fullMdmIntegerPropertyValue) : base(objectManager, Meta.IntegerPropertyValue, fullMdmIntegerPropertyValue)
        {
            IntegerPropertyValue = fullMdmIntegerPropertyValue;
        }

        public IIntegerPropertyValue IntegerPropertyValue {get;}

        public override bool ExecuteOperation(SyncOverAsyncOperationImpl operationImpl, byte index)
        {
            if (base.ExecuteOperation(operationImpl, index))
            {
                return true;
            }

            // The model's ToValueData result is converted to ApiObjectData before it is returned.
            if (Meta.IntegerPropertyValue.ToValueData.Match(index))
            {
                return operationImpl.ReturnResult(ObjectManager.GetApiObjectData(IntegerPropertyValue.ToValueData()));
            }

            return false;
        }

        /// <inheritdoc/>
        protected override bool GetValue(byte index, out object? value)
        {
            if (base.GetValue(index, out value))
            {
                return true;
            }

            // Value can be read here, but SetValue below has no branch for it. A write to this
            // index is therefore handled only if the base class takes it; otherwise it returns
            // false.
            if (Meta.IntegerPropertyValue.Value.Match(index))
            {
                value = IntegerPropertyValue.Value;
                return true;
            }

            return false;
        }

        /// <inheritdoc/>
        protected override bool SetValue(byte index, object? value)
        {
            if (base.SetValue(index, value))
            {
                return true;
            }

            // Only indices the base class accepts are writable on this type.
            return false;
        }

        /// <inheritdoc/>
        protected override void ProcessPropertyChangedEvent(IPublisher publisher, string propertyName)
        {
            base.ProcessPropertyChangedEvent(publisher, propertyName);
            // Maps the model's property name to its metadata entry; the base call above has
            // already run for every name, including the ones ignored here.
            switch (propertyName)
            {
                case "Value": EnqueuePropertyEvent(Meta.IntegerPropertyValue.Value); break;
                default: break;
            }
        }
    }
}
