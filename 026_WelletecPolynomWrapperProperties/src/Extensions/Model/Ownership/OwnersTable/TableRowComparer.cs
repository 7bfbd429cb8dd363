/*
 * Compares rows column by column in the given order, letting the first column whose cells differ
 * decide. That result is reversed for any order other than ascending.
 */
using System.Collections.Generic;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership.OwnersTable
{
	public class TableRowComparer : IComparer<ITableRow>
	{
		private readonly ITableColumn[] _sortedColumns;

		private readonly IComparer<ITableCell> _propertyComparer = new TableCellComparer();

		public TableRowComparer(ITableColumn[] sortedColumns)
		{
			_sortedColumns = sortedColumns;
		}

		public int Compare(ITableRow row1, ITableRow row2)
		{
			if (row1 == null || row2 == null)
			{
				// A null row compares equal to anything.
				return 0;
			}
			ITableColumn[] sortedColumns = _sortedColumns;
			foreach (ITableColumn tableColumn in sortedColumns)
			{
				int comparison = _propertyComparer.Compare(row1[tableColumn], row2[tableColumn]);
				if (comparison != 0)
				{
					// Every non-ascending column gets the reversed result; a cell comparison of -1
					// becomes 1, so the larger cell comes first.
					if (tableColumn.OrderType != OrderType.Asc)
					{
						return -comparison;
					}
					return comparison;
				}
			}
			return 0;
		}
	}
}
