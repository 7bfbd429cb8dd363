/*
 * The ORDER BY part of a select, filled one column at a time or from a list, with an Any query.
 */
using System.Collections.Generic;

namespace Welletec.Polynom.Engine.Orm.Interfaces
{
	public interface ISqlOrderByBuilder : ISqlCommandBuilder
	{
		void AddColumn(IColumn column);
		void AddColumn(ColumnInfo column);
		void AddColumns(IEnumerable<IColumn> columns);

		bool Any();
	}
}
