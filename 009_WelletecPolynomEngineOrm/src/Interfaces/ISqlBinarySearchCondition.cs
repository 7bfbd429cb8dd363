/*
 * A search condition that joins two child conditions with a logical operator, so conditions can
 * nest into a tree.
 */
using Welletec.Polynom.Engine.Common.Search;

namespace Welletec.Polynom.Engine.Orm.Interfaces
{
	public interface ISqlBinarySearchCondition : ISqlSearchCondition
		, ISqlCommandBuilder
	{
		ISqlSearchCondition LeftCondition { get; }
		LogicalOperator Operator { get; }
		ISqlSearchCondition RightCondition { get; }
	}
}
