/*
 * Creates SQL Server conditions for a search condition tree and appends each one to the tree's
 * Root with the given logical operator. Every overload returns the new condition, so the caller
 * can still configure it before the tree is rendered.
 */
using Welletec.Polynom.Engine.Common.Search;
using Welletec.Polynom.Engine.Orm.DbSchema.SqlServer;
using Welletec.Polynom.Engine.Orm.Interfaces;

namespace Welletec.Polynom.Engine.Orm.DbSchema;

internal class SqlServerSearchConditionTree : SqlSearchConditionTree
{
    public SqlServerSearchConditionTree(ISqlCommandBuilder parent) : base(parent)
    {
    }

    public override ISqlSearchCondition Add(LogicalOperator logicalOperator, ColumnInfo leftColumnInfo,
        ComparisonMethod compMethod, ColumnInfo rightColumnInfo)
    {
        ISqlSearchCondition condition = new SqlServerSearchCondition(Parent, leftColumnInfo, compMethod,
            rightColumnInfo);
        Add(condition, logicalOperator);
        return condition;
    }

    public override ISqlSearchCondition Add(LogicalOperator logicalOperator, ColumnInfo columnInfo,
        ComparisonMethod compMethod, string parameterName)
    {
        ISqlSearchCondition condition = new SqlServerSearchCondition(Parent, columnInfo, compMethod,
            parameterName);
        Add(condition, logicalOperator);
        return condition;
    }

    public override ISqlSearchCondition Add(LogicalOperator logicalOperator, ColumnInfo columnInfo,
        ComparisonMethod compMethod)
    {
        // Unlike the two overloads above, this overload and the subquery one pass the tree itself
        // as the condition's parent instead of Parent. This overload creates a condition with no
        // right operand.
        ISqlSearchCondition condition = new SqlServerSearchCondition(this, columnInfo,
            compMethod);
        Add(condition, logicalOperator);
        return condition;
    }

    public override ISqlSearchCondition Add(LogicalOperator logicalOperator, ColumnInfo columnInfo,
        ComparisonMethod compMethod, ISqlSelectBuilder subQuery)
    {
        ISqlSearchCondition condition = new SqlServerSearchCondition(this, columnInfo,
            compMethod, subQuery);
        Add(condition, logicalOperator);
        return condition;
    }
}
