/*
 * Exposes a table-typed property value to API clients and dispatches by the byte member indexes
 * defined in metadata. Formula operations go through the IFormulaAppointer interface, to which the
 * wrapped value is cast; ToValueData and AddRow are this type's own operations. Collection members
 * (appointed formulas, rows, columns) are served by building a CollectionImpl bound to the
 * requested collection identifier. The Value member is rebuilt on every read by
 * ToApiPropValueData, which copies the wrapper's rows of properties into a jagged array of object
 * references and attaches a hash of the wrapper's serialized bytes. Property-change notifications
 * from the wrapped value are mapped to queued metadata property events.
 */
using Welletec.Polynom.Api.DataContract.Objects;
using Welletec.Polynom.Api.Metadata.Meta;
using Welletec.Polynom.Api.Service.Implementations.Collections;
using Welletec.Polynom.Api.Service.Implementations.Interfaces;
using Welletec.Polynom.Api.Service.Implementations.Operations;
using Welletec.Polynom.Api.Service.Internal;
using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Common.Values;
using Welletec.Polynom.Common.Values.Table;
using Welletec.Polynom.Wrapper.FullMdm.Interfaces;
using System.Collections.Generic;
using WrapperTableOwnership = Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership;
using WrapperTableProperties = Welletec.Polynom.Wrapper.Properties.Extensions.Model.BaseProperties.TableProperties;

namespace Welletec.Polynom.Api.Service.Implementations.Objects
{
    internal class TablePropertyValueImpl : PropertyValueImpl, ITablePropertyValueImpl
    {
        /// <summary>
        /// Passes Meta.TablePropertyValue as this type's metadata and keeps a typed reference to
        /// the wrapped value for the members below.
        /// </summary>
        internal TablePropertyValueImpl(ObjectManager objectManager, ITablePropertyValue fullMdmTablePropertyValue)
            : base(
                  objectManager,
                  Meta.TablePropertyValue,
                  fullMdmTablePropertyValue
            )
        {
            TablePropertyValue = fullMdmTablePropertyValue;
        }

        public ITablePropertyValue TablePropertyValue { get; }
        /// <summary>
        /// Each index is checked against the base first, then against the IFormulaAppointer
        /// members, and finally against this type's own operations. False means that none matched.
        /// </summary>
        public override bool ExecuteOperation(SyncOverAsyncOperationImpl operationImpl, byte index)
        {
            if (base.ExecuteOperation(operationImpl, index)) return true;
            // The explicit cast throws InvalidCastException if the wrapped value does not
            // implement IFormulaAppointer. The asynchronous result is passed through
            // ObjectManager.GetData before being returned.
            if (Meta.IntfFormulaAppointer.EvaluateFormulasAsync.Match(index))
                return operationImpl.ReturnResult(ObjectManager.GetData(((IFormulaAppointer)TablePropertyValue).EvaluateFormulasAsync()));
            if (Meta.IntfFormulaAppointer.AddAppointedFormulaByFormulaTargetQualifierAndFormula.Match(index))
            {
                // Parameter 0 is the target qualifier and parameter 1 the formula, and
                // EnsureValidOrNull checks each of them. Either may be null; the null-conditional
                // accesses then forward null to AddAppointedFormula.
                var formulaTargetQualifierImpl = operationImpl.GetParamImpl<IFormulaTargetQualifierImpl>(0);
                formulaTargetQualifierImpl.EnsureValidOrNull("formulaTargetQualifier");
                var formulaImpl = operationImpl.GetParamImpl<FormulaImpl>(1);
                formulaImpl.EnsureValidOrNull("formulaImpl");
                var formula = formulaImpl?.Formula;
                return operationImpl.ReturnResult(ObjectManager.GetApiObjectData(((IFormulaAppointer)TablePropertyValue).AddAppointedFormula(formulaTargetQualifierImpl?.FormulaTargetQualifier, formula)));
            }
            // Handles its parameters the same way as the add operation, but returns the boolean
            // answer directly instead of an object reference.
            if (Meta.IntfFormulaAppointer.CanAddAppointedFormulaByFormulaTargetQualifierAndFormula.Match(index))
            {
                var formulaTargetQualifierImpl = operationImpl.GetParamImpl<IFormulaTargetQualifierImpl>(0);
                formulaTargetQualifierImpl.EnsureValidOrNull("formulaTargetQualifier");
                var formulaImpl = operationImpl.GetParamImpl<FormulaImpl>(1);
                formulaImpl.EnsureValidOrNull("formulaImpl");
                var formula = formulaImpl?.Formula;
                return operationImpl.ReturnResult(((IFormulaAppointer)TablePropertyValue).CanAddAppointedFormula(formulaTargetQualifierImpl?.FormulaTargetQualifier, formula));
            }
            if (Meta.TablePropertyValue.ToValueData.Match(index)) return operationImpl.ReturnResult(ObjectManager.GetApiObjectData(TablePropertyValue.ToValueData()));
            // The row returned by AddRow is handed back as an API object reference.
            if (Meta.TablePropertyValue.AddRow.Match(index)) return operationImpl.ReturnResult(ObjectManager.GetApiObjectData(TablePropertyValue.AddRow()));
            return false;
        }
        /// <summary>
        /// Each collection member builds a new CollectionImpl over the matching wrapped sequence
        /// with the given identifier and returns its IsAlive() result. If no index matches, the
        /// method returns false.
        /// </summary>
        public override bool GetMemberCollection(AsyncOperationImpl operationImpl, byte index, ApiObjectIdentifier collectionId)
        {
            if (base.GetMemberCollection(operationImpl, index, collectionId)) return true;
            if (Meta.IntfFormulaAppointer.AppointedFormulas.Match(index)) return new CollectionImpl(ObjectManager, ObjectManager.PropertiesModelRegistry, this, ((IFormulaAppointer)TablePropertyValue).AppointedFormulas, collectionId).IsAlive();
            if (Meta.IntfFormulaAppointer.AllAppointedFormulas.Match(index)) return new CollectionImpl(ObjectManager, ObjectManager.PropertiesModelRegistry, this, ((IFormulaAppointer)TablePropertyValue).AllAppointedFormulas, collectionId).IsAlive();
            if (Meta.TablePropertyValue.Rows.Match(index)) return new CollectionImpl(ObjectManager, ObjectManager.PropertiesModelRegistry, this, TablePropertyValue.Rows, collectionId).IsAlive();
            if (Meta.TablePropertyValue.Columns.Match(index)) return new CollectionImpl(ObjectManager, ObjectManager.PropertiesModelRegistry, this, TablePropertyValue.Columns, collectionId).IsAlive();
            return false;
        }

        /// <summary>
        /// Value is converted again on each read and is not cached, so the hash and the cells
        /// always reflect the wrapper's current state.
        /// </summary>
        protected override bool GetValue(byte index, out object value)
        {
            if (base.GetValue(index, out value)) return true;
            if (Meta.TablePropertyValue.Value.Match(index))
            {
                value = ToApiPropValueData(TablePropertyValue);
                return true;
            }
            if (Meta.TablePropertyValue.IsNull.Match(index))
            {
                value = TablePropertyValue.IsNull;
                return true;
            }
            if (Meta.TablePropertyValue.Owner.Match(index))
            {
                value = ObjectManager.GetApiObjectData(TablePropertyValue.Owner);
                return true;
            }
            if (Meta.TablePropertyValue.Qualifier.Match(index))
            {
                value = ObjectManager.GetApiObjectData(TablePropertyValue.Qualifier);
                return true;
            }
            if (Meta.TablePropertyValue.Id.Match(index))
            {
                value = TablePropertyValue.Id;
                return true;
            }
            return false;
        }

        /// <summary>
        /// No member of this type is settable here, so only indexes that the base accepts return
        /// true.
        /// </summary>
        protected override bool SetValue(byte index, object value)
        {
            if (base.SetValue(index, value)) return true;
            return false;
        }
        /// <summary>
        /// The base handles its names first, and names not listed here are dropped. The case
        /// strings must match the wrapped value's property names exactly.
        /// </summary>
        protected override void ProcessPropertyChangedEvent(IPublisher publisher, string propertyName)
        {
            base.ProcessPropertyChangedEvent(publisher, propertyName);
            switch (propertyName)
            {
                case "Value":
                    EnqueuePropertyEvent(Meta.TablePropertyValue.Value);
                    break;
                case "IsNull":
                    EnqueuePropertyEvent(Meta.TablePropertyValue.IsNull);
                    break;
                case "Owner":
                    EnqueuePropertyEvent(Meta.TablePropertyValue.Owner);
                    break;
                case "Qualifier":
                    EnqueuePropertyEvent(Meta.TablePropertyValue.Qualifier);
                    break;
                case "Id":
                    EnqueuePropertyEvent(Meta.TablePropertyValue.Id);
                    break;
            }
        }
        /// <summary>
        /// The outer array's length comes from wrapperTablePropertyValue.Value.Length, while its
        /// entries are filled by enumerating Rows in order. Each row array is sized from that row's
        /// own property list, so the result is jagged. For example, rows with 3 and 2 properties
        /// give value[0] of length 3 and value[1] of length 2.
        /// </summary>
        private ApiPropValueData ToApiPropValueData(ITablePropertyValue propertyValue)
        {
            var wrapperTablePropertyValue = propertyValue.WrapperTablePropertyValue;
            var value = new ApiObjectData[wrapperTablePropertyValue.Value.Length][];
            int rowPos = 0;
            foreach (WrapperTableProperties.ITablePropertyRow wrapperRow in wrapperTablePropertyValue.Rows)
            {
                List<WrapperTableOwnership.OwnerProperties.IProperty> properties = wrapperRow.Properties;
                ApiObjectData[] row = new ApiObjectData[properties.Count];
                value[rowPos] = row;
                int colPos = 0;
                foreach (WrapperTableOwnership.OwnerProperties.IProperty wrapperProperty in properties)
                {
                    // Each wrapper property becomes a property object through the factory. If the
                    // factory returns null, the null-conditional passes null to GetApiObjectData
                    // for that cell.
                    var property = ObjectManager.FullMdmFactory.CreateProperty(wrapperProperty);
                    row[colPos] = ObjectManager.GetApiObjectData(property?.Value);
                    ++colPos;
                }
                ++rowPos;
            }
            // The hash is computed from the wrapper's serialized bytes, so two values with
            // identical serialized bytes get identical hashes. The type tag marks the payload as a
            // table.
            return new ApiPropValueData(PropertyType.Table, ValueHash.Create(wrapperTablePropertyValue.ToBytes()), value);
        }
    }
}
