/*
 * Describes a database schema that owns its tables and views. It creates them, including virtual
 * tables, looks them up by name through the Try methods, drops both kinds, and renames tables. It
 * also builds a grouped select from two select builders, a SelectGroupType and a unionAll flag.
 */
using Welletec.Polynom.Engine.Common.Search;
using Welletec.Polynom.Engine.Orm.Enums;
using System.Collections.Generic;

namespace Welletec.Polynom.Engine.Orm.Interfaces
{
	public interface ISchema : IRelationalElement
	{
		IDatabase Database { get; }
		IReadOnlyCollection<ITable> Tables { get; }
		IReadOnlyCollection<IView> Views { get; }

		ITable CreateTable(string name);
		ITable CreateVirtualTable(string name);
		IView CreateView(string name);

		bool TryGetTable(string tableName, out ITable table);
		bool TryGetView(string viewName, out IView view);

		void DropTable(ITable table);
		void DropView(IView view);

		ISqlSelectGroupBuilder CreateSqlSelectGroupBuilder(SelectGroupType selectType, ISqlSelectBuilder leftSelectBuilder, ISqlSelectBuilder rightSelectBuilder, bool unionAll);

		void RenameTable(ITable table, string tableName);
	}
}
