/*
 * Exposes a wrapped ITableColumn through the API's index-based member model. It supports reads of
 * the column's filter, ordering, definition, display and measure members; writes of the filter,
 * filter value and order type; a ClearFilter operation; and a lazily created collection of the
 * column's unique cell values. Every override gives the base class the index first and returns
 * false when nothing matches. The unique-values collection is created once, kept in a field for
 * later requests, and released together with the column in OnRelease. Wrapper property-change
 * notifications are mapped to queued API property events.
 */
using Welletec.Polynom.Api.DataContract.Objects;
using Welletec.Polynom.Api.Metadata.Meta;
using Welletec.Polynom.Api.Service.Implementations.Collections;
using Welletec.Polynom.Api.Service.Implementations.Interfaces;
using Welletec.Polynom.Api.Service.Implementations.Operations;
using Welletec.Polynom.Api.Service.Internal;
using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Api;
using Welletec.Polynom.Wrapper.FullMdm.Interfaces;

namespace Welletec.Polynom.Api.Service.Implementations.Objects
{
    internal class TableColumnImpl : ModelObjectImpl, ITableColumnImpl
    {
        /// <summary>
        /// Holds the unique cell values collection after its first request; it stays null until
        /// GetColumnUniqueCells runs.
        /// </summary>
        private TableCellValueCollectionImpl _uniqueCellValuesCollectionImpl;

        internal TableColumnImpl(ObjectManager objectManager, ITableColumn fullMdmTableColumn) : base(objectManager, Meta.TableColumn, fullMdmTableColumn, true)
        {
            TableColumn = fullMdmTableColumn;
        }

        public ITableColumn TableColumn { get; }

        public override bool ExecuteOperation(SyncOverAsyncOperationImpl operationImpl, byte index)
        {
            if (base.ExecuteOperation(operationImpl, index))
                return true;

            if (Meta.TableColumn.ClearFilter.Match(index))
            {
                // ClearFilter is forwarded to the wrapped column, and the operation reports no
                // result through ReturnVoid.
                TableColumn.ClearFilter();
                return operationImpl.ReturnVoid();
            }

            return false;
        }

        public override bool GetMemberCollection(AsyncOperationImpl operationImpl, byte index, ApiObjectIdentifier collectionId)
        {
            if (base.GetMemberCollection(operationImpl, index, collectionId))
                return true;

            // Unlike collections that are rebuilt per request, this one is reused across requests,
            // and success is reported through IsAlive() of the cached instance.
            if (Meta.TableColumn.UniqueCellValues.Match(index))
                return GetColumnUniqueCells(collectionId).IsAlive();

            return false;
        }

        protected override bool GetValue(byte index, out object value)
        {
            if (base.GetValue(index, out value))
                return true;

            if (Meta.TableColumn.Filter.Match(index))
            {
                value = TableColumn.Filter;
                return true;
            }
            if (Meta.TableColumn.FilterValue.Match(index))
            {
                value = ObjectManager.GetApiObjectData(TableColumn.FilterValue);
                return true;
            }
            if (Meta.TableColumn.OrderType.Match(index))
            {
                // OrderType is sent as its int value; SetValue casts the boxed value back to
                // OrderType.
                value = (int)TableColumn.OrderType;
                return true;
            }
            if (Meta.TableColumn.Contract.Match(index))
            {
                value = ObjectManager.GetApiObjectData(TableColumn.Contract);
                return true;
            }
            if (Meta.TableColumn.Definition.Match(index))
            {
                value = ObjectManager.GetApiObjectData(TableColumn.Definition);
                return true;
            }
            if (Meta.TableColumn.DisplayName.Match(index))
            {
                value = TableColumn.DisplayName;
                return true;
            }
            if (Meta.TableColumn.Table.Match(index))
            {
                value = ObjectManager.GetApiObjectData(TableColumn.Table);
                return true;
            }
            if (Meta.TableColumn.IsFiltered.Match(index))
            {
                value = TableColumn.IsFiltered;
                return true;
            }
            if (Meta.TableColumn.MeasureUnit.Match(index))
            {
                value = ObjectManager.GetApiObjectData(TableColumn.MeasureUnit);
                return true;
            }
            if (Meta.TableColumn.PropertyQualifier.Match(index))
            {
                value = ObjectManager.GetApiObjectData(TableColumn.PropertyQualifier);
                return true;
            }

            return false;
        }

        protected override bool SetValue(byte index, object value)
        {
            if (base.SetValue(index, value))
                return true;

            if (Meta.TableColumn.Filter.Match(index))
            {
                var oldValue = TableColumn.Filter;
                // String != compares contents, so setting the same filter text again is skipped.
                var newValue = (string)value;
                if (oldValue != newValue)
                    TableColumn.Filter = newValue;
                return true;
            }
            if (Meta.TableColumn.FilterValue.Match(index))
            {
                var oldValue = TableColumn.FilterValue;
                // The value is resolved through the IPropertyValueImpl interface. An unresolved
                // object gives null, which becomes the new filter value if the current one is not
                // null.
                var newValue = ObjectManager.GetObjectImpl<IPropertyValueImpl>((ApiObjectData)value)?.PropertyValue;
                if (oldValue != newValue)
                    TableColumn.FilterValue = newValue;
                return true;
            }
            if (Meta.TableColumn.OrderType.Match(index))
            {
                var oldValue = TableColumn.OrderType;
                // The boxed value is unboxed straight to OrderType, so it must be an OrderType or
                // a value of the enum's underlying type.
                var newValue = (OrderType)value;
                if (oldValue != newValue)
                    TableColumn.OrderType = newValue;
                return true;
            }

            return false;
        }

        protected override void ProcessPropertyChangedEvent(IPublisher publisher, string propertyName)
        {
            base.ProcessPropertyChangedEvent(publisher, propertyName);

            switch (propertyName)
            {
                // Each case maps a wrapper property name to its metadata entry; names not listed
                // add nothing beyond the base handling.
                case nameof(TableColumn.Filter):
                    EnqueuePropertyEvent(Meta.TableColumn.Filter);
                    return;
                case nameof(TableColumn.FilterValue):
                    EnqueuePropertyEvent(Meta.TableColumn.FilterValue);
                    return;
                case nameof(TableColumn.OrderType):
                    EnqueuePropertyEvent(Meta.TableColumn.OrderType);
                    return;
                case nameof(TableColumn.Contract):
                    EnqueuePropertyEvent(Meta.TableColumn.Contract);
                    return;
                case nameof(TableColumn.Definition):
                    EnqueuePropertyEvent(Meta.TableColumn.Definition);
                    return;
                case nameof(TableColumn.DisplayName):
                    EnqueuePropertyEvent(Meta.TableColumn.DisplayName);
                    return;
                case nameof(TableColumn.Table):
                    EnqueuePropertyEvent(Meta.TableColumn.Table);
                    return;
                case nameof(TableColumn.IsFiltered):
                    EnqueuePropertyEvent(Meta.TableColumn.IsFiltered);
                    return;
                case nameof(TableColumn.MeasureUnit):
                    EnqueuePropertyEvent(Meta.TableColumn.MeasureUnit);
                    return;
                case nameof(TableColumn.PropertyQualifier):
                    EnqueuePropertyEvent(Meta.TableColumn.PropertyQualifier);
                    return;
            }
        }

        /// <summary>
        /// Returns the cached collection, or null if GetColumnUniqueCells has not run yet; it never
        /// creates one.
        /// </summary>
        public TableCellValueCollectionImpl UniqueCellValuesCollectionImpl => _uniqueCellValuesCollectionImpl;

        /// <summary>
        /// The collectionId is used only when the collection is first built. Later calls return the
        /// cached instance with the id it was created under, whatever id they pass.
        /// UniqueCellValues is cast to IModelCollection of ITableCellValue, which throws
        /// InvalidCastException if the wrapper returns another type.
        /// </summary>
        public TableCellValueCollectionImpl GetColumnUniqueCells(ApiObjectIdentifier collectionId) =>
            _uniqueCellValuesCollectionImpl ?? (_uniqueCellValuesCollectionImpl = new TableCellValueCollectionImpl(ObjectManager, ObjectManager.PropertiesModelRegistry, this, (Welletec.Polynom.Wrapper.Common.Extensions.Model.IModelCollection<ITableCellValue>)TableColumn.UniqueCellValues, collectionId));

        public override void OnRelease()
        {
            // The base release runs first; then the cached collection, if one was created, is
            // released too.
            base.OnRelease();
            _uniqueCellValuesCollectionImpl?.Release();
        }

        protected override bool SetValueManual(byte index, object value)
        {
            if (base.SetValueManual(index, value))
                return true;

            if (Meta.TableColumn.FilterValue.Match(index))
            {
                // Unlike SetValue, this path resolves the value through the PropertyValueImpl
                // class and assigns it without comparing it to the current filter value, so the
                // wrapped column is written even when nothing changed.
                var newValue = ObjectManager.GetObjectImpl<PropertyValueImpl>((ApiObjectData)value)?.PropertyValue;
                TableColumn.FilterValue = newValue;
                return true;
            }

            return false;
        }
    }
}
