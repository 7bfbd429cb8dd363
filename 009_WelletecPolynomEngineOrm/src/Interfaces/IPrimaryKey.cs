/*
 * Describes a table's primary key: an ordered column list, filled through AddColumn or AddColumns,
 * and a clustered flag.
 */
using System.Collections.Generic;

namespace Welletec.Polynom.Engine.Orm.Interfaces
{
	public interface IPrimaryKey : IRelationalElement
	{
		ITable Table { get; }
		List<IColumn> Columns { get; }

		bool IsClustered { get; set; }

		void AddColumn(IColumn column);
		void AddColumns(IEnumerable<IColumn> columns);
	}
}
