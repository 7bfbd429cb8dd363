/*
 * Exposes one column of a table property value to API clients as a model object, mapping byte
 * member indexes from the metadata onto the wrapped column's properties. Reads go through
 * GetValue: the base class gets the first chance to answer, then each index matcher is tried in
 * turn. Object-valued members are turned into ApiObjectData through the ObjectManager, while Width
 * and IsFormulaOverriddenByNull are returned as plain values. SetValue has branches only for
 * Formula, MeasureUnit, Width and IsFormulaOverriddenByNull. Change notifications that the wrapped
 * column raises by property name become queued property events keyed by the matching metadata
 * member.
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
    internal class TablePropertyValueColumnImpl : ModelObjectImpl, ITablePropertyValueColumnImpl
    {
        /// <summary>
        /// Passes Meta.TablePropertyValueColumn to the base as the metadata for this type, along
        /// with the same wrapped object. It also keeps a typed reference, so the members below can
        /// reach column-specific properties without casting.
        /// </summary>
        internal TablePropertyValueColumnImpl(ObjectManager objectManager, ITablePropertyValueColumn fullMdmTablePropertyValueColumn)
            : base(objectManager, Meta.TablePropertyValueColumn, fullMdmTablePropertyValueColumn, true)
        {
            TablePropertyValueColumn = fullMdmTablePropertyValueColumn;
        }

        public ITablePropertyValueColumn TablePropertyValueColumn { get; }
        /// <summary>
        /// Adds no operations of its own, so the result is whatever the base returns, and any index
        /// the base does not handle yields false.
        /// </summary>
        public override bool ExecuteOperation(SyncOverAsyncOperationImpl operationImpl, byte index)
        {
            if (base.ExecuteOperation(operationImpl, index)) return true;
            return false;
        }
        /// <summary>
        /// Each branch returns true on the first match. Returning false tells the caller that the
        /// index is not a member of this type. The base gets first claim on every index.
        /// </summary>
        protected override bool GetValue(byte index, out object value)
        {
            if (base.GetValue(index, out value)) return true;
            // Reference-valued members go through ObjectManager.GetApiObjectData, so the client
            // receives an API object reference instead of the wrapper object itself.
            if (Meta.TablePropertyValueColumn.OwnerValue.Match(index))
            {
                value = ObjectManager.GetApiObjectData(TablePropertyValueColumn.OwnerValue);
                return true;
            }
            if (Meta.TablePropertyValueColumn.TablePropertyDefinitionColumn.Match(index))
            {
                value = ObjectManager.GetApiObjectData(TablePropertyValueColumn.TablePropertyDefinitionColumn);
                return true;
            }
            if (Meta.TablePropertyValueColumn.Formula.Match(index))
            {
                value = ObjectManager.GetApiObjectData(TablePropertyValueColumn.Formula);
                return true;
            }
            if (Meta.TablePropertyValueColumn.MeasureUnit.Match(index))
            {
                value = ObjectManager.GetApiObjectData(TablePropertyValueColumn.MeasureUnit);
                return true;
            }
            if (Meta.TablePropertyValueColumn.Width.Match(index))
            {
                value = TablePropertyValueColumn.Width;
                return true;
            }
            if (Meta.TablePropertyValueColumn.IsFormulaOverriddenByNull.Match(index))
            {
                value = TablePropertyValueColumn.IsFormulaOverriddenByNull;
                return true;
            }

            return false;
        }

        /// <summary>
        /// Every branch compares the old and new values and assigns only when they differ, so
        /// writing the current value again leaves the column untouched. Reference members arrive as
        /// ApiObjectData and scalar members as boxed values. A value of the wrong runtime type
        /// makes the cast throw InvalidCastException.
        /// </summary>
        protected override bool SetValue(byte index, object value)
        {
            if (base.SetValue(index, value)) return true;
            if (Meta.TablePropertyValueColumn.Formula.Match(index))
            {
                var oldValue = TablePropertyValueColumn.Formula;
                // Resolves the client reference to its implementation through GetObjectImpl and
                // takes its Formula. If the lookup yields null, the null-conditional makes
                // newValue null, so a column that had a formula gets null assigned.
                var newValue = ObjectManager.GetObjectImpl<IFormulaImpl>((ApiObjectData)value, true)?.Formula;
                if (oldValue != newValue) TablePropertyValueColumn.Formula = newValue;
                return true;
            }
            if (Meta.TablePropertyValueColumn.MeasureUnit.Match(index))
            {
                var oldValue = TablePropertyValueColumn.MeasureUnit;
                var newValue = ObjectManager.GetObjectImpl<IMeasureUnitImpl>((ApiObjectData)value, true)?.MeasureUnit;
                if (oldValue != newValue) TablePropertyValueColumn.MeasureUnit = newValue;
                return true;
            }
            if (Meta.TablePropertyValueColumn.Width.Match(index))
            {
                var oldValue = TablePropertyValueColumn.Width;
                // The unboxing cast needs exactly a boxed int; for example, a boxed long 5 throws
                // instead of converting.
                var newValue = (int)value;
                if (oldValue != newValue) TablePropertyValueColumn.Width = newValue;
                return true;
            }
            if (Meta.TablePropertyValueColumn.IsFormulaOverriddenByNull.Match(index))
            {
                var oldValue = TablePropertyValueColumn.IsFormulaOverriddenByNull;
                var newValue = (bool)value;
                if (oldValue != newValue) TablePropertyValueColumn.IsFormulaOverriddenByNull = newValue;
                return true;
            }

            return false;
        }
        /// <summary>
        /// The base handles its own names first, and any name not listed here is ignored. The case
        /// strings must match the wrapped column's property names exactly, or no event is queued.
        /// </summary>
        protected override void ProcessPropertyChangedEvent(IPublisher publisher, string propertyName)
        {
            base.ProcessPropertyChangedEvent(publisher, propertyName);
            switch (propertyName)
            {
                case "OwnerValue":
                    EnqueuePropertyEvent(Meta.TablePropertyValueColumn.OwnerValue);
                    break;
                case "TablePropertyDefinitionColumn":
                    EnqueuePropertyEvent(Meta.TablePropertyValueColumn.TablePropertyDefinitionColumn);
                    break;
                case "Formula":
                    EnqueuePropertyEvent(Meta.TablePropertyValueColumn.Formula);
                    break;
                case "MeasureUnit":
                    EnqueuePropertyEvent(Meta.TablePropertyValueColumn.MeasureUnit);
                    break;
                case "Width":
                    EnqueuePropertyEvent(Meta.TablePropertyValueColumn.Width);
                    break;
                case "IsFormulaOverriddenByNull":
                    EnqueuePropertyEvent(Meta.TablePropertyValueColumn.IsFormulaOverriddenByNull);
                    break;
            }
        }
    }
}
