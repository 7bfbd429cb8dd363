/*
 * Builds a table of property values for the members under a concept appointer, as a long-running
 * operation that reports progress and can be aborted. The static Create wires a member row source,
 * a column source and a Table over one subscriptions manager, registers a TableImpl for the table
 * and returns the operation with that TableImpl as its result. Execute then loads assigned values
 * in batches, adds one row per owner and pushes row updates to the TableImpl after each batch.
 * When it completes it marks the table initialized and subscribes it to all loaded values; an
 * abort resets the table instead.
 */
namespace Welletec.Polynom.Api.Service.Implementations.Operations;

using System;
using System.Collections.Generic;
using System.Linq;
using Welletec.Polynom.Api.DataContract.Objects;
using Welletec.Polynom.Api.Metadata.Meta;
using Welletec.Polynom.Api.Service.Implementations.Interfaces;
using Welletec.Polynom.Api.Service.Implementations.Objects;
using Welletec.Polynom.Api.Service.Internal;
using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Engine.Common.Identificable;
using Welletec.Polynom.Engine.Extensions;
using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Presentation;
using Welletec.Polynom.Wrapper.Properties;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Concepts.Appointing;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership.OwnersTable;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership.OwnersTable.ColumnSource;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership.OwnersTable.RowSource;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Scopes;

internal class CreateTableAsyncOperationImpl : RealAsyncOperationImpl
{
    /// <summary>
    /// The table Execute fills; Create builds it over the same row source held in _rowSource, so
    /// rows and owners come from one source.
    /// </summary>
    private readonly Table _table;
    private readonly IOwnersTableRowSource _rowSource;

    public CreateTableAsyncOperationImpl(TableImpl tableImpl, Table table, IOwnersTableRowSource rowSource) :
        base(tableImpl.ObjectManager, Meta.CreateTableAsyncOperation, true, true, false)
    {
        // Result holds the TableImpl from construction on, so the caller gets the table's API
        // object before Execute runs; Execute casts it back.
        Result = tableImpl;
        _table = table;
        _rowSource = rowSource;
    }

    public override void Execute()
    {
        var tableImpl = (TableImpl)Result;

        var removeRows = new List<ITableRow>();
        // Only live owners are used, ordered by name; an owner that is not IAbleToHaveName, or has
        // a null name, sorts as an empty string and so comes first.
        var owners = _rowSource.Items.Where(t => t.IsAlive).OrderBy(
            t => (t as IAbleToHaveName)?.Name ?? string.Empty).ToList();
        var qualifiers = _table.TableColumns.PropertyQualifiers.ToList();
        // Current counts owners that got a row, so it reaches Max only when no abort happened.
        Max = owners.Count;
        Current = 0;
        // One lookup per batch is kept, so Subscribe at the end receives the values of every
        // batch.
        var valuesList =
            new List<Dictionary<IPropertyValueOwnerData, Tuple<IPropertyOwner, Dictionary<IPropertyQualifier, IAssignedPropValue>>>>();
        // A single cache is shared by all batch lookups and by every AddTableRow call.
        var temporaryCache = new ScopeTemporaryCacheInformation();
        // Batches of 1000: for example 2500 owners give value lookups for 1000, 1000 and 500
        // owners.
        foreach (var ownersPart in owners.SplitSequence(1_000))
        {
            var returnValues =
                ObjectManager.PropertiesModelRegistry.OwnershipPackageRegistry.GetAssignedPropValues(
                    ownersPart, qualifiers, temporaryCache, _table.CheckProtectionCallback);

            valuesList.Add(returnValues);
            foreach (var owner in ownersPart)
            {
                // Breaking here still falls through to the update below, so rows already collected
                // in this batch are sent before the outer loop stops.
                if (Aborted)
                {
                    break;
                }

                // An owner missing from the lookup still gets a row, built from an empty value
                // dictionary.
                if (!returnValues.TryGetValue(owner.Data, out var assignedValues))
                {
                    assignedValues = new Tuple<IPropertyOwner, Dictionary<IPropertyQualifier, IAssignedPropValue>>(
                        owner, []);
                }

                var newRow = _table.AddTableRow(owner, assignedValues.Item2, temporaryCache);
                // Only rows that end up among the visible rows are collected for an update.
                if (_table.TableRows.VisibleRows.Contains(newRow))
                {
                    removeRows.Add(_table.TableRows[owner]);
                }

                Current += 1;
            }

            // Updates are pushed once per batch, so the client sees rows as each batch finishes;
            // clearing keeps a row from being sent twice.
            if (removeRows.Count > 0)
            {
                tableImpl.UpdateRows(removeRows.Select(row => ObjectManager.FullMdmFactory.CreateTableRow(row)).ToList());
                removeRows.Clear();
            }

            if (Aborted)
            {
                break;
            }
        }

        if (removeRows.Count > 0)
        {
            tableImpl.UpdateRows(removeRows.Select(row => ObjectManager.FullMdmFactory.CreateTableRow(row)).ToList());
            removeRows.Clear();
        }

        // After an abort the table is reset, and it is neither marked initialized nor subscribed.
        if (Aborted)
        {
            _table.Reset();

            return;
        }

        _table.Initialized = true;
        _table.Subscribe(valuesList);
    }

    /// <summary>
    /// The request's first parameter identifies the table owner; the group lookup only chooses
    /// which label EnsureValid gets.
    /// </summary>
    public static void Create(SessionData sessionData, ApiObjectData objectData, SyncOverAsyncOperationImpl operationImpl)
    {
        var idParam = (ApiObjectData)objectData.Parameters[0];
        var objectManager = sessionData.ObjectManager;
        var groupImpl = objectManager.GetObjectImpl<BaseGroupImpl>(idParam);
        var impl = objectManager.GetObjectImpl<ITableOwnerImpl>(idParam);
        impl.EnsureValid(groupImpl != null ? "Группа" : "Таблица фабрики элементов");
        var conceptAppointer = impl.TableOwnerAppointer;
        // The member collection is passed on as a delegate, not evaluated here.
        var getCollectionFunc = impl.Items;
        CreateTableAsyncOperation(operationImpl, conceptAppointer.GetWrapper<Welletec.Polynom.Wrapper.Properties.Extensions.Model.Concepts.Appointing.IConceptAppointer>(), getCollectionFunc);
    }

    public static bool CreateTableAsyncOperation(SyncOverAsyncOperationImpl operationImpl,
        IConceptAppointer conceptAppointer,
        Func<IModelCollection<IModelObject>> getCollectionFunc, TableOptions options = default)
    {
        // Returns whatever ReturnResult reports for the new operation's data.
        return operationImpl.ReturnResult(Create(operationImpl.ObjectManager, conceptAppointer, getCollectionFunc, options).GetData());
    }

    /// <summary>
    /// The operation building the table of the appointer's members, over the table's API object.
    /// </summary>
    public static CreateTableAsyncOperationImpl Create(ObjectManager objectManager, IConceptAppointer conceptAppointer,
        Func<IModelCollection<IModelObject>> getCollectionFunc, TableOptions options = default)
    {
        ISubscriptionsManager mgr = objectManager.ObjectSpace.SubscriptionsManager;
        // The row source, column source and table all share this subscriptions manager.
        IOwnersTableRowSource rowSource = new OwnersTableMemberRowSource(mgr, conceptAppointer, getCollectionFunc);

        IOwnersTableColumnSource columnSource = new OwnersTableBaseGroupColumnSource(mgr, conceptAppointer, null, options);

        var table = new Table(objectManager.PropertiesModelRegistry, mgr, rowSource, columnSource,
            objectManager);

        // The TableImpl registered for the new table becomes the operation's Result.
        return new CreateTableAsyncOperationImpl(objectManager.EnsureObjectImpl<TableImpl>(table,
                objectManager.FullMdmFactory.Create(table)), table, rowSource);
    }
}
