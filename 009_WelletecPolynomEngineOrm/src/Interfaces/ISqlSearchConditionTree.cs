/*
 * A tree of search conditions under a Root; it can be enumerated over its conditions and rendered
 * as SQL.
 */
using Welletec.Polynom.Engine.Common.Search;
using System.Collections.Generic;

namespace Welletec.Polynom.Engine.Orm.Interfaces
{
	public interface ISqlSearchConditionTree : IEnumerable<ISqlSearchCondition>, ISqlCommandBuilder
	{
		ISqlSearchCondition Root { get; }

		/// <summary>
		/// Each Add links a condition through logicalOperator and returns it. The right side is
		/// another column, a parameter name or a subquery, and the form without a right-side
		/// argument has none.
		/// </summary>
		ISqlSearchCondition Add(LogicalOperator logicalOperator, ColumnInfo leftColumnInfo, ComparisonMethod compMethod, ColumnInfo rightColumnInfo);
		ISqlSearchCondition Add(LogicalOperator logicalOperator, ColumnInfo columnInfo, ComparisonMethod compMethod, string parameterName);
		ISqlSearchCondition Add(LogicalOperator logicalOperator, ColumnInfo columnInfo, ComparisonMethod compMethod);
		ISqlSearchCondition Add(LogicalOperator logicalOperator, ColumnInfo columnInfo, ComparisonMethod compMethod, ISqlSelectBuilder subQuery);
	}
}
