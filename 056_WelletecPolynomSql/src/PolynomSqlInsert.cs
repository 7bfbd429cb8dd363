/*
 * Writes rows into a table through the table's bulk copy query on the transaction's connection.
 * The first Insert expects each row in table column order. The second takes a subset of columns,
 * places the values into full-width rows and fills the other non-nullable columns with type
 * defaults.
 */
using System.Collections.Generic;
using System.Linq;
using Welletec.Polynom.Engine.Orm.Interfaces;

namespace Welletec.Polynom.Sql
{
	internal class PolynomSqlInsert : IPolynomSqlInsert
	{
		private readonly PolynomSqlTransaction _transaction;

		public PolynomSqlInsert(PolynomSqlTransaction transaction, ITable table)
		{
			_transaction = transaction;
			Table = table;
		}

		public ITable Table { get; }

		public void Insert(IList<IReadOnlyList<object>> rowValues)
		{
			Table.CreateBulkCopyQuery()
				.Execute(
					_transaction.Connection,
					_transaction.Transaction,
					new InsertBulkCopyReader(Table.Columns.Select(t => new ColumnInfo(t)).ToList(), rowValues));
		}

		public void Insert(IReadOnlyList<IColumn> columns, IList<IReadOnlyList<object>> rowValues)
		{
			var q = Table.CreateBulkCopyQuery();

			var rows = new List<IReadOnlyList<object>>(rowValues.Count);

			// Maps each given column to its position in the table by name. For columns [B] on a
			// table [A, B, C], B maps to 1.
			var co = columns.ToDictionary<IColumn, IColumn, int>(column => column, column => Table.Columns.IndexOf(column.Name));
			foreach (var values in rowValues)
			{
				var row = new object[Table.Columns.Count];
				for (int i = 0; i < columns.Count; i++)
				{
					var no = co[columns[i]];
					row[no] = values[i];
				}

				for (int i = 0; i < Table.Columns.Count; i++)
				{
					var column = Table.Columns[i];
					// Columns that were not given stay null unless they are non-nullable, in which
					// case they get the value from GetDefaultValue.
					if (!column.Nullable && !co.ContainsKey(column))
					{
						row[i] = PolynomSql.GetDefaultValue(column.Type);
					}
				}

				rows.Add(row);
			}
			q.Execute(
				_transaction.Connection,
				_transaction.Transaction,
				new InsertBulkCopyReader(Table.Columns.Select(t => new ColumnInfo(t)).ToList(), rows));
		}
	}
}
