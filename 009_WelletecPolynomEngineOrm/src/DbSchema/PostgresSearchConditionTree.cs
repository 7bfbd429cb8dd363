/*
 * Builds PostgreSQL search conditions for four kinds of comparison: column to column, column to
 * named parameter, column alone, and column to subquery. Each overload links the new condition
 * into the tree through the base Add(condition, logicalOperator) call and then returns it, so the
 * caller can keep working with it.
 */
using Welletec.Polynom.Engine.Common.Search;
using Welletec.Polynom.Engine.Orm.Interfaces;

namespace Welletec.Polynom.Engine.Orm.DbSchema;

/// <summary>
/// Дерево условий поиска для Поргсуля.
/// </summary>
internal class PostgresSearchConditionTree
    : SqlSearchConditionTree
{
    /// <inheritdoc/>
    public PostgresSearchConditionTree(ISqlCommandBuilder parent) : base(parent)
    {

    }

    /// <inheritdoc/>
    public override ISqlSearchCondition Add(LogicalOperator logicalOperator, ColumnInfo leftColumnInfo, ComparisonMethod compMethod, ColumnInfo rightColumnInfo)
    {
        // The first two overloads pass Parent as the first constructor argument of the new
        // condition.
        SqlSearchCondition searchCondition = new DbSchema.PostgreSql.PostgreSqlSearchCondition(
            Parent,
            leftColumnInfo,
            compMethod,
            rightColumnInfo);

        // The condition is linked before it is returned, so what the caller gets back is already
        // part of the tree.
        this.Add(searchCondition, logicalOperator);

        return searchCondition;
    }

    /// <inheritdoc/>
    public override ISqlSearchCondition Add(LogicalOperator logicalOperator, ColumnInfo columnInfo, ComparisonMethod compMethod, string parameterName)
    {
        SqlSearchCondition searchCondition = new DbSchema.PostgreSql.PostgreSqlSearchCondition(
           Parent,
           columnInfo,
           compMethod,
           parameterName);

        this.Add(searchCondition, logicalOperator);

        return searchCondition;
    }

    /// <inheritdoc/>
    public override ISqlSearchCondition Add(
        LogicalOperator logicalOperator,
        ColumnInfo columnInfo,
        ComparisonMethod compMethod)
    {
        // The last two overloads pass the tree itself, not Parent, as the first constructor
        // argument.
        SqlSearchCondition searchCondition = new DbSchema.PostgreSql.PostgreSqlSearchCondition(
           this,
           columnInfo,
           compMethod);

        this.Add(searchCondition, logicalOperator);

        return searchCondition;
    }

    /// <inheritdoc/>
    public override ISqlSearchCondition Add(
        LogicalOperator logicalOperator,
        ColumnInfo columnInfo,
        ComparisonMethod compMethod,
        ISqlSelectBuilder subQuery)
    {
        SqlSearchCondition searchCondition = new DbSchema.PostgreSql.PostgreSqlSearchCondition(
            this,
            columnInfo,
            compMethod,
            subQuery);

        this.Add(searchCondition, logicalOperator);

        return searchCondition;
    }
}
