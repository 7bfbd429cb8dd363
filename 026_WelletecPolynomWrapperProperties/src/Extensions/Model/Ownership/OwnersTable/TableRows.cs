/*
 * Holds an owners table's rows in three forms: every row in insertion order, the visible subset in
 * display order, and an index from property owner to its row. Public members take a
 * ReaderWriterLockSlim, using a read lock for queries that return copies and a write lock for
 * changes. They delegate to private Inner helpers that assume the lock is already held, so those
 * helpers can call each other without taking it again. Rows are added or refreshed by owner.
 * Filtering rebuilds the visible list from all rows and sorting reorders it, and both fill in the
 * TableEvent they are given.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership.OwnersTable
{
    /// <inheritdoc />
    public class TableRows : ITableRows, ICloneable
    {
        #region Поля

        private readonly IPropertiesModelRegistry _registry;

        /// <summary>
        /// All rows in insertion order. Filtering walks this list, so the visible rows follow this
        /// order until a sort is applied.
        /// </summary>
        private readonly List<ITableRow> _rows = new ();
        /// <summary>
        /// Rows that passed the last filter, in their current display order.
        /// </summary>
        private readonly List<ITableRow> _visibleRows = new ();
        /// <summary>
        /// Finds the existing row for an owner, so each owner has a single row, and lets
        /// RemoveTableRow drop a row by its owner.
        /// </summary>
        private readonly Dictionary<IPropertyOwner, ITableRow> _innerTableRows = new ();

        private readonly ReaderWriterLockSlim _lockSlim = new ();

        #endregion

        #region Конструкторы

        public TableRows(ITableData tableData, IPropertiesModelRegistry registry)
        {
            _registry = registry;
            TableData = tableData;
        }

        /// <summary>
        /// Used by Clone. When the source is a TableRows, its three collections are copied under
        /// the source's read lock, so changing the list membership of either instance does not
        /// affect the other. The row objects themselves are shared. Any other source gives an empty
        /// instance with only TableData set.
        /// </summary>
        public TableRows(ITableRows rows)
        {
            TableData = rows.TableData;
            if (rows is TableRows tableRows)
            {
                var tableRowsData = tableRows.GetTableRowsData();

                _rows = tableRowsData.Rows;
                _visibleRows = tableRowsData.VisibleRows;
                _innerTableRows = tableRowsData.InnerTableRows;
            }
        }

        #endregion

        #region Свойства

        /// <inheritdoc />
        public ITableData TableData { get; }

        /// <inheritdoc />
        public List<ITableRow> Rows
        {
            get
            {
                _lockSlim.EnterReadLock();
                try
                {
                    // Returns a copy made under the read lock, so callers can enumerate it without
                    // holding the lock. VisibleRows and InnerTableRows below work the same way.
                    return new List<ITableRow>(_rows);
                }
                finally
                {
                    _lockSlim.ExitReadLock();
                }
            }
        }

        /// <inheritdoc />
        public IList<ITableRow> VisibleRows
        {
            get
            {
                _lockSlim.EnterReadLock();
                try
                {
                    return new List<ITableRow>(_visibleRows);
                }
                finally
                {
                    _lockSlim.ExitReadLock();
                }
            }
        }

        /// <inheritdoc />
        public Dictionary<IPropertyOwner, ITableRow> InnerTableRows
        {
            get
            {
                _lockSlim.EnterReadLock();
                try
                {
                    return new Dictionary<IPropertyOwner, ITableRow>(_innerTableRows);
                }
                finally
                {
                    _lockSlim.ExitReadLock();
                }
            }
        }

        /// <inheritdoc />
        public ITableRow this[IPropertyOwner owner]
        {
            get
            {
                _lockSlim.EnterReadLock();
                try
                {
                    // Gives null when the owner has no row.
                    return _innerTableRows.GetValueOrDefault(owner);
                }
                finally
                {
                    _lockSlim.ExitReadLock();
                }
            }
        }

        #endregion

        /// <inheritdoc />
        public object Clone()
        {
            return new TableRows(this);
        }

        /// <inheritdoc />
        public ITableRow AddTableRow(IPropertyOwner owner, IDictionary<IPropertyQualifier, IAssignedPropValue> rowAssignedPropValues,
            TableEvent tableEvent = null)
        {
            _lockSlim.EnterWriteLock();
            try
            {
                return InnerAddTableRow(owner, rowAssignedPropValues, tableEvent);
            }
            finally
            {
                _lockSlim.ExitWriteLock();
            }
        }

        /// <summary>
        /// A null owner returns null and changes nothing. An owner that already has a row keeps it:
        /// its assigned values are replaced and it is refreshed with the event. A new row is
        /// appended and indexed, then refreshed without the event. It joins the visible list right
        /// away only when there is no event. Otherwise it becomes visible through a later filter,
        /// which then lists it in AddedRows.
        /// </summary>
        private ITableRow InnerAddTableRow(IPropertyOwner owner, IDictionary<IPropertyQualifier, IAssignedPropValue> rowAssignedPropValues,
            TableEvent tableEvent = null)
        {
            if (owner == null)
            {
                return null;
            }

            if (_innerTableRows.TryGetValue(owner, out var tableRow))
            {
                tableRow.AssignedPropValues = rowAssignedPropValues;
                tableRow.Refresh(tableEvent);
                return tableRow;
            }

            tableRow = new TableRow(this, owner, rowAssignedPropValues, _registry);
            _rows.Add(tableRow);
            _innerTableRows.Add(owner, tableRow);
            tableRow.Refresh(null);

            if (tableEvent == null)
            {
                _visibleRows.Add(tableRow);
            }

            return tableRow;
        }

        /// <summary>
        /// Takes the row out of all three collections. The caller must already hold the write lock.
        /// </summary>
        private void RemoveTableRow(ITableRow tableRow)
        {
            _rows.Remove(tableRow);
            _visibleRows.Remove(tableRow);
            _innerTableRows.Remove(tableRow.Owner);
        }

        /// <inheritdoc />
        public void Sort(ITableColumn[] sortedColumns, TableEvent tableEvent)
        {
            _lockSlim.EnterWriteLock();
            try
            {
                // Passes a snapshot of the visible order so InnerSort can tell whether the sort
                // changed it.
                InnerSort(sortedColumns, _visibleRows.ToList(), tableEvent);
            }
            finally
            {
                _lockSlim.ExitWriteLock();
            }
        }

        private void InnerSort(ITableColumn[] sortedColumns, IEnumerable<ITableRow> oldRows, TableEvent tableEvent)
        {
            // OrderBy is a stable sort, so rows that the comparer ranks equal keep their previous
            // relative order.
            var sortedVisibleRows = _visibleRows
                .OrderBy(t => t, new TableRowComparer(sortedColumns))
                .ToList();

            _visibleRows.Clear();
            _visibleRows.AddRange(sortedVisibleRows);

            if (tableEvent == null)
            {
                return;
            }

            // Compares positions one by one. For example, old [A,B,C] sorted to [A,C,B] sets
            // IsOrderChanged to true.
            tableEvent.IsOrderChanged = !oldRows.SequenceEqual(_visibleRows);
        }

        #region Внутренние структуры

        private TableRowsData GetTableRowsData()
        {
            _lockSlim.EnterReadLock();
            try
            {
                return new TableRowsData
                {
                    Rows = _rows.ToList(),
                    VisibleRows = _visibleRows.ToList(),
                    InnerTableRows = _innerTableRows.ToDictionary()
                };
            }
            finally
            {
                _lockSlim.ExitReadLock();
            }
        }

        #endregion

        /// <inheritdoc />
        public void Filter(ISet<ITableRow> oldVisibleRows, ITableColumn[] filteredColumns, ITableColumn[] sortedColumns, TableEvent tableEvent)
        {
            _lockSlim.EnterWriteLock();
            try
            {
                InnerFilter(oldVisibleRows, filteredColumns, sortedColumns, tableEvent);
            }
            finally
            {
                _lockSlim.ExitWriteLock();
            }
        }

        private void InnerFilter(ISet<ITableRow> oldVisibleRows, ITableColumn[] filteredColumns, ITableColumn[] sortedColumns, TableEvent tableEvent)
        {
            // When the caller supplies no old set, the current visible rows are captured before
            // they are cleared, but only if an event has to be filled in.
            if (oldVisibleRows == null &&
                tableEvent != null)
            {
                oldVisibleRows = new HashSet<ITableRow>(_visibleRows);
            }

            var comparer = new TableCellValueEqualityComparer();

            _visibleRows.Clear();
            foreach (var row in _rows)
            {
                // A row stays visible only if, for every filtered column, its cell value equals
                // that column's filter value under TableCellValueEqualityComparer. With no
                // filtered columns, All is true and every row is visible.
                var isFiltered = filteredColumns.All(filteredColumn =>
                    comparer.Equals(row[filteredColumn].CellValue, filteredColumn.FilterCellValue));
                if (isFiltered)
                {
                    _visibleRows.Add(row);
                }
            }

            // The rebuilt list is in _rows order, so the earlier sort is lost unless sort columns
            // are passed.
            if (sortedColumns != null)
            {
                InnerSort(sortedColumns, oldVisibleRows, tableEvent);
            }

            if (tableEvent == null)
            {
                return;
            }

            var newVisibleRows = new HashSet<ITableRow>(_visibleRows);

            // Set differences against the old visible set. For example, old {A,B} and new {B,C}
            // give AddedRows [C] and RemovedRows [A]. A row that stayed visible but moved appears
            // in neither.
            tableEvent.AddedRows = newVisibleRows.Except(oldVisibleRows).ToArray();
            tableEvent.RemovedRows = oldVisibleRows.Except(newVisibleRows).ToArray();
        }

        /// <inheritdoc />
        public HashSet<ITableCellValue> GetUniqueProperties(ITableColumn column)
        {
            _lockSlim.EnterReadLock();
            try
            {
                // Gathers the distinct cell values of the visible rows for the column and skips
                // rows that have no cell for it. The returned set has no defined order.
                var values = new HashSet<ITableCellValue>(new TableCellValueEqualityComparer());

                foreach (var visibleRow in _visibleRows)
                {
                    var tableCell = visibleRow[column];
                    if (tableCell == null)
                    {
                        continue;
                    }

                    values.Add(tableCell.CellValue);
                }

                return values;
            }
            finally
            {
                _lockSlim.ExitReadLock();
            }
        }

        /// <inheritdoc />
        public void UpdateRows(ISet<IPropertyOwner> changedOwners, ITableColumn[] sortedColumns, ITableColumn[] filteredColumns,
            ISet<IPropertyOwner> allowedOwners, TableEvent tableEvent, Dictionary<IPropertyValueOwnerData, Tuple<IPropertyOwner, Dictionary<IPropertyQualifier, IAssignedPropValue>>> rowsConcretePropValues)
        {
            _lockSlim.EnterWriteLock();

            try
            {
                // Captured before any change, so the filter below reports additions and removals
                // relative to the state before this update.
                var oldVisibleRows = new HashSet<ITableRow>(_visibleRows);

                foreach (var changedOwner in changedOwners)
                {
                    // An owner whose Data has no entry in the map is left as it is. Otherwise its
                    // row is created or refreshed from the tuple's owner and values.
                    if (rowsConcretePropValues.TryGetValue(changedOwner.Data, out var concPropValues))
                    {
                        InnerAddTableRow(concPropValues.Item1, concPropValues.Item2, tableEvent);
                    }
                }

                // Iterates a copy because RemoveTableRow changes _rows. Each row whose owner is
                // not in allowedOwners is removed.
                foreach (var tableRow in _rows.ToList().Where(tableRow => !allowedOwners.Contains(tableRow.Owner)))
                {
                    RemoveTableRow(tableRow);
                }

                InnerFilter(oldVisibleRows, filteredColumns, sortedColumns, tableEvent);
                // Passes no event, so the IsOrderChanged value that the filter's sort may have set
                // is kept.
                InnerSort(sortedColumns, _visibleRows.ToList(), null);
            }
            finally
            {
                _lockSlim.ExitWriteLock();
            }
        }

        /// <inheritdoc />
        public void Clear()
        {
            _lockSlim.EnterWriteLock();

            try
            {
                _rows.Clear();
                _visibleRows.Clear();
                _innerTableRows.Clear();
            }
            finally
            {
                _lockSlim.ExitWriteLock();
            }
        }

        /// <inheritdoc />
        public void TransformRows(IList<ITableColumn> removedColumns, Dictionary<IPropertyValueOwnerData, Tuple<IPropertyOwner, Dictionary<IPropertyQualifier, IAssignedPropValue>>> assignedPropValues,
            TableEvent tableEvent)
        {
            // The write lock is held because row values are changed.
            _lockSlim.EnterWriteLock();

            try
            {
                foreach (var tableRow in _rows)
                {
                    var ownerAssignedPropValues = tableRow.AssignedPropValues;

                    // Contextual values for the row's owner are added first and removed columns'
                    // qualifiers are deleted after. A qualifier that is both supplied and removed
                    // therefore ends up absent.
                    if (assignedPropValues.TryGetValue(tableRow.Owner.Data, out var ownerPropValues))
                    {
                        var contextualPropValues = ownerPropValues.Item2;
                        foreach (var (key, value) in contextualPropValues)
                        {
                            ownerAssignedPropValues.Add(key, value);
                        }
                    }

                    foreach (var removedColumn in removedColumns)
                    {
                        ownerAssignedPropValues.Remove(removedColumn.PropertyQualifier);
                    }

                    // Each row is refreshed with the event whether or not its values changed.
                    tableRow.Refresh(tableEvent);
                }
            }
            finally
            {
                _lockSlim.ExitWriteLock();
            }
        }
    }

    /// <summary>
    /// Holds copies of the three row collections as they pass from GetTableRowsData to the copy
    /// constructor.
    /// </summary>
    public class TableRowsData
    {
        public List<ITableRow> Rows { get; set; } = new ();

        public List<ITableRow> VisibleRows { get; set; } = new ();

        public Dictionary<IPropertyOwner, ITableRow> InnerTableRows { get; set; } = new ();
    }

}
