/*
 * Computes the distinct values of one column that remain possible under the other columns'
 * filters, sorted for display. UpdateUniqueValues clones the table's rows, filters the clone by
 * every filtered column except this one, gathers the distinct visible cell values and sorts them
 * with TableCellValueComparer. UniqueCellValues computes the list on the first read and returns
 * the cached list afterwards. Callers refresh the cache by calling UpdateUniqueValues.
 */
using System.Collections.Generic;
using System.Linq;
using Welletec.Polynom.Common.Subscriptions;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership.OwnersTable
{
    public class TableUniqueColumnValues : ITableUniqueColumnValues
    {
        private readonly TableColumn _column;

        private List<ITableCellValue> _uniqueOrderedValues;
        private HashSet<ITableCellValue> _uniqueValues;

        public TableUniqueColumnValues(TableColumn column)
        {
            _column = column;
        }

        public List<ITableCellValue> UniqueCellValues
        {
            get
            {
                if (!_column.IsComparable)
                {
                    // A column that is not comparable gets a new empty list on each read.
                    return new List<ITableCellValue>();
                }

                if (_uniqueOrderedValues != null)
                {
                    return _uniqueOrderedValues;
                }

                UpdateUniqueValues(null);
                return _uniqueOrderedValues;
            }
        }

        public void UpdateUniqueValues(TableUniqueValuesEvent valuesEvent)
        {
            if (!_column.Definition.Meta.IsComparable)
            {
                _uniqueOrderedValues ??= new List<ITableCellValue>();
                return;
            }

            var prevValues = _uniqueOrderedValues != null
                ? new HashSet<ITableCellValue>(_uniqueOrderedValues, new TableCellValueEqualityComparer())
                : new HashSet<ITableCellValue>(new TableCellValueEqualityComparer());

            var tableData = _column.TableData;

            // Leaving out this column keeps its own filter from narrowing its choices. For
            // example, if this column is filtered to X, other values that pass the remaining
            // filters still appear.
            var filteredColumns = tableData.FilteredColumns.Except(new[] { _column }).ToArray();

            // Filtering a clone changes only the clone's visible list and leaves the live table's
            // visible rows and their order untouched.
            var newRows = (TableRows)tableData.Rows.Clone();
            newRows.Filter(null, filteredColumns, null, null);

            _uniqueValues = newRows.GetUniqueProperties(_column);

            _uniqueOrderedValues = _uniqueValues.ToList();
            _uniqueOrderedValues.Sort(new TableCellValueComparer());

            if (valuesEvent == null)
            {
                return;
            }

            // Different counts mean the values changed. With equal counts, the values changed only
            // if some previous value is now missing. For example, {a,b} to {a,c} is changed, while
            // {a,b} to {b,a} is not.
            valuesEvent.IsChanged = prevValues.Count != _uniqueValues.Count;

            if (valuesEvent.IsChanged)
            {
                return;
            }

            prevValues.ExceptWith(_uniqueValues);

            valuesEvent.IsChanged = prevValues.Count > 0;
        }
    }

    public class TableUniqueValuesEvent : Event
    {
        public bool IsChanged { get; set; }
    }

}
