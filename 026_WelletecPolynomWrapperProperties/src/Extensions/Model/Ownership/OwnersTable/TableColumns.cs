/*
 * Holds the ordered list of columns for one table's data and rebuilds it from column definitions.
 * UpdateColumns snapshots the current list through Clone and clears it. For each definition it
 * then reuses a snapshot column whose qualifier matches, or creates a new one, and renumbers the
 * indexes in definition order. When an event is supplied, it records whether the collection
 * changed and which columns were added or removed relative to the snapshot.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Events;
using Welletec.Polynom.Wrapper.Measurements.Extensions.Model;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Contracts;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership.OwnersTable.ColumnSource;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.PropertyDefinitions;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership.OwnersTable
{
	public class TableColumns : ITableColumns, ICloneable
	{
		private readonly IPropertiesModelRegistry _registry;

		private readonly List<ITableColumn> _columns = new List<ITableColumn>();

		public List<ITableColumn> Columns => _columns;

		public IEnumerable<IPropertyQualifier> PropertyQualifiers
		{
			get
			{
				return (from t in _columns
					select t.PropertyQualifier).ToList();
			}
		}

		public ITableData TableData { get; }

		/// <summary>
		/// Matches with object.Equals and returns the first hit, or null when no column uses the
		/// qualifier.
		/// </summary>
		public ITableColumn this[IPropertyQualifier propertyQualifier] => _columns.FirstOrDefault((ITableColumn t) => object.Equals(t.PropertyQualifier, propertyQualifier));

		public ITableColumn this[int index] => _columns[index];

		public TableColumns(ITableData tableData, IPropertiesModelRegistry registry)
		{
			_registry = registry;
			TableData = tableData;
		}

		protected TableColumns(ITableData tableData, ITableColumns other)
		{
			TableData = tableData;
			// The copy shares the column objects but owns a separate list, so clearing this
			// collection leaves the clone's list intact; the clone's registry stays null.
			_columns = new List<ITableColumn>(other.Columns);
		}

		public object Clone()
		{
			return new TableColumns(TableData, this);
		}

		public ITableColumn CreateColumn(TableColumnDef tableColumnDef)
		{
			IPropertyQualifier propertyQualifier = tableColumnDef.PropertyQualifier;
			string name;
			TableColumn result;
			if (propertyQualifier is IContractPropertySource contractPropertySource)
			{
				name = contractPropertySource.DisplayName;
				result = new TableColumn(this, name, contractPropertySource, _registry);
			}
			else
			{
				// Any qualifier that is not a contract property source is cast to a property
				// definition; a qualifier of another type throws InvalidCastException here.
				IPropertyDefinition propertyDefinition = (IPropertyDefinition)propertyQualifier;
				name = propertyDefinition.Name;
				result = new TableColumn(this, name, propertyDefinition, _registry);
			}
			return result;
		}

		public bool AddColumn(TableColumnDef tableColumnDef, ITableColumn column)
		{
			// Units are compared by reference. When they differ, the column takes the definition's
			// unit, which also rebuilds its filter value, and an object-changed event is emitted.
			bool unitChanged = column.MeasureUnit != tableColumnDef.MeasureUnit;
			if (unitChanged)
			{
				column.MeasureUnit = tableColumnDef.MeasureUnit;
				((IPublisher)column).EmitEvent(new ObjectChangedEvent(column));
			}
			_columns.Add(column);
			return unitChanged;
		}

		public void UpdateColumns(IList<TableColumnDef> tableColumnDefs, TableEvent tableEvent)
		{
			TableColumns tableColumns = (TableColumns)Clone();
			_columns.Clear();
			bool columnsChanged = false;
			foreach (TableColumnDef tableColumnDef in tableColumnDefs)
			{
				// Reusing the snapshot column keeps its sort order, filter and identity across
				// updates.
				ITableColumn column = tableColumns[tableColumnDef.PropertyQualifier] ?? CreateColumn(tableColumnDef);
				if (AddColumn(tableColumnDef, column))
				{
					columnsChanged = true;
				}
				// The index is the position just added, so the order of the definition list sets
				// ColumnIndex, which rows use to index their cell arrays.
				column.ColumnIndex = _columns.Count - 1;
			}
			// Without an event the list is still rebuilt, but no change detection runs.
			if (tableEvent == null)
			{
				return;
			}
			if (!columnsChanged)
			{
				// If no unit changed, a different count or a different order or identity of
				// columns still marks the collection as changed; swapping two columns keeps the
				// count but fails SequenceEqual.
				columnsChanged = tableColumns.Columns.Count != _columns.Count;
			}
			if (!columnsChanged)
			{
				columnsChanged = !_columns.SequenceEqual(tableColumns.Columns);
			}
			tableEvent.IsColumnsCollectionChanged = columnsChanged;
			if (tableEvent.IsColumnsCollectionChanged)
			{
				// Added and removed columns are found by reference against the snapshot, so a
				// reused column appears in neither list.
				tableEvent.AddedColumns = (from column in _columns
					where !tableColumns.Columns.Contains(column)
					select column).ToList();
				tableEvent.RemovedColumns = (from oldColumn in tableColumns.Columns
					where !_columns.Contains(oldColumn)
					select oldColumn).ToList();
			}
		}

		public void Clear()
		{
			_columns.Clear();
		}
	}
}
