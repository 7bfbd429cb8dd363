/*
 * Exposes a wrapped ITableColumnDefinition through the API's index-based member model, including
 * the Id member it gets through the IAbleToHaveId interface. Reads return the id and width as
 * plain values and the property qualifier and measure unit as ApiObjectData. Only the measure unit
 * and width can be written. Every override lets the base class handle an index first, and wrapper
 * property-change notifications are turned into queued API property events.
 */
using Welletec.Polynom.Api.DataContract.Objects;
using Welletec.Polynom.Api.Metadata.Meta;
using Welletec.Polynom.Api.Service.Implementations.Interfaces;
using Welletec.Polynom.Api.Service.Implementations.Operations;
using Welletec.Polynom.Api.Service.Internal;
using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Wrapper.FullMdm.Interfaces;

namespace Welletec.Polynom.Api.Service.Implementations.Objects
{
    internal class TableColumnDefinitionImpl : ModelObjectImpl, ITableColumnDefinitionImpl
    {
        internal TableColumnDefinitionImpl(ObjectManager objectManager, ITableColumnDefinition fullMdmTableColumnDefinition) : base(objectManager, Meta.TableColumnDefinition, fullMdmTableColumnDefinition, true)
        {
            TableColumnDefinition = fullMdmTableColumnDefinition;
        }

        public ITableColumnDefinition TableColumnDefinition { get; }
        /// <summary>
        /// Gives callers the same wrapped object typed as IAbleToHaveId, matching the interface
        /// member handled in GetValue.
        /// </summary>
        public IAbleToHaveId AbleToHaveId => TableColumnDefinition;

        public override bool ExecuteOperation(SyncOverAsyncOperationImpl operationImpl, byte index)
        {
            // No operations are defined for this type beyond those of the base class.
            if (base.ExecuteOperation(operationImpl, index))
                return true;

            return false;
        }

        protected override bool GetValue(byte index, out object value)
        {
            if (base.GetValue(index, out value))
                return true;

            // Id belongs to the IAbleToHaveId interface metadata, so it is matched against that
            // entry in the context of Meta.TableColumnDefinition rather than by a member of its
            // own.
            if (Meta.IntfAbleToHaveId.Id.Match(Meta.TableColumnDefinition, index))
            {
                value = TableColumnDefinition.Id;
                return true;
            }
            if (Meta.TableColumnDefinition.PropertyQualifier.Match(index))
            {
                value = ObjectManager.GetApiObjectData(TableColumnDefinition.PropertyQualifier);
                return true;
            }
            if (Meta.TableColumnDefinition.MeasureUnit.Match(index))
            {
                value = ObjectManager.GetApiObjectData(TableColumnDefinition.MeasureUnit);
                return true;
            }
            if (Meta.TableColumnDefinition.Width.Match(index))
            {
                value = TableColumnDefinition.Width;
                return true;
            }

            return false;
        }

        protected override bool SetValue(byte index, object value)
        {
            if (base.SetValue(index, value))
                return true;

            if (Meta.TableColumnDefinition.MeasureUnit.Match(index))
            {
                var oldValue = TableColumnDefinition.MeasureUnit;
                // The incoming ApiObjectData is resolved back to a measure unit implementation. If
                // no implementation is found, the null-conditional yields null, and null is then
                // assigned as the unit.
                var newValue = ObjectManager.GetObjectImpl<IMeasureUnitImpl>((ApiObjectData)value)?.MeasureUnit;
                // Writing only when the value differs leaves the wrapped object untouched for a
                // repeated set, such as setting the same unit twice.
                if (oldValue != newValue)
                    TableColumnDefinition.MeasureUnit = newValue; 
                return true;
            }
            if (Meta.TableColumnDefinition.Width.Match(index))
            {
                var oldValue = TableColumnDefinition.Width;
                // The unboxing cast requires a boxed int; a boxed long of 200, for example, throws
                // InvalidCastException here.
                var newValue = (int)value;
                if (oldValue != newValue)
                    TableColumnDefinition.Width = newValue;
                return true;
            }

            return false;
        }

        protected override void ProcessPropertyChangedEvent(IPublisher publisher, string propertyName)
        {
            base.ProcessPropertyChangedEvent(publisher, propertyName);

            switch (propertyName)
            {
                case nameof(TableColumnDefinition.Id):
                    // Id is raised through the two-argument overload so the event names the
                    // interface member under this type's metadata, mirroring the match in
                    // GetValue.
                    EnqueuePropertyEvent(Meta.TableColumnDefinition, Meta.IntfAbleToHaveId.Id);
                    return;
                case nameof(TableColumnDefinition.PropertyQualifier):
                    EnqueuePropertyEvent(Meta.TableColumnDefinition.PropertyQualifier);
                    return;
                case nameof(TableColumnDefinition.MeasureUnit):
                    EnqueuePropertyEvent(Meta.TableColumnDefinition.MeasureUnit);
                    return;
                case nameof(TableColumnDefinition.Width):
                    EnqueuePropertyEvent(Meta.TableColumnDefinition.Width);
                    return;
            }
        }
    }
}
