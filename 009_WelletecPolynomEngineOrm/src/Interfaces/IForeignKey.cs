/*
 * Describes a foreign key: columns of Table that point at ReferencedColumns of ReferencedTable.
 * Both lists are filled through the Add methods, and ReferencedTable is the only settable member.
 */
using System.Collections.Generic;

namespace Welletec.Polynom.Engine.Orm.Interfaces
{
	public interface IForeignKey : IRelationalElement
	{
		ITable Table { get; }
		IList<IColumn> Columns { get; }
		ITable ReferencedTable { get; set; }
		IList<IColumn> ReferencedColumns { get; }
		void AddColumn(IColumn column);
		void AddColumns(IEnumerable<IColumn> columns);
		void AddReferencedColumn(IColumn column);
		void AddReferencedColumns(IEnumerable<IColumn> referencedColumns);
	}
}
