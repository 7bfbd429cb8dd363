/*
 * Describes a table within a schema, with its foreign keys, indexes, statistics and primary key,
 * each created through a factory method here, plus a virtual flag and Rename. The table is also
 * where statements start: select, insert, update and delete builders, a default insert text, and a
 * bulk copy query all come from it.
 */
using System.Collections.Generic;
using System.Data;

namespace Welletec.Polynom.Engine.Orm.Interfaces
{
	public interface ITable : IColumnOwnership, IColumnSource
		, IRelationalElement
	{
		ISchema Schema { get; }

		IForeignKeyCollection ForeignKeys { get; }
		IIndexCollection Indexes { get; }

		bool IsVirtual { get; set; }
		IStatisticsCollection Statistics { get; }
		IPrimaryKey PrimaryKey { get; }

		IColumn CreateColumn(string name);
		/// <summary>
		/// By default a new column is nullable and has length 0.
		/// </summary>
		IColumn CreateColumn(string name, DbType columnType, bool nullable = true, int length = 0);
		IPrimaryKey CreatePrimaryKey(string name);
		IPrimaryKey CreatePrimaryKey(string name, IColumn column);
		IPrimaryKey CreatePrimaryKey(IColumn column);
		IPrimaryKey CreatePrimaryKey(IEnumerable<IColumn> columns);
		/// <summary>
		/// The single-column overload links one column to one referenced column; the other overload
		/// takes a list on each side.
		/// </summary>
		IForeignKey CreateForeignKey(IColumn column, ITable referencedTable, IColumn referencedColumn);
		IForeignKey CreateForeignKey(IEnumerable<IColumn> columns, ITable referencedTable, IEnumerable<IColumn> referencedColumns);
		IIndex CreateIndex();
		IIndex CreateIndex(string name);
		IIndex CreateIndex(IColumn column);
		IIndex CreateIndex(IEnumerable<IColumn> columns);
		IStatistics CreateStatistics(string name);
		ISqlSelectBuilder CreateSelectCommand();
		ISqlInsertBuilder CreateInsertCommand();
		string CreateDefaultInsertCommandText();
		ISqlUpdateBuilder CreateUpdateCommand();
		ISqlDeleteBuilder CreateDeleteCommand();
		IBulkCopyQuery CreateBulkCopyQuery();

		void Rename(string tableName);
	}
}
