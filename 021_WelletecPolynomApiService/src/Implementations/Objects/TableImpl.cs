/*
 * Exposes a wrapped table through the API by dispatching operation, property and collection
 * requests on their metadata index. Each dispatcher asks the base class first and returns false
 * when no index matches. The columns and rows collections are built when first requested, and
 * their identifiers are remembered so that later table events can find those collection objects
 * and refresh them. Incoming table events are sorted by reason: sort, filter and update changes
 * resync the visible rows, additions raise a collection Add event, and unique-value changes
 * refresh a column's unique cell values. Wrapper property changes for ConstraintScope and
 * RowsCount are forwarded as API property events.
 */
using Welletec.Polynom.Api.DataContract.Objects;
using Welletec.Polynom.Api.Events;
using Welletec.Polynom.Api.Metadata.Meta;
using Welletec.Polynom.Api.Service.Implementations.Collections;
using Welletec.Polynom.Api.Service.Implementations.Interfaces;
using Welletec.Polynom.Api.Service.Implementations.Operations;
using Welletec.Polynom.Api.Service.Internal;
using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Api;
using Welletec.Polynom.Wrapper.FullMdm.Interfaces;

namespace Welletec.Polynom.Api.Service.Implementations.Objects;

internal class TableImpl : ModelObjectImpl, ITableImpl
{
    /// <summary>
    /// Both stay empty until GetColumnCollectionImpl or GetRowsCollectionImpl builds a new
    /// collection; while a field is empty, its TryGet helper reports no collection and event
    /// handling for columns or rows is skipped.
    /// </summary>
    private ApiObjectIdentifier _columnsIdentifier;
    private ApiObjectIdentifier _rowsIdentifier;

    internal TableImpl(ObjectManager objectManager, ITable fullMdmTable) : base(objectManager, Meta.Table, fullMdmTable, true)
    {
        this.Table = fullMdmTable;
    }

    public ITable Table { get; }

    /// <summary>
    /// A matched branch returns whatever the operation's Return call yields. UpdateAsync's task
    /// goes through ObjectManager.GetData and its result is returned, while ApplySorting,
    /// ResetFilters and ApplyFilters run directly and return void.
    /// </summary>
    public override bool ExecuteOperation(SyncOverAsyncOperationImpl operationImpl, byte index)
    {
        if (base.ExecuteOperation(operationImpl, index))
            return true;

        if (Meta.Table.ApplySorting.Match(index))
        {
            this.Table.ApplySorting();
            return operationImpl.ReturnVoid();
        }

        if (Meta.Table.ResetFilters.Match(index))
        {
            this.Table.ResetFilters();
            return operationImpl.ReturnVoid();
        }

        if (Meta.Table.UpdateAsync.Match(index))
            return operationImpl.ReturnResult(this.ObjectManager.GetData(this.Table.UpdateAsync()));

        if (Meta.Table.ApplyFilters.Match(index))
        {
            this.Table.ApplyFilters();
            return operationImpl.ReturnVoid();
        }

        return false;
    }

    /// <summary>
    /// Returns the liveness of the matched collection, either looked up by collectionId or newly
    /// built; false also means no index matched.
    /// </summary>
    public override bool GetMemberCollection(AsyncOperationImpl operationImpl, byte index, ApiObjectIdentifier collectionId)
    {
        if (base.GetMemberCollection(operationImpl, index, collectionId))
            return true;

        if (Meta.Table.Columns.Match(index))
            return this.GetColumnCollectionImpl(collectionId).IsAlive();

        if (Meta.Table.Rows.Match(index))
            return this.GetRowsCollectionImpl(collectionId).IsAlive();

        if (Meta.Table.DefaultColumnsPropertyQualifiers.Match(index))
            return this.GetDefaultColumnsPropertyQualifiersCollectionImpl(collectionId).IsAlive();

        return false;
    }

    /// <summary>
    /// ConstraintScope is converted to API object data rather than handing out the wrapper object,
    /// while RowsCount is returned as it is.
    /// </summary>
    protected override bool GetValue(byte index, out object value)
    {
        if (base.GetValue(index, out value))
            return true;

        if (Meta.Table.ConstraintScope.Match(index))
        {
            value = this.ObjectManager.GetApiObjectData(this.Table.ConstraintScope);
            return true;
        }

        if (Meta.Table.RowsCount.Match(index))
        {
            value = this.Table.RowsCount;
            return true;
        }

        return false;
    }

    protected override bool SetValue(byte index, object value)
    {
        if (base.SetValue(index, value))
            return true;

        if (Meta.Table.ConstraintScope.Match(index))
        {
            var wrapperValue = this.Table.ConstraintScope;
            // The incoming value is cast to ApiObjectData and resolved to a scope implementation;
            // if nothing resolves, the scope taken is null.
            var implValue = this.ObjectManager.GetObjectImpl<IPropertyOwnerScopeImpl>((ApiObjectData)value, true)?.PropertyOwnerScope;

            // Writing only when the reference differs leaves the wrapper untouched when the same
            // scope, or null over null, is set again.
            if (!ReferenceEquals(wrapperValue, implValue))
                this.Table.ConstraintScope = implValue;

            return true;
        }

        return false;
    }

    /// <summary>
    /// The base handling runs first; property names other than the two cases below are left to it.
    /// </summary>
    protected override void ProcessPropertyChangedEvent(IPublisher publisher, string propertyName)
    {
        base.ProcessPropertyChangedEvent(publisher, propertyName);

        switch (propertyName)
        {
            case nameof(this.Table.ConstraintScope):
                this.EnqueuePropertyEvent(Meta.Table.ConstraintScope);
                break;

            case nameof(this.Table.RowsCount):
                this.EnqueuePropertyEvent(Meta.Table.RowsCount);
                break;
        }
    }

    protected override void OnEventProcessing(IPublisher publisher, ISubscriber subscriber, SubscriptionInfo info, Common.Subscriptions.Event anEvent)
    {
        base.OnEventProcessing(publisher, subscriber, info, anEvent);

        // Only OwnersTable table events are handled here; any other event stops after the base
        // processing.
        if (anEvent is not Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership.OwnersTable.TableEvent tableEvent)
            return;

        switch (tableEvent.Reason)
        {
            case Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership.OwnersTable.TableEventReason.SortOrderChanged:
            case Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership.OwnersTable.TableEventReason.FiltersChanged:
                this.ProcessRowsEvents(tableEvent);
                break;
            case Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership.OwnersTable.TableEventReason.Add:
                this.ProcessAddedRowsEvents(tableEvent);
                break;
            // An update can touch both columns and rows, so both helpers run; each one checks its
            // own changed flag and returns early if nothing changed.
            case Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership.OwnersTable.TableEventReason.Update:
                this.ProcessColumnsEvents(tableEvent);
                this.ProcessRowsEvents(tableEvent);
                break;
            case Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership.OwnersTable.TableEventReason.SetUniqueCellsValue:
            case Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership.OwnersTable.TableEventReason.ResetUniqueCellsValue:

                // For these two reasons the sender is cast to a TableColumn, so any other sender
                // type throws InvalidCastException.
                var column = (Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership.OwnersTable.TableColumn)tableEvent.Sender;
                var identifier = this.ObjectManager.ObjectIdMapper.GetFullMdmApiObjectIdentifier(column);
                var apiObjectIdentifier = this.ObjectManager.ApiObjectIdentifierConverter.CreateApiObjectIdentifier(identifier);

                var tableColumnImpl = this.ObjectManager.GetObjectImpl<TableColumnImpl>(apiObjectIdentifier);

                // For the reset reason the column is only resolved and nothing more happens. For
                // the set reason, the column's unique values collection is replaced with freshly
                // wrapped values and the event is forwarded to it, but only if that column
                // implementation and its collection already exist.
                if (tableEvent.Reason == Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership.OwnersTable.TableEventReason.SetUniqueCellsValue)
                    if (tableColumnImpl?.UniqueCellValuesCollectionImpl is not null)
                    {
                        tableColumnImpl.UniqueCellValuesCollectionImpl.SetCollection(column.UniqueCellValues.Select(item => this.ObjectManager.FullMdmFactory.CreateTableCellValue(item)));
                        tableColumnImpl.UniqueCellValuesCollectionImpl.OnProcessMessage(tableEvent);
                    }

                break;
        }
    }

    private void ProcessAddedRowsEvents(Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership.OwnersTable.TableEvent tableEvent)
    {
        this.UpdateRows(this.CreateFullMdmTableRows(tableEvent.AddedRows));
    }

    private IList<ITableRow> CreateFullMdmTableRows(IList<Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership.OwnersTable.ITableRow> tableRows)
    {
        return tableRows.Select(r => this.ObjectManager.FullMdmFactory.CreateTableRow(r)).ToList();
    }

    /// <summary>
    /// The rows collection is reset to all currently visible rows, then one Add event lists only
    /// addedRows. If no rows collection was ever created, or it can no longer be found, nothing is
    /// reported.
    /// </summary>
    internal void UpdateRows(IList<ITableRow> addedRows)
    {
        if (!this.TryGetRowsImpl(out var rowsImpl))
            return;

        rowsImpl.SetRows(this.CreateFullMdmTableRows(this.Table.WrapperTable.VisibleRows));
        ObjectManager.EnqueueEvent(new CollectionApiEvent(rowsImpl.Identifier, NotifyCollectionChangedActionEnum.Add, addedRows.Select(t => this.ObjectManager.GetApiObjectData(t)).ToArray(), Array.Empty<ApiObjectData>()));
    }

    public PropertyQualifierCollectionImpl GetDefaultColumnsPropertyQualifiersCollectionImpl(ApiObjectIdentifier collectionId)
    {
        var collectionImpl = this.ObjectManager.GetObjectImpl<PropertyQualifierCollectionImpl>(collectionId);
        if (collectionImpl is not null)
            return collectionImpl;

        // A null DefaultColumnsPropertyQualifiers becomes an empty list so the collection always
        // gets a non-null source. Unlike rows and columns, no identifier is stored, so table
        // events never refresh this collection.
        return new PropertyQualifierCollectionImpl(this.ObjectManager, this.ObjectManager.PropertiesModelRegistry, this, (object)this.Table.DefaultColumnsPropertyQualifiers ?? new List<IPropertyQualifier>(), collectionId);
    }

    public TableRowsCollectionImpl GetRowsCollectionImpl(ApiObjectIdentifier collectionId)
    {
        var collectionImpl = ObjectManager.GetObjectImpl<TableRowsCollectionImpl>(collectionId);
        if (collectionImpl is not null)
            return collectionImpl;

        // Recorded so TryGetRowsImpl can find this collection when table events arrive; only the
        // identifier of the most recently built collection is kept.
        this._rowsIdentifier = collectionId;
        return new TableRowsCollectionImpl(this.ObjectManager, this.ObjectManager.PropertiesModelRegistry, this, this.CreateFullMdmTableRows(this.Table.WrapperTable.VisibleRows), collectionId);
    }

    /// <summary>
    /// Returns false when no rows collection was ever built or when ObjectManager no longer returns
    /// one for the stored identifier.
    /// </summary>
    private bool TryGetRowsImpl(out TableRowsCollectionImpl collectionImpl)
    {
        if (_rowsIdentifier.IsEmpty)
        {
            collectionImpl = null;
            return false;
        }

        collectionImpl = ObjectManager.GetObjectImpl<TableRowsCollectionImpl>(_rowsIdentifier);
        return collectionImpl is not null;
    }

    private void ProcessColumnsEvents(Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership.OwnersTable.TableEvent tableEvent)
    {
        if (!tableEvent.IsColumnsChanged)
            return;

        if (!TryGetColumnsImpl(out var collectionImpl))
            return;

        // The columns are replaced as a whole with the table's current Columns, cast to the
        // wrapper model collection type.
        collectionImpl.SetColumns((Welletec.Polynom.Wrapper.Common.Extensions.Model.IModelCollection<ITableColumn>)this.Table.Columns);
    }

    private bool TryGetColumnsImpl(out TableColumnCollectionImpl collectionImpl)
    {
        if (_columnsIdentifier.IsEmpty)
        {
            collectionImpl = null;
            return false;
        }

        collectionImpl = ObjectManager.GetObjectImpl<TableColumnCollectionImpl>(_columnsIdentifier);
        return collectionImpl is not null;
    }

    public TableColumnCollectionImpl GetColumnCollectionImpl(ApiObjectIdentifier collectionId)
    {
        var collectionImpl = ObjectManager.GetObjectImpl<TableColumnCollectionImpl>(collectionId);
        if (collectionImpl is not null)
            return collectionImpl;

        this._columnsIdentifier = collectionId;
        return new TableColumnCollectionImpl(this.ObjectManager, this.ObjectManager.PropertiesModelRegistry, this, (Welletec.Polynom.Wrapper.Common.Extensions.Model.IModelCollection<ITableColumn>)this.Table.Columns, collectionId);
    }

    /// <summary>
    /// The rows are resynced from the visible rows first, then the collection-change event is
    /// forwarded, then cells and rows are refreshed. A null ChangedRows returns early even when
    /// ChangedCells is set, so cell events are skipped in that case.
    /// </summary>
    private void ProcessRowsEvents(Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership.OwnersTable.TableEvent tableEvent)
    {
        if (!tableEvent.IsRowsChanged)
            return;

        if (!TryGetRowsImpl(out var collectionImpl))
            return;

        collectionImpl.SetRows(this.CreateFullMdmTableRows(this.Table.WrapperTable.VisibleRows));

        if (tableEvent.IsRowsCollectionChanged)
            collectionImpl.OnProcessMessage(tableEvent);

        if (tableEvent.ChangedRows is null)
            return;

        if (tableEvent.ChangedCells is not null)
            foreach (var cell in tableEvent.ChangedCells)
            {
                var identifier = this.ObjectManager.ObjectIdMapper.GetFullMdmApiObjectIdentifier(cell);
                var apiObjectIdentifier = this.ObjectManager.ApiObjectIdentifierConverter.CreateApiObjectIdentifier(identifier);
                // Only cells that already have an implementation get a PropertyValue change event;
                // cells without one are skipped.
                this.ObjectManager.GetObjectImpl<TableCellImpl>(apiObjectIdentifier)?.EnqueuePropertyEvent(Meta.TableCell.PropertyValue);
            }

        foreach (var row in tableEvent.ChangedRows)
        {
            var rowIdentifier = this.ObjectManager.ObjectIdMapper.GetFullMdmApiObjectIdentifier(row);
            var apiRowObjectIdentifier = this.ObjectManager.ApiObjectIdentifierConverter.CreateApiObjectIdentifier(rowIdentifier);

            var impl = this.ObjectManager.GetObjectImpl<TableRowImpl>(apiRowObjectIdentifier);

            // The cells collection of each changed row, if it exists, is replaced from the row's
            // current Cells; rows without an implementation are skipped.
            if (impl is not null)
                this.ObjectManager.GetObjectImpl<TableCellCollectionImpl>(impl.CellsId)?.SetCells((Welletec.Polynom.Wrapper.Common.Extensions.Model.IModelCollection<ITableCell>)impl.TableRow.Cells);
        }
    }
}
