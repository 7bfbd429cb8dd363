/*
 * Describes a statistics object on a table; columns are added as IColumn or ColumnInfo and removed
 * by name or by column.
 */
using System.Collections.Generic;

namespace Welletec.Polynom.Engine.Orm.Interfaces
{
	public interface IStatistics : IRelationalElement
	{
		ITable Table { get; }

		void AddColumn(IColumn column);
		void AddColumn(ColumnInfo column);
		void AddColumns(IEnumerable<IColumn> columns);
		void RemoveColumn(string columnName);
		void RemoveColumn(IColumn column);
	}
}
