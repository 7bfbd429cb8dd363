/*
 * Keeps a table whose rows are property owners taken from a row source and whose columns come from
 * a column source, with the row and column storage held in TableData. Refresh runs under a lock.
 * It rebuilds the columns and then the rows, fetches assigned property values through the
 * ownership registry, and subscribes to those values so later edits can be noticed.
 * Property-change events do not rebuild anything: they only queue the affected owner in
 * _changedOwners, and the next RefreshRows re-reads values for the queued owners. Sorting,
 * filtering, refreshing and the private event emission do nothing until Initialized is set to
 * true.
 */
using System;
using System.Linq;
using Welletec.Polynom.Engine.Core.Entity;
using Welletec.Polynom.Engine.DataLayer;
using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Members;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Concepts;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership.OwnersTable.ColumnSource;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership.OwnersTable.RowSource;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.PropertyDefinitions;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Scopes;
using Welletec.Polynom.Common.Subscriptions;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership.OwnersTable
{
    using System.Collections.Generic;

    public class Table : ITable
    {


        public Table(IPropertiesModelRegistry registry,
            ISubscriptionsManager subscriptionsManager,
            IOwnersTableRowSource rowSource,
            IOwnersTableColumnSource columnSource,
            ICheckProtectionCallback checkProtectionCallback)
        {
            RowSource = rowSource;
            ColumnSource = columnSource;
            Registry = registry;

             // The object id comes from the registry's generator, keyed by the class name, and
             // supplies both TypeId and ObjectId.
             var identifier = Registry.CommonModelRegistry.ObjectIdGenerator.GenerateObjectId(nameof(Table));
            TypeId = identifier.TypeId;
            ObjectId = identifier.Id;

            CheckProtectionCallback = checkProtectionCallback;
            SubscriptionsManager = subscriptionsManager;
            DefaultColumnsPropertyQualifiers = columnSource.DefaultColumnsPropertyQualifiersMember;
            // TableData receives this table, and InitializeColumns at the end of the constructor
            // depends on it already existing.
            _data = new TableData(this, Registry);

            DenominationAndDescriptionConcept = Registry.ConceptsPackageRegistry.NameAndDescriptionConcept;
            DenominationPropertyDefinition = Registry.PropertyDefinitionsPackageRegistry.NamePropDef;

            // The table's own EventProcessing is an empty handler; property-value notifications
            // reach this class through _propertiesEventHandler instead.
            EventProcessing = OnEventProcessing;

            // Events from every publisher added in Resubscribe are routed to
            // OnPropertiesEventProcessing with AboveNormal priority.
            _propertiesEventHandler = new(SubscriptionsManager,
                new(SubscriptionPriority.AboveNormal),
                OnPropertiesEventProcessing);

            // Columns are built here with a null event, so this initial population records no
            // change.
            InitializeColumns();
        }

        public IOwnersTableColumnSource ColumnSource { get; }

        public IOwnersTableRowSource RowSource { get; }

        public bool CanEmit { get; set; } = true;

        public const int DefaultRowChunkSize = 1000;

        private readonly TableData _data;
        private readonly MemberEventHandler _propertiesEventHandler;
        private IPropertyOwnerScope _constraintScope;
        /// <summary>
        /// Owners whose values changed since the last RefreshRows. The set also serves as the lock
        /// object shared by the event handler and RefreshRows.
        /// </summary>
        private readonly HashSet<IPropertyOwner> _changedOwners = new();
        /// <summary>
        /// Makes whole Refresh passes run one at a time.
        /// </summary>
        private readonly object _locker = new();
        private bool _initialized;

        public IPropertyOwnerScope ConstraintScope
        {
            set
            {
                // The filters are reapplied at once, but ApplyFilters returns early while the
                // table is not initialized.
                _constraintScope = value; ApplyFilters();
            }
            get => _constraintScope;
        }
        public IPropertiesModelRegistry Registry { get; }
        public ICheckProtectionCallback CheckProtectionCallback { get; }
        public ITableColumns TableColumns => _data.Columns;
        public List<ITableColumn> Columns => TableColumns.Columns;
        public ITableRows TableRows => _data.Rows;
        public List<ITableRow> Rows => TableRows.Rows;
        public IList<ITableRow> VisibleRows => _data.Rows.VisibleRows;
        /// <summary>
        /// Before initialization no filters have been applied, so the count comes from the row
        /// source's items rather than from the visible rows.
        /// </summary>
        public int RowsCount => _initialized ? VisibleRows.Count : RowSource.Items.Count;
        public IModelCollection<IPropertyQualifier> DefaultColumnsPropertyQualifiers { get; }
        /// <summary>
        /// These three maps lead from a subscribed publisher back to its owner, so that an event
        /// can queue the right owner. A collection keeps the first owner registered for it, because
        /// TryAdd is used.
        /// </summary>
        private readonly Dictionary<IModelCollection<IContractPropValue>, IPropertyOwner> _subscribedOwnersByConceptPropValueCollections = [];
        private readonly Dictionary<IModelCollection<IDirectPropValue>, IPropertyOwner> _subscribedOwnersByDirectPropValueCollections = [];
        private readonly Dictionary<IDirectPropValue, IPropertyOwner> _subscribedOwnersByDirectPropValues = [];
        public bool Initialized
        {
            get => _initialized;
            set
            {
                // Setting false only stores the flag. Setting true applies filters with a null
                // event, so no filter event is emitted, and then recomputes unique column values,
                // which may emit UniqueObjectsChanged because the flag is already set.
                _initialized = value;
                if (!_initialized)
                {
                    return;
                }

                _data.ApplyFilters(null);
                UpdateColumnUniqueProperties();
            }
        }
        public IConcept DenominationAndDescriptionConcept { get; }
        public IPropertyDefinition DenominationPropertyDefinition { get; }
        public IList<IConcept> PredefinedConcepts => RowSource.PredefinedConcepts;
        public bool WriteAccess => false;

        public int ObjectId { get; }
        public short TypeId { get; }

        public IEnumerable<ISubscriber> Subscribers { get; set; }

        public void EmitEvent(Event anEvent)
        {
            SubscriptionsManager.EmitEvent(this, anEvent);
        }
        public ISubscriptionsManager SubscriptionsManager { get; }
        public EventProcessing EventProcessing { get; }

        public IReadOnlyCollection<IPublisher> Publishers { get; set; }

        

        /// <summary>
        /// An owner is allowed only if it is non-null and alive. When a constraint scope is set,
        /// the owner is wrapped in a one-item scope array and must also be returned by Contains.
        /// The cache argument lets repeated checks within one pass share scope work.
        /// </summary>
        public bool IsAllowedOwner(IPropertyOwner owner, ScopeTemporaryCacheInformation scopeTemporaryCacheInformation)
        {
            return owner != null &&
                   owner.IsAlive &&
                   (ConstraintScope == null ||
                    ConstraintScope.Contains(new[] { new PropertyOwnerScopeItem(owner, Registry.CommonModelRegistry.ObjectIdGenerator) }, scopeTemporaryCacheInformation).Any());

        }

        public ITableRow AddTableRow(
            IPropertyOwner owner,
            IDictionary<IPropertyQualifier, IAssignedPropValue> rowAssignedPropValues,
            ScopeTemporaryCacheInformation scopeTemporaryCacheInformation)
        {
            // An owner that is not allowed yields null and no row.
            if (!IsAllowedOwner(owner, scopeTemporaryCacheInformation))
            {
                return null;
            }

            return _data.AddTableRow(owner, rowAssignedPropValues);
        }

        public void ApplySort()
        {
            if (!_initialized)
            {
                return;
            }

            // The event goes into TableData first so it can record what changed, and is then
            // emitted.
            var tableEvent = new TableEvent(TableEventReason.SortOrderChanged, this);
            _data.ApplySort(tableEvent);
            EmitEvent(tableEvent);

        }
        public void ApplyFilters()
        {
            if (!_initialized)
            {
                return;
            }

            var tableEvent = new TableEvent(TableEventReason.FiltersChanged, this);
            _data.ApplyFilters(tableEvent);
            EmitEvent(tableEvent);
            // A filter change can alter which values are visible, so unique column values are
            // recomputed after the filter event.
            UpdateColumnUniqueProperties();
        }

        private void UpdateColumnUniqueProperties()
        {
            // Each column with unique properties gets its own TableUniqueValuesEvent, and
            // UniqueObjectsChanged is emitted, with the column as its source, only for columns
            // whose values actually changed.
            var uniqueColumns = _data.Columns.Columns.Where(t => t.HasUniqueProperties);
            foreach (var column in uniqueColumns)
            {
                var uniqueValuesEvent = new TableUniqueValuesEvent();
                column.UpdateUniqueProperties(uniqueValuesEvent);
                if (!uniqueValuesEvent.IsChanged) continue;

                EmitEvent(new TableEvent(TableEventReason.UniqueObjectsChanged, column));
            }
        }

        private void RefreshRows(TableEvent tableEvent)
        {
            // One cache is used for every IsAllowedOwner call in this pass.
            var scopesCache = new ScopeTemporaryCacheInformation();

            HashSet<IPropertyOwner> newOwners;
            // The queue is copied and cleared under its lock, so owners queued by events during
            // the rest of the pass are kept for the next pass.
            lock (_changedOwners)
            {
                newOwners = [.. _changedOwners.Where(owner => IsAllowedOwner(owner, scopesCache))];
                _changedOwners.Clear();
            }

            var owners = new HashSet<IPropertyOwner>(RowSource.Items.Where(owner => IsAllowedOwner(owner, scopesCache)));
            var currentRowsOwners = _data.Rows.InnerTableRows.Keys.Where(owner => IsAllowedOwner(owner, scopesCache));
            // newOwners becomes the changed owners that are still allowed source items, plus
            // allowed source items that have no row yet. For example, with source {A,B,C}, rows
            // {A,B} and changed {B,D}, the intersection leaves {B} and the union adds C, giving
            // {B,C}.
            newOwners.IntersectWith(owners);
            newOwners.UnionWith(owners.Except(currentRowsOwners));

            // Values are fetched only for the new or changed owners, for every current column
            // qualifier. UpdateRows still receives the full allowed owner set.
            var assignedPropValues = Registry.OwnershipPackageRegistry.SafeGetAssignedPropValues(
                newOwners,
                TableColumns.PropertyQualifiers,
                scopesCache,
                CheckProtectionCallback);

            _data.UpdateRows(newOwners, owners, tableEvent, assignedPropValues);

            // Subscribing to the freshly fetched values lets later edits to them queue their
            // owners.
            Resubscribe(assignedPropValues);
        }


        private void RefreshColumns(TableEvent tableEvent)
        {
            // UpdateColumns records added and removed columns on the event, and IsColumnsChanged
            // reflects that.
            _data.UpdateColumns(ColumnSource.TableColumns, tableEvent);

            if (!tableEvent.IsColumnsChanged)
            {
                return;
            }

            var scopesCache = new ScopeTemporaryCacheInformation();

            // Only owners that already have rows are considered, and values are fetched only for
            // the added columns. TransformRows then drops the removed columns and fills in the
            // added ones.
            var owners = _data.Rows.InnerTableRows.Keys.Where(owner => IsAllowedOwner(owner, scopesCache));

            var assignedPropValues = Registry.OwnershipPackageRegistry.SafeGetAssignedPropValues(
                owners,
                tableEvent.AddedColumns.Select(t => t.PropertyQualifier),
                scopesCache,
                CheckProtectionCallback);

            _data.TransformRows(tableEvent.RemovedColumns, assignedPropValues, tableEvent);

            Resubscribe(assignedPropValues);

        }

        public void InitializeColumns()
        {
            _data.UpdateColumns(ColumnSource.TableColumns, null);
        }

        public void Refresh()
        {
            if (!_initialized)
            {
                return;
            }

            lock (_locker)
            {
                var tableEvent = new TableEvent(TableEventReason.Reset, this);

                // Columns are refreshed before rows, so that RefreshRows fetches values for the
                // updated set of column qualifiers.
                RefreshColumns(tableEvent);
                RefreshRows(tableEvent);

                // When neither columns, the row collection nor any row changed, nothing is emitted
                // and unique values are not recomputed.
                if (!tableEvent.IsColumnsChanged &&
                    !tableEvent.IsRowsCollectionChanged &&
                    !tableEvent.IsRowsChanged)
                {
                    return;
                }

                UpdateColumnUniqueProperties();
                EmitEvent(tableEvent);
            }
        }

        /// <summary>
        /// Rebuilds the columns and empties the rows without emitting an event. It does not touch
        /// the subscription maps or the queued owners.
        /// </summary>
        public void Reset()
        {
            InitializeColumns();
            _data.Rows.Clear();
        }

        /// <summary>
        /// Calls in this class that pass a TableEvent resolve to this overload, which is silent
        /// until the table is initialized, unlike the public EmitEvent(Event).
        /// </summary>
        private void EmitEvent(TableEvent tableEvent)
        {
            if (!_initialized)
            {
                return;
            }

            SubscriptionsManager.EmitEvent(this, tableEvent);
        }

        public void Subscribe(List<Dictionary<IPropertyValueOwnerData, Tuple<IPropertyOwner, Dictionary<IPropertyQualifier, IAssignedPropValue>>>> assignedPropValueDatas)
        {
            // Owners from every dictionary are collected so that their contract and direct value
            // data can be fetched in two bulk calls, as stubs, before resubscribing.
            var owners = assignedPropValueDatas
                .SelectMany(x => x)
                .Select(x => x.Value.Item1)
                .ToList();

            var contractPropValueObjects = Registry.FetchManyEndRoleObjects(owners,
                IPropertyValueOwnerDataProxy.RoleContractPropValueData,
                DataObjectLoadType.Stub);

            var directPropValueObjects = Registry.FetchManyEndRoleObjects(owners,
                ICustomPropertyValueOwnerDataProxy.RoleDirectPropValueData,
                DataObjectLoadType.Stub);

            foreach (var assignedPropValueData in assignedPropValueDatas)
            {
                Resubscribe(assignedPropValueData);
            }

            // These calls keep the bulk-fetched results referenced until every Resubscribe call
            // has run.
            GC.KeepAlive(contractPropValueObjects);
            GC.KeepAlive(directPropValueObjects);

        }

        /// <summary>
        /// For each owner, its contract and direct value collections become publishers and are
        /// mapped back to that owner. Each assigned value then adds two member publishers, one for
        /// PropertyValue and one for MeasureUnit. All of these are finally added to the handler one
        /// by one.
        /// </summary>
        private void Resubscribe(Dictionary<IPropertyValueOwnerData, Tuple<IPropertyOwner, Dictionary<IPropertyQualifier, IAssignedPropValue>>> assignedPropValueData)
        {
            var publishers = new List<IPublisher>();

            var props = assignedPropValueData.Select(x => x.Value.Item1).ToList();

            foreach (var propOwner in props)
            {
                var contractPropValues = propOwner.ContractPropValueData;
                // The cast throws InvalidCastException for an owner that does not implement
                // IPropertyValueOwner.
                var directPropValues = ((IPropertyValueOwner)propOwner).DirectPropValueData;
                _subscribedOwnersByConceptPropValueCollections.TryAdd(contractPropValues, propOwner);
                _subscribedOwnersByDirectPropValueCollections.TryAdd(directPropValues, propOwner);

                publishers.Add(contractPropValues);
                publishers.Add(directPropValues);
            }


            foreach (var ownerValues in assignedPropValueData.Values)
            {
                foreach (var directPropValue in ownerValues.Item2.Values.OfType<IDirectPropValue>())
                {
                    // The indexer overwrites, so a direct value appearing again is mapped to the
                    // latest owner seen.
                    _subscribedOwnersByDirectPropValues[directPropValue] = ownerValues.Item1;
                }
            }

            foreach (var propValue in assignedPropValueData.Values.SelectMany(t => t.Item2.Values))
            {
                switch (propValue)
                {
                    case IContractPropValue propValueCon:
                        publishers.Add(new MemberProxy(propValueCon, nameof(propValueCon.PropertyValue)));
                        publishers.Add(new MemberProxy(propValueCon, nameof(propValueCon.MeasureUnit)));
                        break;
                    case IDirectPropValue propValueCon:
                        publishers.Add(new MemberProxy(propValueCon, nameof(propValueCon.PropertyValue)));
                        publishers.Add(new MemberProxy(propValueCon, nameof(propValueCon.MeasureUnit)));
                        break;
                    default:
                        // Any assigned value that is neither a contract nor a direct value stops
                        // the subscription with an exception, after the collection maps above have
                        // already been updated.
                        throw new ArgumentOutOfRangeException();
                }
            }

            foreach (var publisher in publishers)
            {
                _propertiesEventHandler.AddOnePublisher(publisher);
            }
        }

        public void UnSubscribe()
        {
            this.UnSubscribeAllPublishers();
        }

        public void OnEventProcessing(IPublisher publisher, ISubscriber subscriber, SubscriptionInfo info, Event anEvent)
        {
        }

        /// <summary>
        /// Only queues the owner tied to the publisher; nothing is refreshed until Refresh runs.
        /// Collections and direct values are resolved through the maps, while a contract value
        /// supplies its PropOwner directly. Publishers of any other type are ignored.
        /// </summary>
        public void OnPropertiesEventProcessing(IPublisher publisher, ISubscriber subscriber, SubscriptionInfo info, Event anEvent)
        {
            switch (publisher)
            {
                case IModelCollection<IContractPropValue> conceptPropValueCollection:
                    lock (_changedOwners)
                    {
                        if (_subscribedOwnersByConceptPropValueCollections.TryGetValue(conceptPropValueCollection, out var owner))
                        {
                            _changedOwners.Add(owner);
                        }
                    }
                    break;
                case IModelCollection<IDirectPropValue> directPropValueCollection:
                    lock (_changedOwners)
                    {
                        if (_subscribedOwnersByDirectPropValueCollections.TryGetValue(directPropValueCollection, out var owner))
                        {
                            _changedOwners.Add(owner);
                        }
                    }
                    break;
                case IContractPropValue conceptPropValue:
                    lock (_changedOwners)
                    {
                        _changedOwners.Add(conceptPropValue.PropOwner);
                    }
                    break;
                case IDirectPropValue directPropValue:
                    lock (_changedOwners)
                    {
                        if (_subscribedOwnersByDirectPropValues.TryGetValue(directPropValue, out var owner))
                        {
                            _changedOwners.Add(owner);
                        }
                    }
                    break;
                default:
                    return;
            }
        }

        public CoreObjectStorageType StorageType => CoreObjectStorageType.Persistent;
    }

}
