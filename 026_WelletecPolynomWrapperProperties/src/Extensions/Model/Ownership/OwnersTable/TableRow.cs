/*
 * Represents one owner's row in the table, holding the property values assigned to it and an array
 * of cells aligned with the current column order. Refresh rebuilds that array from the table's
 * columns, taking each cell from the shared cell cache. It pushes the matching assigned value and
 * column unit into each cell, then adds the row to the event's changed rows when anything changed.
 */
using System.Linq;
using System.Collections.Generic;
using Welletec.Polynom.Common.Extensions;
using Welletec.Polynom.Engine.Common.Interfaces;
using Welletec.Polynom.Engine.Core.Entity;
using Welletec.Polynom.Wrapper.Common.Extensions.Model;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership.OwnersTable
{
	public class TableRow : ITableRow, IStoreable, IIdentificable
	{
		private readonly ITableRows _tableRows;

        public IPropertyOwner Owner { get; }

        public ITableCell[] Cells { get; private set; }

        public IDictionary<IPropertyQualifier, IAssignedPropValue> AssignedPropValues { get; set; }

        public ITableCell this[ITableColumn tableColumn]
        {
            get
            {
                if (Cells == null)
                {
                    return null;
                }
                // Cells is indexed by ColumnIndex, so the row must have been refreshed since the
                // columns were last renumbered.
                return Cells[tableColumn.ColumnIndex];
            }
        }

        public int ObjectId { get; }

        public short TypeId { get; }

        public TableRow(ITableRows tableRows, IPropertyOwner displayOwner, IDictionary<IPropertyQualifier, IAssignedPropValue> assignedPropValues, IPropertiesModelRegistry registry)
		{
			SimpleIdentifier simpleIdentifier = registry.CommonModelRegistry.ObjectIdGenerator.GenerateObjectId("TableRow");
			TypeId = simpleIdentifier.TypeId;
			ObjectId = simpleIdentifier.Id;
			_tableRows = tableRows;
			AssignedPropValues = assignedPropValues;
			Owner = displayOwner;
		}

		public void Refresh(TableEvent tableEvent)
		{
			ITableData tableData = _tableRows.TableData;
			List<ITableColumn> columns = tableData.Columns.Columns;
			// A new array is built rather than filled in place, so the old one stays available for
			// the comparison below.
			ITableCell[] newCells = new ITableCell[columns.Count];
			bool isChanged = false;
			for (int i = 0; i < columns.Count; i++)
			{
				ITableColumn tableColumn = columns[i];
				ITableCell tableCell = tableData.Cells.EnsureCell(this, tableColumn);
				newCells[i] = tableCell;
				// Columns without an assigned value get a null value and unit, which clears the
				// cell. The boolean each call returns is folded into isChanged.
				bool cellChanged = (AssignedPropValues.TryGetValue(tableColumn.PropertyQualifier, out var value) ? tableCell.SetPropValue(value.PropertyValue, tableColumn.MeasureUnit, tableEvent) : tableCell.SetPropValue(null, null, tableEvent));
				isChanged |= cellChanged;
			}
			if (Cells != null)
			{
				if (!isChanged)
				{
					// Even with no content change, a different cell set or order, such as after
					// columns were added, removed or reordered, marks the row changed.
					isChanged = !Cells.SequenceEqual(newCells);
				}
			}
			else
			{
				// The first refresh, with no previous cells, never reports the row as changed,
				// even if cell values were set.
				isChanged = false;
			}
			Cells = newCells;
			if (tableEvent != null && isChanged)
			{
				// The list is created on the first changed row.
				if (tableEvent.ChangedRows == null)
				{
					tableEvent.ChangedRows = new List<ITableRow> { this };
				}
				else
				{
					tableEvent.ChangedRows.Add(this);
				}
			}
		}

		public bool WriteAccess => true;

		public CoreObjectStorageType StorageType => CoreObjectStorageType.Permanent;
	}
}
