/*
 * Bundles the columns, rows and cell cache of one table and forwards sorting, filtering and update
 * requests to the row collection. The sorted and filtered column sets are recomputed from column
 * state on every access rather than stored, so each call sees the latest OrderType and
 * FilterCellValue settings. Rows read the current column list when they refresh their cells, and
 * the cell cache is shared by every row of the table.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Contracts;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership.OwnerProperties;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership.OwnersTable.ColumnSource;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Scopes;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership.OwnersTable
{
	public class TableData : ITableData
	{
		public ITable Table { get; }

		public ICheckProtectionCallback CheckProtectionCallback => Table.CheckProtectionCallback;

		public ITableColumns Columns { get; }

		public ITableRows Rows { get; }

		/// <summary>
		/// Keeps the columns' list order, so the earliest sorted column in the list is the first
		/// key TableRowComparer checks.
		/// </summary>
		public ITableColumn[] SortedColumns => (from t in Columns.Columns
			where t.OrderType != OrderType.None
			select t).ToArray();

		/// <summary>
		/// Any column with a non-null filter value is included, matching TableColumn.IsFiltered.
		/// </summary>
		public ITableColumn[] FilteredColumns => (from t in Columns.Columns
			where t.FilterCellValue != null
			select t).ToArray();

		public ITableCells Cells { get; }

		public IPropertyOwnerScope ConstraintSet => Table.ConstraintScope;

		public TableData(ITable table, IPropertiesModelRegistry registry)
		{
			Table = table;
			Columns = new TableColumns(this, registry);
			Rows = new TableRows(this, registry);
			// Cells are keyed by row and column and created on demand as rows refresh.
			Cells = new TableCells(table, registry);
		}

		public ITableRow AddTableRow(IPropertyOwner owner, IDictionary<IPropertyQualifier, IAssignedPropValue> rowAssignedPropValues)
		{
			// No table event is passed, so nothing about this addition is recorded on an event.
			return Rows.AddTableRow(owner, rowAssignedPropValues, null);
		}

		public void ApplySort(TableEvent tableEvent)
		{
			Rows.Sort(SortedColumns, tableEvent);
		}

		public void ApplyFilters(TableEvent tableEvent)
		{
			Rows.Filter(null, FilteredColumns, SortedColumns, tableEvent);
		}

		public void UpdateRows(ISet<IPropertyOwner> changedOwners, ISet<IPropertyOwner> allowedOwners, TableEvent tableEvent, Dictionary<IPropertyValueOwnerData, Tuple<IPropertyOwner, Dictionary<IPropertyQualifier, IAssignedPropValue>>> rowsConcretePropValues)
		{
			// The sorted and filtered sets are computed once here and passed down together with
			// the event and the concrete values per row.
			Rows.UpdateRows(changedOwners, SortedColumns, FilteredColumns, allowedOwners, tableEvent, rowsConcretePropValues);
		}

		public void UpdateColumns(IList<TableColumnDef> tableColumnDefs, TableEvent tableEvent)
		{
			Columns.UpdateColumns(tableColumnDefs, tableEvent);
		}

		public void TransformRows(IList<ITableColumn> removedColumns, Dictionary<IPropertyValueOwnerData, Tuple<IPropertyOwner, Dictionary<IPropertyQualifier, IAssignedPropValue>>> assignedPropValues, TableEvent tableEvent)
		{
			Rows.TransformRows(removedColumns, assignedPropValues, tableEvent);
		}
	}
}
