/*
 * An UPDATE statement builder: a settable target table, FROM and WHERE parts, the columns to set,
 * and AddIncrement, which takes a column and an int value.
 */
using System.Collections.Generic;

namespace Welletec.Polynom.Engine.Orm.Interfaces
{
	public interface ISqlUpdateBuilder : ISqlCommandBuilder
	{
		ISqlFromBuilder From { get; }
		ITable Table { get; set; }
		ISqlWhereBuilder Where { get; }

		void AddColumn(IColumn column);
		void AddColumns(IEnumerable<IColumn> columns);
		void AddIncrement(IColumn column, int value);
	}
}
