using System.Collections.Generic;

namespace Welletec.Polynom.Engine.Orm.Interfaces
{
	/// <summary>
	/// The joins of one statement, owned by that statement's builder and reachable by index or by
	/// alias.
	/// </summary>
	public interface ISqlJoinBuilderCollection : IEnumerable<ISqlJoinBuilder>
	{
		ISqlCommandBuilder Owner { get; }

		ISqlJoinBuilder this[int index] { get; }

		ISqlJoinBuilder this[string alias] { get; }

		/// <summary>
		/// Add defaults to an inner join and returns the new join builder; the alias overload names
		/// the join so the alias indexer can find it.
		/// </summary>
		ISqlJoinBuilder Add(ITable joinedTable, JoinType type = JoinType.Inner);
		ISqlJoinBuilder Add(ITable joinedTable, string alias, JoinType type = JoinType.Inner);

		bool Contains(ITable table);
		bool Contains(ISqlJoinBuilder join);
	}
}
