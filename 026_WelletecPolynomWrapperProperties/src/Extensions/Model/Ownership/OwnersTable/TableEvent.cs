/*
 * Collects what one table update changed: added, removed and changed rows and columns, changed
 * cells, and whether the row order changed. The reason and sender are fixed at construction. The
 * derived flags fold these lists into yes-or-no answers, treating null lists as empty.
 */
using System.Collections.Generic;
using Welletec.Polynom.Common.Subscriptions;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership.OwnersTable
{
	public class TableEvent : Event
	{
		public IList<ITableColumn> AddedColumns;

		public IList<ITableRow> AddedRows;

		public IList<ITableCell> ChangedCells;

		public IList<ITableRow> ChangedRows;

		public bool IsColumnsCollectionChanged;

		public bool IsOrderChanged;

		public IList<ITableColumn> RemovedColumns;

		public IList<ITableRow> RemovedRows;

		public TableEventReason Reason { get; }

		public object Sender { get; }

		public bool IsRowsCollectionChanged
		{
			get
			{
				// The row collection counts as changed when rows were added or removed or the
				// order changed. IsRowsChanged also covers rows whose content changed.
				if (!(AddedRows?.Count > 0) && !(RemovedRows?.Count > 0))
				{
					return IsOrderChanged;
				}
				return true;
			}
		}

		public bool IsRowsChanged
		{
			get
			{
				if (!IsRowsCollectionChanged)
				{
					return ChangedRows?.Count > 0;
				}
				return true;
			}
		}

		/// <summary>
		/// Only the explicit flag counts; the added and removed column lists are not checked.
		/// </summary>
		public bool IsColumnsChanged => IsColumnsCollectionChanged;

		public TableEvent(TableEventReason reason, object sender)
		{
			Reason = reason;
			Sender = sender;
		}
	}
}
