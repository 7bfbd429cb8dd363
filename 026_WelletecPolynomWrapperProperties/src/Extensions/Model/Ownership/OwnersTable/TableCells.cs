/*
 * Caches one cell object per row and column pair of a table, creating each cell on first request
 * and returning the same instance afterwards. A single lock guards the dictionary, so lookups and
 * creation cannot interleave between threads.
 */
using System.Collections.Generic;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership.OwnersTable
{
	public class TableCells : ITableCells
	{
		private readonly ITable _table;

		private readonly IPropertiesModelRegistry _registry;

		private readonly Dictionary<CellIdentifier, ITableCell> _cells = new Dictionary<CellIdentifier, ITableCell>();

		private readonly object _locker = new object();

		public ITableCell this[ITableRow row, ITableColumn column]
		{
			get
			{
				lock (_locker)
				{
					CellIdentifier key = new CellIdentifier(row, column);

					// A missing pair yields null rather than throwing; EnsureCell is the way to
					// get a cell that always exists.
					return (!_cells.TryGetValue(key, out ITableCell value)) ? null : value;
				}
			}
		}

		public TableCells(ITable table, IPropertiesModelRegistry registry)
		{
			_table = table;
			_registry = registry;
		}

		public ITableCell EnsureCell(ITableRow row, ITableColumn column)
		{
			lock (_locker)
			{
				// The indexer takes the same lock again; C# monitors are reentrant for the owning
				// thread, so this nested lock does not block.
				ITableCell tableCell = this[row, column];
				if (tableCell != null)
				{
					return tableCell;
				}
				TableCell newCell = new TableCell(_table, row, column, _registry);
				CellIdentifier key = new CellIdentifier(row, column);
				_cells.Add(key, newCell);
				return newCell;
			}
		}
	}
}
