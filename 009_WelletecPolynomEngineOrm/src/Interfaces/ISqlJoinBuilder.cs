/*
 * One JOIN clause: the joined table, the join type, an alias in plain and formatted form, and an
 * ON condition tree.
 */
using Welletec.Polynom.Engine.Common.Search;

namespace Welletec.Polynom.Engine.Orm.Interfaces
{
	public interface ISqlJoinBuilder : IColumnSource, ISqlCommandBuilder
	{
		ITable JoinedTable { get; }
		ISqlSearchConditionTree ConditionTree { get; }

		JoinType Type { get; set; }
		string Alias { get; set; }
		string FormatAlias { get; }

		void SetTable(ITable joinedTable);

		/// <summary>
		/// A condition compares a column, given by name or as a ColumnInfo, with another column, or
		/// compares a ColumnInfo with a named parameter.
		/// </summary>
		ISqlSearchCondition CreateSearchCondition(string columnName, ComparisonMethod compMethod, ColumnInfo rightColumn);
		ISqlSearchCondition CreateSearchCondition(ColumnInfo leftColumn, ComparisonMethod compMethod, ColumnInfo rightColumn);
		ISqlSearchCondition CreateSearchCondition(ColumnInfo leftColumn, ComparisonMethod comparisonMethod, string parametrName);
	}
}
